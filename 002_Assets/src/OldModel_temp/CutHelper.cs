/*
 * Keeps a cutting layout as a tree of CutLine objects, together with the Plased count of each
 * CPart in the shared parts list. AddPart and Add_Line take space from a line's AvailableSpace and
 * Rest, counting one blade width B per item, and add area. Remove_Line and SET_OFF_Parts_in_Line
 * give that space or those marks back. The search methods choose what fits next in the tree.
 * Write_Sheets_to_Order then walks the finished tree into part coordinates and free pieces of the
 * Order, so marks and tree must stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OldModel_temp
{
	// Вспомогательный класс для методов распила полосами (CutLength_NG, NGLength_Alg, CutWidth_16, CutWidth_Alg, CutOptimal).
	// id детали в линии: i - деталь parts[i], i * -1 - 2 - она же повернутая.
	// Линия VERT кладет детали и линии по длине (X), линия HORZ - по ширине (Y): сначала детали, потом линии, потом остаток.
	public class CutHelper
	{
		/// <summary>
		/// Blade width, added after every part and nested line along a line.
		/// </summary>
		private int B;

		public CutHelper(int Blade)
		{
			this.B = Blade;
		}

		//Детали заказа, которые еще не уложены, в размере для пилы
		public List<CPart> ConvertParts_to_CParts(Order o)
		{
			List<CPart> parts = new List<CPart>();
			// Keeps length, width, turn flag, quantity and order index of each part converted by
			// OldModel.AlgUtils.
			foreach (OldModel.CPart p in OldModel.AlgUtils.ConvertParts_to_CParts(o, o.Parts))
			{
				parts.Add(new CPart(p.L, p.W, p.Turn, p.Qty, p.iD_in_Order));
			}
			return parts;
		}

		private void Get_ID_L_W(List<CPart> parts, int id, out int ID, out int L, out int W)
		{
			// Decodes a line id. For example, -5 gives ID 3 with L and W swapped, while ids 0 and
			// up are taken as they are; -1 means no part.
			ID = id < -1 ? id * -1 - 2 : id;
			L = id < -1 ? parts[ID].W : parts[ID].L;
			W = id < -1 ? parts[ID].L : parts[ID].W;
		}

		//Деталь с наибольшей площадью, которая входит в LO x WO; -1 - нет
		public int FindMaxSqPart(List<CPart> parts, int LO, int WO)
		{
			int ID = -1;
			long max_sq = 0;
			for (int i = 0; i < parts.Count; i++)
			{
				// Only parts with copies left and an area strictly larger than the best so far are
				// tried, so on equal area the lower index wins. The unturned orientation is
				// checked first, and the turned one only when the unturned does not fit.
				if (parts[i].Plased < parts[i].Qty && parts[i].SQ > max_sq)
				{
					if (LO >= parts[i].L && WO >= parts[i].W)
					{
						ID = i;
						max_sq = parts[i].SQ;
					}
					else if (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L)
					{
						ID = i * -1 - 2;
						max_sq = parts[i].SQ;
					}
				}
			}
			return ID;
		}

		public bool FastFindFirstPart(List<CPart> parts, int LO, int WO)
		{
			return FindMaxSqPart(parts, LO, WO) != -1;
		}

		//Отступы линии внутри line (isRest = false) или панели на остатке line (isRest = true)
		public UMargins Get_Margins(CutLine line, bool isRest)
		{
			UMargins m = line.Margins;
			if (line.Direction == CutDirection.HORZ)
			{
				// A HORZ line keeps both width margins and L2 only for the rest panel; a VERT line
				// keeps both length margins and W2 only for the rest panel.
				return new UMargins(0, isRest ? m.L2 : 0, m.W1, m.W2);
			}
			return new UMargins(m.L1, m.L2, 0, isRest ? m.W2 : 0);
		}

		//Размер панели вдоль линии
		private int Size(CutLine line, int L, int W)
		{
			return line.Direction == CutDirection.VERT ? L : W;
		}

		//Занять (d > 0) или освободить место вдоль линии
		private void Move(CutLine line, int d)
		{
			if (line.Direction == CutDirection.VERT)
			{
				// AvailableSpace and Rest shrink together; a negative d gives the same amount
				// back.
				line.AvailableSpace.L -= d;
				line.Rest.L -= d;
			}
			else
			{
				line.AvailableSpace.W -= d;
				line.Rest.W -= d;
			}
		}

		public void Add_Line(CutLine Parent, CutLine Line)
		{
			Line.Parent = Parent;
			Parent.Lines.Add(Line);
			// The parent loses the child's size along the parent plus one blade. For example, a
			// VERT parent with a child of L 500 and B 4 loses 504 of L.
			Move(Parent, Size(Parent, Line.L, Line.W) + B);
			Parent.Plus_Sq(Line.Parts_Sq);
		}

		public void Remove_Line(CutLine Parent, CutLine Line)
		{
			// Reverses Add_Line's space and area and clears onSheet, but leaves Plased marks as
			// they are; SET_OFF_Parts_in_Line handles those.
			Parent.Lines.Remove(Line);
			Line.onSheet = false;
			Move(Parent, -Size(Parent, Line.L, Line.W) - B);
			Parent.Plus_Sq(-Line.Parts_Sq);
		}

		//Деталь в начало свободного места линии; если она уже линии, то в новую линию поперек
		public void AddPart(CutLine line, List<CPart> parts, int id)
		{
			int ID, L, W;
			Get_ID_L_W(parts, id, out ID, out L, out W);
			// The part's size across the line is compared with the line's free size across it. If
			// they are equal, the part fills the line's width and is placed directly. Otherwise a
			// sub-line is opened across, as long as the part and as wide as the line, and the part
			// is placed into it recursively.
			if (Size(line, W, L) == Size(line, line.AvailableSpace.W, line.AvailableSpace.L))
			{
				line.Part_IDs.Add(id);
				// OrderPart_IDs uses the same turn encoding, applied to the part's index in the
				// order.
				line.OrderPart_IDs.Add(id < -1 ? parts[ID].iD_in_Order * -1 - 2 : parts[ID].iD_in_Order);
				parts[ID].Plased++;
				Move(line, Size(line, L, W) + B);
				line.Plus_Sq(parts[ID].SQ);
			}
			else
			{
				CutLine sub;
				if (line.Direction == CutDirection.VERT)
				{
					sub = new CutLine(L, line.W, Get_Margins(line, false), CutDirection.HORZ, false);
				}
				else
				{
					sub = new CutLine(line.L, W, Get_Margins(line, false), CutDirection.VERT, false);
				}
				Add_Line(line, sub);
				AddPart(sub, parts, id);
			}
		}

		public void Add_Part_to_Line(CutLine line, List<CPart> parts, int id, CutDirection Direction)
		{
			AddPart(line, parts, id);
		}

		public void Add_2_Parts(CutLine line, List<CPart> parts, int[] ids)
		{
			AddPart(line, parts, ids[0]);
			AddPart(line, parts, ids[1]);
		}

		public void Place_2_Parts_to_Line(CutLine line, List<CPart> parts, int[] ids)
		{
			Add_2_Parts(line, parts, ids);
		}

		//Линия с наименьшим свободным местом, в которое входит деталь; null - нет
		public CutLine Search_Smalest_Space(CutLine line, List<CPart> parts)
		{
			CutLine res = null;
			// This line qualifies if any remaining part fits its free space. Nested lines are
			// searched recursively, and the smallest free area wins; on equal area the one found
			// first, the parent first, is kept.
			if (FastFindFirstPart(parts, line.AvailableSpace.L, line.AvailableSpace.W))
			{
				res = line;
			}
			foreach (CutLine l in line.Lines)
			{
				CutLine s = Search_Smalest_Space(l, parts);
				if (s != null && (res == null || s.AvailableSpace.SQ < res.AvailableSpace.SQ))
				{
					res = s;
				}
			}
			return res;
		}

		//Если деталь id последняя в наименьшем месте линии, то не займут ли его больше две другие: {id1, id2}, иначе {id, -1}
		public int[] Check_part_for_last_in_Line(List<CPart> parts, CutLine line, int id)
		{
			int[] res = new int[] { id, -1 };
			// Looks at the smallest fitting space in the tree. If placing id there would leave
			// room for nothing else, it tries for a pair with more area. For example, in a VERT
			// space of 1000x600 with B 4 and a 700x600 part, the leftover 296x600 may take
			// nothing. A 500x600 part and a 496x600 part then fill 500+4+496=1000, and 597600 is
			// more than 420000, so their ids are returned.
			CutLine space = Search_Smalest_Space(line, parts);
			if (space == null)
			{
				return res;
			}
			int LO = space.AvailableSpace.L;
			int WO = space.AvailableSpace.W;
			int ID, L, W;
			Get_ID_L_W(parts, id, out ID, out L, out W);
			// The part is counted as placed only for this check, so its own remaining copies are
			// judged correctly, and the count is restored right after.
			parts[ID].Plased++;
			// The leftover shrinks only along the space's direction: L for VERT, W for HORZ.
			bool last = !FastFindFirstPart(parts, Size(space, LO - L - B, LO), Size(space, WO, WO - W - B));
			parts[ID].Plased--;
			if (!last)
			{
				return res;
			}

			List<int> ids = new List<int>();
			for (int i = 0; i < parts.Count; i++)
			{
				if (parts[i].Plased < parts[i].Qty)
				{
					if (LO >= parts[i].L && WO >= parts[i].W) ids.Add(i);
					if (parts[i].Turn && LO >= parts[i].W && WO >= parts[i].L) ids.Add(i * -1 - 2);
				}
			}
			long max_sq = parts[ID].SQ;
			for (int a = 0; a < ids.Count; a++)
			{
				for (int b = a; b < ids.Count; b++)
				{
					int ia, la, wa, ib, lb, wb;
					Get_ID_L_W(parts, ids[a], out ia, out la, out wa);
					Get_ID_L_W(parts, ids[b], out ib, out lb, out wb);
					// Using the same part twice, in either orientation, needs at least two
					// unplaced copies.
					bool enough = ia != ib || parts[ia].Qty - parts[ia].Plased >= 2;
					if (enough && Size(space, la, wa) + B + Size(space, lb, wb) <= Size(space, LO, WO) && parts[ia].SQ + parts[ib].SQ > max_sq)
					{
						max_sq = parts[ia].SQ + parts[ib].SQ;
						res = new int[] { ids[a], ids[b] };
					}
				}
			}
			return res;
		}

		public void SET_ON_Parts_in_Line(List<CPart> parts, CutLine line)
		{
			Mark_Parts_in_Line(parts, line, 1);
		}

		public void SET_OFF_Parts_in_Line(List<CPart> parts, CutLine line)
		{
			Mark_Parts_in_Line(parts, line, -1);
		}

		/// <summary>
		/// Every id in the line and all nested lines changes its part's Plased by d, with turned
		/// ids decoded to the same part.
		/// </summary>
		private void Mark_Parts_in_Line(List<CPart> parts, CutLine line, int d)
		{
			foreach (int id in line.Part_IDs)
			{
				parts[id < -1 ? id * -1 - 2 : id].Plased += d;
			}
			foreach (CutLine l in line.Lines)
			{
				Mark_Parts_in_Line(parts, l, d);
			}
		}

		//Копия линии со всеми вложенными, детали не отмечаются уложенными
		public CutLine CopyLine_WITHOUT_MARKS(CutLine line)
		{
			CutLine copy = new CutLine(line.L, line.W, line.Margins, line.Direction, line.isEndPanel);
			// AvailableSpace and Rest get new CutPanels, so Move calls on the copy leave the
			// original line's sizes unchanged.
			copy.AvailableSpace = new CutPanel(line.AvailableSpace.L, line.AvailableSpace.W, line.AvailableSpace.Pos);
			copy.Rest = new CutPanel(line.Rest.L, line.Rest.W, line.Rest.Pos);
			copy.Part_IDs.AddRange(line.Part_IDs);
			copy.OrderPart_IDs.AddRange(line.OrderPart_IDs);
			copy.Parts_Sq = line.Parts_Sq;
			foreach (CutLine l in line.Lines)
			{
				CutLine c = CopyLine_WITHOUT_MARKS(l);
				c.Parent = copy;
				copy.Lines.Add(c);
			}
			return copy;
		}

		public long GetMaxRestSQ(CutLine line)
		{
			// A rest counts only when both sides are positive; the result is the largest one in
			// the whole subtree.
			long max = line.Rest.L > 0 && line.Rest.W > 0 ? line.Rest.SQ : 0;
			foreach (CutLine l in line.Lines)
			{
				max = Math.Max(max, GetMaxRestSQ(l));
			}
			return max;
		}

		public void Debug_Line(CutLine line, List<CPart> parts, int level)
		{
			string s = new string('>', level) + " " + line.Direction + " " + (line.L / 10) + "X" + (line.W / 10) + " pSQ " + line.Parts_Sq + " :";
			foreach (int id in line.Part_IDs)
			{
				int ID, L, W;
				Get_ID_L_W(parts, id, out ID, out L, out W);
				s += " " + (L / 10) + "X" + (W / 10);
			}
			Debug.Log(s);
			foreach (CutLine l in line.Lines)
			{
				Debug_Line(l, parts, level + 1);
			}
		}

		//Раскрои в заказ: листы по порядку, детали в Coords, свободные места в NSnips
		public void Write_Sheets_to_Order(Order o, List<CutSheet> sheets, List<CPart> parts)
		{
			foreach (CutSheet sheet in sheets)
			{
				// Each sheet gets the next SheetCount value, so numbering continues from whatever
				// count the order already has.
				o.SheetCount++;
				Write_Line(o, sheet.BasePanel, parts, 0, 0);
			}
		}

		//X, Y - угол линии на листе
		private void Write_Line(Order o, CutLine line, List<CPart> parts, int X, int Y)
		{
			bool vert = line.Direction == CutDirection.VERT;
			int x = X + line.Margins.W1;
			int y = Y + line.Margins.L1;
			foreach (int id in line.Part_IDs)
			{
				int ID, L, W;
				Get_ID_L_W(parts, id, out ID, out L, out W);
				Part part = o.Parts[parts[ID].iD_in_Order];
				// Each placement fills the order part's next unused Coord, and nPlased moves past
				// it.
				Coord c = part.Coords[part.nPlased];
				c.X = x;
				c.Y = y;
				c.isTurn = id < -1;
				c.list = o.SheetCount;
				c.nlist = -1;
				c.onList = true;
				c.Cutted = false;
				part.nPlased++;
				o.PartsPlased++;
				if (vert) { x += L + B; } else { y += W + B; }
			}
			foreach (CutLine l in line.Lines)
			{
				// A nested line starts where the parts end along the line, and at the line's own
				// corner, without margin, across it.
				Write_Line(o, l, parts, vert ? x : X, vert ? Y : y);
				if (vert) { x += l.L + B; } else { y += l.W + B; }
			}
			if (line.AvailableSpace.L > 0 && line.AvailableSpace.W > 0)
			{
				// Free space left after parts and nested lines is written as a free piece at the
				// final cursor position.
				Sk_Utils.CreateNew_NSnip(o, o.SheetCount, -1, x, y, line.AvailableSpace.L, line.AvailableSpace.W);
			}
		}
	}
}
