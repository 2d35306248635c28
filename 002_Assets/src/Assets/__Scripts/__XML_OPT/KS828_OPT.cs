/*
 * Turns an order's cutting layout into an XML cutting program with one panelN element per cut
 * sheet, and saves it to disk. For each sheet, OPT_XML first builds a tree of Bar_Panel strips
 * from the sheet's Lines, adding a rotated strip level whenever a line runs in the other
 * direction. It then walks that tree depth-first from the deepest strip. On each strip it cuts off
 * parts that span the strip's full width, then splits the rest into blanks, using GetVariant2 and
 * GapExist to choose the variant. Each step writes "no." and "part" elements, with sizes converted
 * from internal units by Sk_Utils.GetSize_from_U. The per-sheet field DIR_ is set inside OPT_XML
 * and read by gCrd and Get_OX, so those only give meaningful results after the current sheet has
 * set it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.IO;
using UnityEngine;
using OldModel;

public class KS828_OPT : MonoBehaviour
{
	// ----------------------- XML PARAMS
	private const string PROJECT = "project";
	private const string PANEL = "panel";
	private const string NO_ = "no.";

	private const string NUM = "num"; // кол-во листов с данным раскроем

	private const string MATERIAL = "material";
	private const string THICKNESS = "thickness";
	private const string SAW = "saw"; // толщина реза
	private const string MCODE = "mcode";


	// Fragment on sheet
	private const string PART = "part";
	private const string CUT = "cut";	// размер резкоего сечения
	private const string TYPE = "type";
	/// <summary>
	/// Values of the part type attribute: strip and blank cuts, which are broken down further in
	/// the file, get 2; finished parts get 1.
	/// </summary>
	private const int TYPE_NOT_DONE = 2;
	private const int TYPE_DONE = 1;
	private const string ID = "id";
	private const string CODE = "code";
	private const string PRINT_CODE = "print_code";

	// No detail from fragment
	private const string LAYER = "layer";
	private const string TRIM = "trim";
	private const string XE = "x";	// координаты yголов детали на разрезанной панели
	private const string YE = "y";
	private const string LE = "l";
	private const string WE = "w";

	private const bool rez_HORZ = true;
	private const bool rez_VERT = false;
	private const bool HORZ = true;
	private const bool VERT = false;
//-------------------------------------------

	private bool DIR_ = true;

	/// <summary>
	/// Maps a coordinate into the current sheet's output orientation: unchanged when DIR_ is true,
	/// otherwise X and Y swap, so (10, 500) becomes (500, 10).
	/// </summary>
	Crd gCrd(Crd crd)
	{
		if (DIR_)
		{
			return crd;
		}
		else {
			return new Crd(crd.Y, crd.X);
		}
	}

	/// <summary>
	/// Writes the whole order to one XML file in the folder given by path; the file name actually
	/// used is built from order number, material and sheet count and returned in fname.
	/// </summary>
	public void OPT_XML(Order o, string path, string filename,out string fname)
	{
		// A null cutSheets still produces a file, holding only an empty project element and a name
		// with sheet count 0.
		if (o.cutSheets != null)
		{
			Debug.Log("---------- OPT XML START _________________ o.cutSheets.Count = " + o.cutSheets.Count.ToString());
		}
		XmlDocument doc = new XmlDocument();
		XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
		doc.AppendChild(xmldecl);
		// Document project 
		XmlElement project = doc.CreateElement(PROJECT);
		// Saw kerf and edge padding, both in internal units; they are added to cursor positions
		// and compared against part coordinates throughout.
		int blade = o.parameters.Blade_U;
        int pad = o.parameters.Padding_U;
        // REZ is the cutting direction at the current strip level; it is declared outside the
        // sheet loop, so it carries over between sheets.
        bool REZ = true;
		// Panels
		if (o.cutSheets != null)
		{
			for (int sheetIndex = 0; sheetIndex < o.cutSheets.Count; sheetIndex++)
			{
				Debug.Log("=-=-=-=-=-=-=-=-=-=-=- NEW LIST " + (sheetIndex + 1) + "=-=-=-=-=-=-=-=-=-=-=-=-=-=-=");
				CSheet s = o.cutSheets[sheetIndex];

				// Per-sheet counters: no numbers the "no." element names, id numbers every cut and
				// bar, and layer tracks the nesting depth of the strip being written.
				int layer = 1;   // layerert in XML	
				int no = 1;      // no nuberert in xml single no
				int id = 0;
				// The root bar is the whole sheet placed at the origin; every strip built below
				// hangs under it.
				CLine sheetLine = CreateLine(s.L, s.W);
				sheetLine.Tcrd = new Crd(0, 0);

				Bar_Panel root = new Bar_Panel(sheetLine,null, layer, true, id, true, false);
				root.isROOT = true;
				// The panel element is numbered from 1; the sheet's algorithm number is written
				// into its mcode attribute.
				XmlElement pnl = CreatePanel(doc, sheetIndex + 1, Sk_Utils.GetSize_from_U(s.L, 1), Sk_Utils.GetSize_from_U(s.W, 1), s.Count, o.Material, o.Thickness, Sk_Utils.GetSize_from_U(o.parameters.Blade_U, 1), s.Alg.ToString());
				//--------------------------------------------------------------------------
				// Rezimie resa dla pervoi polosi
				if (s.Lines.Count == 0)
				{
					
                }
                else { REZ = Rez_for_LINE(o, s, 0); }
                // A sheet with no lines keeps REZ from the previous sheet, or true for the first
                // one, and DIR_ follows it.
                DIR_ = REZ;
				root.isHorizon = !REZ;

				// The first "no." element stands for the whole sheet; strip cuts are appended to
				// it until a rotation closes it.
				XmlElement no1 = CreateNO(doc, no,
				root.L,
				root.W,
				pad,
				gCrd(root.Line.Tcrd).X,
				gCrd(root.Line.Tcrd).Y,
				layer,
				root.id);  // pervi list

				no++;
				id++;
				layer++;

				bool first_line = true;
				Bar_Panel cur_par = root;
                //---------------------------------------------------------------
                Debug.Log("Цикл резки листа на полосы");
                 
				for (int c= 0; c < s.Lines.Count; c++)
				{
					Debug.Log((c + 1) + ".   " + ((CLine)s.Lines[c]).L + " X " + ((CLine)s.Lines[c]).W + "  x=" + ((CLine)s.Lines[c]).Tcrd.X + " y=" + ((CLine)s.Lines[c]).Tcrd.Y); 

				}


				int count = 0;
				// count advances only in the straight branch. After a rotation REZ flips, so the
				// same line matches on the next pass and is cut inside the new rotated strip.
				while (count < s.Lines.Count)
				{
					// The line keeps the current direction, so it becomes a child strip of
					// cur_par, copied from the sheet line by GenerateBar.
					if (REZ == Rez_for_LINE(o, s, count)) { /// резка по прямой
                        Debug.Log(((CLine)s.Lines[count]).L + " X " + ((CLine)s.Lines[count]).W + "  x=" + ((CLine)s.Lines[count]).Tcrd.X + " y=" + ((CLine)s.Lines[count]).Tcrd.Y);
                        
                        Bar_Panel nBar = GenerateBar(s, count, cur_par, layer, first_line, id, REZ, true);
						cur_par.Childs.Add(nBar);
						// The cut is measured across the strip: the width when strips run along
						// the sheet length (REZ), otherwise the length.
						int cut = s.Lines[count].L;
						if (REZ) { cut = s.Lines[count].W; }
						no1.AppendChild(CreatePartCut(doc, cut, TYPE_NOT_DONE, id, "", ""));
						count++;
						id++;
                        Debug.Log("Отрезал полосу " + count + ".  " + nBar.L + " X " + nBar.W + "   рез = " + cut+" x = "+ nBar.Line.Tcrd.X + " y = " + nBar.Line.Tcrd.Y+" trim " + nBar.Trim);
                        
                    }
					else
					{
						///Поворот листа
                        Debug.Log("поворот листа");
                        // The line runs the other way. A strip spanning the full sheet length
                        // (REZ) or width is cut first, and it becomes the parent level for the
                        // following lines.
                        CLine tLine = new CLine();
						if (REZ)
						{
							tLine.L = s.L;
							tLine.W = s.Lines[count].W;
						}
						else {
							tLine.L = s.Lines[count].L;
							tLine.W = s.W;
						}

                        Debug.Log("nline " + tLine.L + "X" + tLine.W + " REZ " + REZ);
                        tLine.Tcrd = s.Lines[count].Tcrd;
						// When the line starts at the padding offset on either axis, the new
						// strip's corner is moved to 0 on Y (REZ) or X (otherwise), so it includes
						// the edge trim.
						if (s.Lines[count].Tcrd.X == pad || s.Lines[count].Tcrd.Y == pad)
						{
							if (!REZ)
							{
								tLine.Tcrd = new Crd(0, (s.Lines[count].Tcrd.Y ));
							}
							else
							{
								tLine.Tcrd = new Crd(s.Lines[count].Tcrd.X , 0);
							}
						}
						Bar_Panel bar = new Bar_Panel(tLine, cur_par, layer, first_line, id, REZ, true);
                        cur_par.Childs.Add(bar);
                        first_line = false;

						int cut = s.Lines[count].L;
						if (REZ) { cut = s.Lines[count].W; }
						no1.AppendChild(CreatePartCut(doc, cut, TYPE_NOT_DONE, id, "", ""));
                        // The current "no." element is complete once the rotated strip is cut from
                        // it, so it is attached before a new one is started for that strip.
                        pnl.AppendChild(no1);
                        id++;
                        Debug.Log("Отрезал поворотную полосу " + count + bar.L + " X " + bar.W + "   рез = " + cut + " x = " + bar.Line.Tcrd.X + " y = " + bar.Line.Tcrd.Y + " trim " + bar.Trim);

                        no1 = CreateNO(doc, no,
						bar.L,
						bar.W,
						pad,
						gCrd(bar.Line.Tcrd).X,
						gCrd(bar.Line.Tcrd).Y,
						layer,
						id);

						no++;
						cur_par = bar;
						// The direction flips and the nesting goes one level deeper; because count
						// is unchanged, the current line is examined again under the new parent.
						REZ = (!REZ);
						layer++;
						id++;
					}
				}
				/// Тут должно окончиться разрезание листа на полосы
				pnl.AppendChild(no1);
                Debug.Log("Лист разрезан на полосы"); 
                root.Cutted = true;

				// Second pass: starting from the last strip reached above, descend into uncut
				// children, cut each strip into parts and blanks, then climb back through Parent
				// until the root has nothing left.
				bool flag = true; // Повторять пока есть не порезанные парентексовые полосы

				int tt = 0;
				while (flag)
				{
					tt++;
					Debug.Log(">>t = " + tt);
					bool flag11 = false;
					for (int ii = cur_par.Childs.Count -1; ii >= 0; ii--) /// Если пытаемся резать не листовую полосу
					{
						Bar_Panel nnl = (Bar_Panel)cur_par.Childs[ii];
						Debug.Log("par " + cur_par.L + "x" + cur_par.W + "  ch " + nnl.L + "X" + nnl.W + "  cutted - " + nnl.Cutted);
					}
					// Children are searched from last to first, so the most recently added uncut
					// strip or blank is processed first.
					for (int ii = cur_par.Childs.Count - 1; ii >=0  ; ii--) /// Если пытаемся резать не листовую полосу
					{
                        Bar_Panel nnl = (Bar_Panel)cur_par.Childs[ii];
						if (!nnl.Cutted)
						{ 
							Debug.Log("Смена полосы на резку. Старая полоса " + cur_par.Line.L + "X" + cur_par.Line.W + " Новая " + nnl.Line.L + "X" + nnl.Line.W);
							flag11 = true;
                            cur_par = nnl;
							// Setting ii to -1 ends the search at the first uncut child found.
							ii = -1;
							/// Зашли на линию
						} 
                    }
					if (flag11) 
					{ 
						/// Полоса найдена. Проверяем можно ли резать заготовки в этой полосе. Если нельзя, то режем на полосы
						/// Сначала обрезь
						int trimSize = 0;
						// Only strips marked Trim carry the edge padding in their "no." element.
						if (cur_par.Trim) { trimSize = pad; }
						int kkk = Get_OX(s, cur_par, gCrd(cur_par.Line.Tcrd).X, cur_par.L, cur_par.W);
						if (cur_par.isHorizon)
						{
							Debug.Log(">=-=-1");
							kkk = Get_OX(s, cur_par, gCrd(cur_par.Line.Tcrd).X, cur_par.L, cur_par.W);
                        } else
						{
							Debug.Log(">=-=-2                    " + (cur_par.W));
							kkk = Get_OX(s, cur_par, gCrd(cur_par.Line.Tcrd).X, cur_par.W, cur_par.L);
						}
						// Each processed strip gets its own "no." element; its part and blank cuts
						// are attached to it after both cutting loops.
						cur_par.ActiveXML = CreateNO(doc, no, cur_par.L, cur_par.W, trimSize, kkk, gCrd(cur_par.Line.Tcrd).Y, layer, cur_par.id);
						no++;
						Debug.Log(" Режу полосу =-=" + cur_par.L + " X " + cur_par.W + "  trim " + cur_par.Trim + "  x=" + gCrd(cur_par.Line.Tcrd).X + "  y=" + gCrd(cur_par.Line.Tcrd).Y);
						layer++;
						// Параметры резки полосы для резки деталей
						CLine l = cur_par.Line;
						// kX/kY is the saw position inside the strip. It starts at the strip
						// corner, shifted past the padding along the cutting axis when the strip
						// is trimmed.
						int kX = l.Tcrd.X;	        //Текущее положение резака
						int kY = l.Tcrd.Y;
						if (cur_par.Trim)
						{
							if (cur_par.isHorizon)
							{
								kX = kX + pad;
							}
							else
							{
								kY = kY + pad;
							}
						}
                        // Repeats while the first remaining part fills the strip's full cross
                        // size: its width on a horizontal strip, its length otherwise. Such a part
                        // is cut off directly.
                        bool flag_950 = true;
                        int hhh = 0;
                        while (flag_950)
						{
                            Debug.Log("Pежу детали----------------------------------------------------------------------");

                            hhh++;
                            int indexOfCutPart_inPair = -1;
							flag_950 = false;
							if (l.PartIDs.Count == 0) { flag_950 = false; }
                            else {
								int TL, TW, TkX, TkY;
						// Only index 0 is tested, so the loop stops at the first part that does
						// not span the strip, even if later parts do.
						Get_L_W(o, l, 0,out TL, out TW,out TkX,out TkY);
								if (cur_par.isHorizon)
								{
									if (TW == l.W)
									{
										flag_950 = true;
										indexOfCutPart_inPair = 0;
									}
								}
								else   if (TL == l.L)
								{
									flag_950 = true; indexOfCutPart_inPair = 0;
								}
                            }
							if (flag_950)
							{
						//--------- Отрезаем нужную деталь
						int L, W, kkX, kkY;
						Get_L_W(o, cur_par.Line, indexOfCutPart_inPair, out L, out W, out kkX, out kkY);
								if (cur_par.isHorizon)
								{
									cur_par.PartCut_XML.Add(CreatePartCut(doc, L, TYPE_DONE, id, "", ""));
									int kOX = Get_OX(s, cur_par, gCrd(new Crd(kkX, kkY)).X, L, W);
									// The part's position is kept as a NO_strings record and
									// written as a "no." element only when this strip is finished
									// and left.
									cur_par.NO_STR.Add(new NO_strings(W, L, 0, kOX, gCrd(new Crd(kkX, kkY)).Y,layer,id));
									// The cursor moves past the part plus one kerf, e.g. kX 10, L
									// 600, blade 4 gives 614.
									kX = kX + L+blade;
									l.PartIDs.RemoveAt(indexOfCutPart_inPair);
									l.PT_Crds.RemoveAt(indexOfCutPart_inPair);
									Debug.Log("Отрезал деталь 1 H " + L + "X" + W + " осталось в полосе = " + l.PartIDs.Count);
								}
								else
								{
									cur_par.PartCut_XML.Add(CreatePartCut(doc, W, TYPE_DONE, id, "", ""));
									int kOX = Get_OX(s, cur_par, gCrd(new Crd(kkX, kkY)).X, L, W);
									cur_par.NO_STR.Add(new NO_strings(L, W, 0, kOX, gCrd(new Crd(kkX, kkY)).Y,layer, id));
									kY = kY + W + blade;
									l.PartIDs.RemoveAt(indexOfCutPart_inPair);
									l.PT_Crds.RemoveAt(indexOfCutPart_inPair);
									Debug.Log("Отрезал деталь 2 V " + L + "X" + W + " осталось в полосе = " + l.PartIDs.Count);
								}
								id++;
							}
							else
							{
								Debug.Log("Резка деталей. Нет деталей");
							}
						}
						//--------- Отрезаем заготовки
						Debug.Log("Резка заготовок PC = " + l.PartIDs.Count);
						int hhh2 = 0;
                        // At most 15 passes. A pass in which no remaining part sits exactly at the
                        // cursor changes nothing, so this cap ends the loop, and any parts left
                        // stay on l.
                        while ((l.PartIDs.Count != 0)&& (hhh2 < 15))
                        {
							Debug.Log("Проход цикла резки заготовок "+hhh2+" BAR " + cur_par.L + "X" + cur_par.W+" hor="+ cur_par.isHorizon);
                            hhh2++;
							int index = -1;
							for (int i = 0;i < l.PartIDs.Count; i++)
							{
								Debug.Log("!!!   "+l.PT_Crds[i].X +" X " + l.PT_Crds[i].Y + "     "+ kX+" X " + kY);
                                // A part is only taken when its stored corner equals the cursor
                                // exactly.
                                if ((l.PT_Crds[i].X == kX) && (l.PT_Crds[i].Y == kY))
								{
									index = i; i = l.PartIDs.Count;
								}
                            }							if (index != -1)
							{
							//--------- Две детали под одну заготовку - Асс− мм( одна целиком, вторая режется заготовкой)
							//--------- Вариант 1 заготовка поперечная по отношению к детали 1
							//---------           заготовка продольная по отношению к детали 1 одна из них заменет деталь и не режется
							//--------- Вариант 2 заготовка продольная по отношению к детали 1 с поправкой на ширину детали 2 относительно Deta 1
							//---------           заготовка поперечная   по отношению к детали 1 с поправкой на длину  детали 2 относительно Deta 1
							int partL, partW, partKX, partKY;
						Get_L_W(o, l, index, out partL,out partW, out partKX, out partKY);
								Debug.Log("Деталь под заготовку " + partL + "X" + partW + " x=" + partKX + " y=" + partKY);

								int var, plus2 = 0; 
                                // plus2 receives the extra size that variant 3 uses for a two-part
                                // blank.
                                var = GetVariant2(o, l, index, cur_par.isHorizon, out plus2);
                                CLine nLine = new CLine();
								nLine.PartIDs = new List<int>();
								nLine.PT_Crds = new List<Crd>();
								nLine.Snips = new List<CSnip>();

										
								Debug.Log("Вариант " + var + "  hot = " + cur_par.isHorizon);
								// Variant 1: one blank as long (horizontal) or as wide (vertical)
								// as the part at the cursor. Every part and snip lying wholly
								// inside that span moves into it.
								if (var == 1)
								{
								if (cur_par.isHorizon)
								{
									nLine.L = partL;
									nLine.W = l.W;
									nLine.Tcrd = new Crd(kX, kY);
                                    for (int i = 0; i < l.PartIDs.Count; i++)
									{
                                        int LL, WW, X, Y;
						Get_L_W(o, l, i,out LL, out WW,out X, out Y);
										// Containment test, e.g. partKX 614, partL 800: a part at
										// X 700 with length 500 ends at 1200 > 1414? No, so it
										// stays; one at X 614 with L 800 moves.
										if (partKX <= X && ((partKX + partL) >= (X + LL)))
										{
											nLine.PartIDs.Add(l.PartIDs[i]);
											nLine.PT_Crds.Add(l.PT_Crds[i]);
											// The same index is removed from PartIDs and PT_Crds,
											// so the two lists stay index-aligned. The i--
											// revisits the index after the removal.
											l.PartIDs.RemoveAt(i);
											l.PT_Crds.RemoveAt(i);
											i--;
										}
									}
									
									for (int i = 0; i < l.Snips.Count; i++)
									{
										int LL = l.Snips[i].L;
										int XX = l.Snips[i].Tcrd.X;
										if (partKX <= XX && ((partKX + partL) >= (XX + LL)))
										{
											nLine.Snips.Add(l.Snips[i]);
											
											l.Snips.RemoveAt(i);
											i--;
										}
									}

                                    // The cursor moves past the blank and one kerf.
                                    kX = kX + partL+blade;
									cur_par.BarCut_XML.Add(CreatePartCut(doc, partL, TYPE_NOT_DONE, id, "", "1 H" ));
						Debug.Log("PartCut " + partL);
							// A blank on a horizontal strip is created with rez false and no trim.
							// The vertical case below passes rez true.
							Bar_Panel p = new Bar_Panel(nLine, cur_par, layer, false, id, false, false);
										cur_par.Childs.Add(p);
									Debug.Log("Отрезал заготовку11 " + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 1h");
									
								} else
								{
									nLine.L = l.L;
									nLine.W = partW;
									nLine.Tcrd = new Crd(kX, kY);
                                    for (int i = 0; i < l.PartIDs.Count; i++)
                                    {
                                        int LL, WW, X, Y;
						Get_L_W(o, l, i,out LL, out WW,out X, out Y);
										if (partKY <= Y && ((partKY + partW) >= (Y + WW)))
										{
											nLine.PartIDs.Add(l.PartIDs[i]);
											nLine.PT_Crds.Add(l.PT_Crds[i]);
											l.PartIDs.RemoveAt(i);
											l.PT_Crds.RemoveAt(i);
											i--;
										}
									}
									for (int i = 0; i < l.Snips.Count; i++)
									{
										int WW = l.Snips[i].W;
										int YY = l.Snips[i].Tcrd.Y;
										if (partKY <= YY && ((partKY + partW) >= (YY + WW)))
										{
											nLine.Snips.Add(l.Snips[i]);
											
											l.Snips.RemoveAt(i);
											i--;
										}
									}
									cur_par.BarCut_XML.Add(CreatePartCut(doc, partW, TYPE_NOT_DONE, id, "", " 1 V"));
                                    Bar_Panel p = new Bar_Panel(nLine, cur_par, layer, false, id, true, false);
									cur_par.Childs.Add(p);
									kY = kY + partW + blade;
									Debug.Log("Отрезал заготовку12 рез="+partW+"  kY="+kY+"  " + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 1v");

								}
									id++;
								}
							else if (var == 2)
							{
								// Variant 2: all remaining parts and snips move into a single
								// blank that takes the rest of the strip from the cursor, which
								// ends the loop because l is emptied.
								Debug.Log("ВАРИАНТ 2 HOR "+ cur_par.isHorizon+"  Line.PartIDs.Count "+l.PartIDs.Count);

								for (int i = 0; i < l.PartIDs.Count; i++)
								{
                                    nLine.PartIDs.Add(l.PartIDs[i]);
									nLine.PT_Crds.Add(l.PT_Crds[i]);
									l.PartIDs.RemoveAt(i);
									l.PT_Crds.RemoveAt(i);
									i--;
								}
								for (int i = 0; i < l.Snips.Count; i++)
								{
									nLine.Snips.Add(l.Snips[i]);
									l.Snips.RemoveAt(i);
									i--;
								}
								Debug.Log("NOPARTS " + cur_par.isHorizon + "  Line.PartIDs.Count " + l.PartIDs.Count);

								bool trim1 = true;
								if (cur_par.isHorizon)
								{
									// Remaining length, e.g. strip X 10, L 2780, cursor 1514: (10
									// + 2780) - 1514 = 1276.
									nLine.L = (l.Tcrd.X + l.L) - kX;
									nLine.W = l.W;
									nLine.Tcrd = new Crd(kX, kY);
									cur_par.BarCut_XML.Add(CreatePartCut(doc, nLine.L, TYPE_NOT_DONE, id, "", "2 H"));
									trim1 = false;
									Debug.Log("Отрезал заготовку21 " + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 2h");
								}
								else
								{
									nLine.L = l.L;
									nLine.W = (l.Tcrd.Y + l.W) - kY;
									nLine.Tcrd = new Crd(kX, kY); 
									cur_par.BarCut_XML.Add(CreatePartCut(doc, nLine.W, TYPE_NOT_DONE, id, "", "2 V"));
									trim1 = true;
									Debug.Log(nLine.L + "  " + nLine.W+"   kX = "+ kX+ " kY="+kY);
									Debug.Log(partL + " " + partW + " " + partKX + " " + partKY);
									Debug.Log("Отрезал заготовку22 " + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 2v");
								}
                                Bar_Panel p = new Bar_Panel(nLine, cur_par, layer, false, id,trim1, false);
                                cur_par.Childs.Add(p);
                                id++;
                            } else if (var ==3) /// Выделить в одну заготовку 2 детали
							{
								
								Debug.Log("v 3");
								if (cur_par.isHorizon)
								{
									// Variant 3: one blank holding two parts in a row, e.g. partL
									// 500, blade 4, plus2 300 gives 804. The cursor then moves by
									// 500 + 300 + 8 = 808, past the second kerf too.
									nLine.L = partL + blade + plus2;
									nLine.W = l.W;
									nLine.Tcrd = new Crd(kX, kY);
									Debug.Log(" V3 H  nLine "+ nLine.L + " X " + nLine.W);

									for (int i = 0; i < l.PartIDs.Count; i++)
									{
										int LL, WW, X, Y;
						Get_L_W(o, l, i,out LL, out WW,out X, out Y);
										if (partKX <= X && ((partKX + nLine.L) >= (X + LL)))
										{
											nLine.PartIDs.Add(l.PartIDs[i]);
											nLine.PT_Crds.Add(l.PT_Crds[i]);
											l.PartIDs.RemoveAt(i);
											l.PT_Crds.RemoveAt(i);
											i--;
										}
									}
									for (int i = 0; i < l.Snips.Count; i++)
									{
										int WW = l.Snips[i].L;
										int YY = l.Snips[i].Tcrd.X;
										// Snips are tested along X with their length here, the
										// same as the parts.
										if (partKX <= YY && ((partKX + nLine.L) >= (YY + WW)))
										{
											nLine.Snips.Add(l.Snips[i]);
											l.Snips.RemoveAt(i);
											i--;
										}
									}
									kX = kX + partL + plus2 + 2 * blade;
									cur_par.BarCut_XML.Add(CreatePartCut(doc, nLine.L , TYPE_NOT_DONE, id, "", "3 H"));
						Debug.Log("PartCut " + partL);
							Bar_Panel p = new Bar_Panel(nLine, cur_par, layer, false, id, false, false);
										cur_par.Childs.Add(p);
									Debug.Log("Отрезал заготовку31 Pare" + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 1h");
								}
								else
								{
									nLine.L = l.L;
									nLine.W = partW + blade + plus2;
									nLine.Tcrd = new Crd(kX, kY);
									for (int i = 0; i < l.PartIDs.Count; i++)
									{
										int LL, WW, X, Y;
						Get_L_W(o, l, i,out LL, out WW,out X, out Y);
										if ( partKY <= Y && ((partKY + nLine.W) >= (Y + WW)))
										{
											nLine.PartIDs.Add(l.PartIDs[i]);
											nLine.PT_Crds.Add(l.PT_Crds[i]);
											l.PartIDs.RemoveAt(i);
											l.PT_Crds.RemoveAt(i);
											i--;
										}
									}
									for (int i = 0; i < l.Snips.Count; i++)
									{
										int WW = l.Snips[i].W;
										int YY = l.Snips[i].Tcrd.Y;
										if (partKY <= YY && ((partKY + nLine.W) >= (YY + WW)))
										{
											nLine.Snips.Add(l.Snips[i]);
											
											l.Snips.RemoveAt(i);
											i--;
										}
									}
									cur_par.BarCut_XML.Add(CreatePartCut(doc, nLine.W , TYPE_NOT_DONE, id, "", " 3 V"));
                                    Bar_Panel p = new Bar_Panel(nLine, cur_par, layer, false, id, true, false);
									cur_par.Childs.Add(p);
									kY = kY + partW + plus2 + 2 * blade;
									Debug.Log("Отрезал заготовку32 рез=" + nLine.W + "  kY=" + kY + "  " + nLine.L + "x" + nLine.W + "  PC = " + nLine.PartIDs.Count+" 1v");
								}
								id++;
							}
							
							}else
							{ Debug.Log("Резка заготовок. Нет деталей!"); }
						}
						//--------- Резка заготовок закончилась
						for (int i = 0; i < cur_par.PartCut_XML.Count; i++)
						{
							cur_par.ActiveXML.AppendChild(cur_par.PartCut_XML[i]);
						}
						for (int i = 0; i < cur_par.BarCut_XML.Count; i++)
						{
							cur_par.ActiveXML.AppendChild(cur_par.BarCut_XML[i]);
						}
						pnl.AppendChild(cur_par.ActiveXML);
						Debug.Log("XML >>>> Part cuts - " + cur_par.PartCut_XML.Count + " BARS - " + cur_par.BarCut_XML.Count + " NO - " + cur_par.No_XML.Count);
						Debug.Log("---------Конец резки заготовок---------------");
					}
					else
					{
						// Reaching the root with no uncut children ends the work on this sheet.
						if (cur_par.isROOT) {
							flag = false;
						}
						else
						{
							// The stored part positions are written in reverse order of cutting,
							// each as its own numbered "no." element.
							for (int i = cur_par.NO_STR.Count-1; i >=0; i--)
							{
								pnl.AppendChild(CreateNO(doc, no, cur_par.NO_STR[i]));
								no++;
							}
                            Debug.Log("NO BARS layer = " + layer);
							// Leaving the strip undoes the layer increment made when it was
							// processed, and marking it Cutted keeps the parent's search from
							// choosing it again.
							layer--;
							Debug.Log("Полоса порезана " + cur_par.Line.L + "X" + cur_par.Line.W);
							cur_par.Cutted = true;
							cur_par = cur_par.Parent;
					} }
				}


				project.AppendChild(pnl);
			
			}
		}
		doc.AppendChild(project);

		// File name pattern: order, material and number of sheets joined by underscores, with a
		// Cyrillic suffix and .xml; the filename argument is replaced.
		filename = o._Order + "_" + o.Material + "_" + (o.cutSheets != null ? o.cutSheets.Count : 0) + "_листов.xml";
		fname = filename;
		path = Path.Combine(path, filename);

		// The file is written to the combined folder and name.
		doc.Save(path);
		Debug.Log("----------------- END TEST XML _-------------------");
	}

	/// <summary>
	/// Sheet sides are swapped when DIR_ is false. For algorithm 3 the mirrored offset SL - X - LL
	/// is written to the log, e.g. 2800 - 100 - 500 = 2200; the value returned is the X argument.
	/// </summary>
	private int Get_OX(CSheet sh, Bar_Panel bar, int X, int LL, int WW)
	{
		int res1 = X;

		Debug.Log("GET OX =-=- DIR " + DIR_+" line  " + bar.Line.L + " X " + bar.Line.W +" H - "+bar.isHorizon+"  p: "+LL+"X"+WW+"  X="+X);
		int SL = sh.L;
		int SW = sh.W;
		if (!DIR_)
		{
			SL = sh.W;
			SW = sh.L;
		}

		if (sh.Alg == 3)
		{
			if ((DIR_) )
			{
				res1 = SL - X - LL;
				Debug.Log(LL + " =-=  11   SL-X-LL   " + SL + " - " + X + " - " + LL + " = " + res1+" (OX)");
			}
			else
			{
				res1 = SL - X - LL;
				Debug.Log(LL + " =-=  33   SL-X-LL   " + SL + " - " + X + " - " + LL + " = " + res1 + " (OX)");

			}
		}
		else
		{
			res1 = X;
		}
		Debug.Log("=-=- OX = "+ res1);
		return X;
	}

	/// <summary>
	/// Reads the size and corner of the p-th part of a line. The order part is reached through the
	/// Crd's id_in_order, so PartIDs and PT_Crds must be index-aligned.
	/// </summary>
	private void Get_L_W(Order o, CLine Line, int p, out int L, out int W, out int X, out int Y)
	{
		L = 0;
		W = 0;
		bool zam = false;
		// Ids below -1 mark a part whose length and width are swapped: a 600 x 400 part is
		// reported as 400 x 600. An id of -1 is not swapped.
		if (Line.PartIDs[p] < -1)
		{
			int id = Line.PartIDs[p];
			zam = true; /// Это заменямая деталь
		}
		Crd crd = Line.PT_Crds[p];
		int l, w;
		// Size includes processing allowances, in internal units.
		o.Parts[crd.id_in_order].GetSize_withProcessing_U(o, out l, out w);
		L = l;
		W = w;
		if (zam) { L = w; W = l; }
		X = crd.X;
		Y = crd.Y;
    }



	/// <summary>
	/// Builds a part element for one cut; the size is converted from internal units, while code and
	/// print_code are written as given.
	/// </summary>
	private XmlElement CreatePartCut(XmlDocument doc, int cut, int type, int id, string code, string print_code)
	{
		XmlElement el = doc.CreateElement(PART);
		el.SetAttribute(CUT, Sk_Utils.GetSize_from_U(cut, 1));
		el.SetAttribute(TYPE, type.ToString());
		el.SetAttribute(ID, id.ToString());
		el.SetAttribute(CODE, code);
		el.SetAttribute(PRINT_CODE, print_code);
		return el;
	}

	/// <summary>
	/// The element name carries the sheet number, e.g. panel1. num is formatted with the invariant
	/// culture, and the other values arrive already as strings.
	/// </summary>
	private XmlElement CreatePanel(XmlDocument doc, int index, string L, string W, int num, string Material, string thickness, string saw, string mcode)
	{
		XmlElement pnl = doc.CreateElement(PANEL + index);
		pnl.SetAttribute(LE, L);
		pnl.SetAttribute(WE, W);
		pnl.SetAttribute(NUM, num.ToString(CultureInfo.InvariantCulture));
		pnl.SetAttribute(MATERIAL, Material);
		pnl.SetAttribute(THICKNESS, thickness);
		pnl.SetAttribute(SAW, saw);
		pnl.SetAttribute(MCODE, mcode);
		return pnl;
	}

	/// <summary>
	/// Writes only size and position, converted from internal units; the element name carries the
	/// running number, e.g. "no.3".
	/// </summary>
	private XmlElement CreateNO(XmlDocument doc, int index, int L, int W, int trim, int x, int y, int layer, int id)
	{
		XmlElement nopart = doc.CreateElement(NO_ + index);
		nopart.SetAttribute(LE, Sk_Utils.GetSize_from_U(L, 1));
		nopart.SetAttribute(WE, Sk_Utils.GetSize_from_U(W, 1));

		nopart.SetAttribute(XE, Sk_Utils.GetSize_from_U(x, 1));
		nopart.SetAttribute(YE, Sk_Utils.GetSize_from_U(y, 1));



		return nopart;
	}

	/// <summary>
	/// Copies the preformatted strings from a stored NO_strings record into a numbered "no."
	/// element.
	/// </summary>
	private XmlElement CreateNO(XmlDocument doc, int index, NO_strings s)
	{
		XmlElement nopart = doc.CreateElement(NO_ + index);
		nopart.SetAttribute(LE, s.LE);
		nopart.SetAttribute(WE, s.WE);
		nopart.SetAttribute(XE, s.XE);
		nopart.SetAttribute(YE, s.YE);
			return nopart;
	}

	/// <summary>
	/// Only L and W are set; callers assign Tcrd themselves.
	/// </summary>
	private CLine CreateLine(int L, int W)
	{
		return new CLine() { L=L,W=W};
	}

	/// <summary>
	/// True when the line ends exactly at the sheet length minus padding, e.g. sheet 2800, X 10, L
	/// 2780, pad 10: 2800 - 10 - 2780 - 10 = 0. Only X and L are compared.
	/// </summary>
	private bool Rez_for_LINE(Order o, CSheet sheet, int Line_index)
	{
		bool rez = true;
		int pad = o.parameters.Padding_U;
		CLine l = (CLine)sheet.Lines[Line_index];
		int s = sheet.L;
		int wS = sheet.W;
		int X = l.Tcrd.X;
		int Y = l.Tcrd.Y;
		int L = l.L;
		int W = l.W;
		if ((s - X - L) - pad == 0) { rez = true; } else { rez= false; }
		return rez;
	}

	/// <summary>
	/// Builds the bar for one sheet line. With trim it stretches to the full sheet length (rez) or
	/// width, starting at 0 on that axis; without trim it copies the line's size and corner.
	/// </summary>
	private Bar_Panel GenerateBar(CSheet sheet, int Line_index, Bar_Panel Parent, int layer, bool trim, int id, bool rez, bool firstLine)
	{
		CLine sL = (CLine)sheet.Lines[Line_index];
		CLine nLine = null;
		if (rez)
		{
			if (trim) { nLine = CreateLine(sheet.L, sL.W); nLine.Tcrd = new Crd(0, sL.Tcrd.Y); } /// Y
			else
			{ nLine = CreateLine(sL.L, sL.W); nLine.Tcrd = new Crd(sL.Tcrd.X , sL.Tcrd.Y ); }
		}
		else // если горизонтальная полоса
		{
			if (trim) { nLine = CreateLine(sL.L, sheet.W); nLine.Tcrd = new Crd(sL.Tcrd.X , 0); }
			else
			{ nLine = CreateLine(sL.L, sL.W); nLine.Tcrd = new Crd(sL.Tcrd.X , sL.Tcrd.Y ); }
		}
		if (!trim)
		{ nLine.Tcrd = new Crd(sL.Tcrd.X , sL.Tcrd.Y ); }

		// Part ids and corners are copied into new lists, so the sheet's line keeps its own
		// entries when the bar's lists are consumed later.
		nLine.PartIDs = new List<int>();
		for (int i = 0; i < sL.PartIDs.Count; i++) 
		{ 
		nLine.PartIDs.Add(sL.PartIDs[i]);
		}
		nLine.PT_Crds = new List<Crd>();
		for (int i = 0; i < sL.PT_Crds.Count; i++) 
		{ 
		nLine.PT_Crds.Add(sL.PT_Crds[i]);
		}
		nLine.Snips = new List<CSnip>();
		// Snips are moved, not copied: they are removed from the sheet's line as they are added
		// here.
		for (int i = 0; i < sL.Snips.Count; i++)
		{
			nLine.Snips.Add(sL.Snips[i]);
			sL.Snips.RemoveAt(i);
			i--;
		}
		return new Bar_Panel(nLine, Parent, layer, trim, id, rez, true);
	}

	/// <summary>
	/// Classifies part pi against the other parts. It returns 1 by default, or when a part of equal
	/// size follows directly past one kerf. It returns 2 and stops at the first part that starts
	/// within the part plus one kerf and ends beyond it.
	/// </summary>
	private int GetVariant(Order o, CLine Line, int pi, bool REZ)// 1 - +, 2 - +-, 3 - ++
	{
		Debug.Log("get var HOR = "+REZ);
		int Var = 1;

		int pL, pW, pX, pY;
		Get_L_W(o, Line, pi,out pL, out pW,out pX, out pY);
		Debug.Log("sp " + pX + " " + pL + " " + pY + " " + pW);
		int saw = o.parameters.Blade_U;
		bool flag = false;
		for (int ii = 0; ii < Line.PartIDs.Count; ii++)
		{
			if (ii != pi)
			{
				int p2L, p2W, p2X, p2Y;
						Get_L_W(o, Line, ii,out p2L, out p2W,out p2X, out p2Y);
				Debug.Log("p  " + p2X + " " + p2L + " " + p2Y + " " + p2W);


				// REZ compares along Y for stacking and along X for overlap; the other branch
				// mirrors the axes.
				if (REZ)
				{
					if ((pX == p2X) && (((pY + pW + saw) == p2Y) && (pL == p2L)))
					{
						flag = true;
						Var = 1;
					}
					else if (((pX <= p2X) && ((pX + pL + saw) > p2X) ) && ((pX+pL)<(p2X+p2L)) )
					{
						if (pW == 605)
						{
							Debug.Log("h");
							Debug.Log(pX + " " + pY + " " + pL + " " + pW);
							Debug.Log(p2X + " " + p2Y + " " + p2L + " " + p2W);
						}
									flag = true;
						Var = 2;
						ii = Line.PartIDs.Count;
					}
				}
				else
				{
					if ((pY == p2Y) && (((pX + pL + saw) == p2X) && (pW == p2W)))
					{
						flag = true;
						Var = 1;
					}
					else
					{
						Debug.Log("!=");
						if (pY<=p2Y)
						{
							Debug.Log(">1");
							if (((pY + pW + saw) > p2Y))
							{
								Debug.Log(">2  (yp + wp + saw) < (y2 + w2) "+ (pY+pW+saw)+ "  "+(p2Y+p2W));
								if (((pY + pW) < (p2Y + p2W)))
								{
									Debug.Log(">3");
									if (pW == 605)
									{
										Debug.Log("v");
										Debug.Log(pX + " " + pY + " " + pL + " " + pW);
										Debug.Log(p2X + " " + p2Y + " " + p2L + " " + p2W);
									}
									flag = true;
									Var = 2;
									ii = Line.PartIDs.Count;
								}
							} else
							{
								Debug.Log("not >2  (yp + wp + saw) > y2 " + (pY + pW + saw) + "  " + (p2Y ));
							}
						}
						else
						{
							Debug.Log("not >1");
						}
					}
				}
			}
		}
		if (!flag) { Debug.Log("not flag"); } else { Debug.Log("flag"); }
		if (!flag) { Var = 1; }
		Debug.Log("get var return "+ Var);
		return Var;
	}

	/// <summary>
	/// Reports whether parts aligned with pi, in the same column (REZ) or row, leave an empty gap.
	/// If they do, Size is the size of the snip at that gap, otherwise 0.
	/// </summary>
	private bool GapExist(Order o, CLine Line, int pi, bool REZ, out int Size)
	{
		Debug.Log("Поиск зазора REZ "+REZ);
		bool res = false; /// Резултат поиска


		Size = 0;
		int pL, pW, pX, pY;
						Get_L_W(o, Line, pi,out pL, out pW,out pX, out pY);
		int saw = o.parameters.Blade_U;
		List<int> pts = new List<int>();
		// Collects the other parts sharing pi's X (REZ) or Y.
		for (int ii1 = 0; ii1 < Line.PartIDs.Count; ii1++)
		{
			if (pi != ii1)
			{
				int p2L, p2W, p2X, p2Y;
						Get_L_W(o, Line, ii1,out p2L, out p2W,out p2X, out p2Y);

				if (REZ)
				{
					if (pX == p2X)
					{
						pts.Add(ii1);
					}
				}
				else
				{
					if (pY == p2Y)
					{
						Debug.Log(pY + "  " + p2Y + " == " + pX + "  " + p2X + " p2 = " + ii1);
						pts.Add(ii1);
					}
				}
			}
		}
		for(int yt = 0; yt < pts.Count; yt++)
        {
			int p3L, p3W, p3X, p3Y;
			Get_L_W(o, Line, pts[yt], out p3L, out p3W, out p3X, out p3Y);
			Debug.Log("pl. "+(yt+1)+ "  "+ p3L + "X" + p3W + " x="+p3X+"y="+p3Y);
        }
		// The cursor starts one kerf past the part, e.g. pY 0, pW 500, saw 4 gives kY 504.
		int kX = pX + pL + saw;
		int kY = pY + pW + saw;
		bool flag950 = true;
		// Each part starting exactly at the cursor is consumed and the cursor moves past it plus a
		// kerf. A pass that consumes nothing while aligned parts remain means a gap, e.g. kY 808
		// with the next part at 1200.
		while (flag950)
		{
			flag950 = false;
			for (int ii1 = 0; ii1 < pts.Count; ii1++)
			{
				int T2L, T2W, T2X, T2Y;
						Get_L_W(o, Line, pts[ii1],out T2L, out T2W,out T2X, out T2Y);
				Debug.Log("kX=" + kX + " kY= "+kY+ " === x2=" + T2X + " y2= " + T2Y);
				if (REZ)
				{
					if (kY == T2Y)
					{
						Debug.Log("1---");
						kY = kY + T2W + saw;
						pts.RemoveAt(ii1);
						flag950 = true;
					}
				}
				else
				{
					if (kX == T2X)
					{
						Debug.Log("2---");
						kX = kX + T2L + saw;
						pts.RemoveAt(ii1);
						flag950 = true;
					}
				}

			}
			if ((!flag950) && (pts.Count > 0)) { res = true; }
		}
		if (res)
		{
			Debug.Log("Есть зазор");
			/// Еслти остались плейты - берем любую, ищем куски, где они заканчиваются
			Debug.Log("Поиск обрезка");
			// A snip qualifies when it starts at the cursor and in pi's column or row; with
			// several, the last match sets Size.
			for (int ii2 = 0; ii2 < Line.Snips.Count; ii2++)
			{
				CSnip S = Line.Snips[ii2];
				int XX = S.Tcrd.X;
				int YY = S.Tcrd.Y;
				int LL = S.L;
				int WW = S.W;
				Debug.Log("kX=" + kX + " kY= " + kY + " === xs=" + XX + " ys= " + YY);
				if (REZ)
				{
					if ((kY == YY) && (pX == XX))
					{
						Debug.Log("s++2");
						Size = WW;
					}
				}
				else
				{
					if ((kX == XX) && (pY == YY))
					{
						Debug.Log("s++1");
						Size = LL;
					}
				}
			}

		}
		else
		{
			Debug.Log("Зазора нет");
		}
		return res;
	}

	/// <summary>
	/// Chooses how to cut a blank around part pi; Size starts as the part's length (REZ) or width
	/// and is replaced by the snip size only for variant 3.
	/// </summary>
	private int GetVariant2(Order o, CLine Line, int pi, bool REZ, out int Size)// 1 - +, 2 - +-, 3 - ++
	{
		Debug.Log("22 get var HOR = " + REZ);
		int Var = -1;
		int pL, pW, pX, pY;
						Get_L_W(o, Line, pi,out pL, out pW,out pX, out pY);
		if (REZ)
		{
			Size = pL;
		}
		else
		{
			Size = pW;
		}
		int saw = o.parameters.Blade_U;
		int lL = Line.L;
		int lW = Line.W;
		int lX = Line.Tcrd.X;
		int lY = Line.Tcrd.Y;
		Debug.Log("LN "+lL+"X"+lW+" x="+lX+" y="+lY);
		Debug.Log("sp " + pL + "X" + pW + " x=" + pX + " y=" + pY);
		for (int ii = 0; ii < Line.PartIDs.Count; ii++)
		{
						int p2L, p2W, p2X, p2Y;
						Get_L_W(o, Line, ii,out p2L, out p2W,out p2X, out p2Y);
				Debug.Log(">>pl. " + (ii + 1) + "  " + p2L + "X" + p2W + " x=" + p2X + "y=" + p2Y);
		}
		// A part that fills the whole line is taken as it is: variant 1.
		if ((pL == lL) && (pW == lW))
		{
			Var = 1; // выделить целиком
		}
		else
		{
			bool flag = false;
			for (int ii = 0; ii < Line.PartIDs.Count; ii++) // Поиск деталей под заготовку
			{
				if (pi != ii) // если деталь не первая
				{
					int p2L, p2W, p2X, p2Y;
						Get_L_W(o, Line, ii,out p2L, out p2W,out p2X, out p2Y);
					if (REZ)
					{
						// Overlap test, e.g. pX 0, pL 500, saw 4, other part at X 200, L 600: 0 <=
						// 200, 504 > 200 and 500 < 800, so the parts overlap.
						if ((pX <= p2X) && ((pX + pL + saw) > p2X) && ((pX + pL) < (p2X + p2L)))
						{
							flag = true;// Можно резать 2е
							ii = Line.PartIDs.Count;
						}
					}
					else
					{
						if ((pY <= p2Y) && ((pY + pW + saw) > p2Y) && ((pY + pW) < (p2Y + p2W)))
						{
							flag = true;// Можно резать 2е
							ii = Line.PartIDs.Count;
						}
					}
				}
			}
			if (!flag)
			{
				Debug.Log("Пересечений нет pi = "+pi +" X = "+pX+" Y = "+pY+ " rez "+REZ);
				/// Пересечения нет, нужен 2й вариант резки 
				/// либо продольная полоса, но для этого должен быть зазор, либо поперечная, но для этого тоже нужен зазор
				/// Если никак нельзя (нет зазора) - 1й вариант
				int plus1 = pL;
				// A gap along the strip's own direction gives variant 2; the snip size it finds is
				// not used.
				if (GapExist(o, Line, pi, REZ,out plus1))
				{
					Debug.Log("Есть зазор v2 ");
						Var = 2;
				}
				else
				{
					int plus2;
					// Otherwise a gap across the strip gives variant 3, and its snip size becomes
					// Size.
					if (GapExist(o, Line, pi, !REZ,out plus2))
					{
						Debug.Log("Есть зазор v3 !!!!! plus2 = "+plus2);
						Size = plus2;
						Var = 3;
					}
					else
					{
						Debug.Log("Зазора нет v1 ");
						Var = 1;
					}
				}
			}
			else
			{
				Debug.Log("Есть пересечение h = "+REZ);
				int plus1 = pL;
				if (GapExist(o, Line, pi, REZ,out plus1))
				{
					Debug.Log("Перес Есть зазор v2 ");
					Var = 2;
				}
				else
				{
					
					int plus2;
					if (GapExist(o, Line, pi, !REZ,out plus2))
					{
						Debug.Log("Перес Есть зазор v3 !!!!! plus2 = " + plus2);
						Size = plus2;
						Var = 3;
					}
					else
					{
						Debug.Log("Зазора нет v1 ");
						// With an overlap but no gap in either direction, the result is 2; without
						// an overlap it is 1.
						Var = 2;
					}
				}
			}
		}
// Var is still -1 only if no branch above assigned it; that case is returned as 2.
if(Var == -1)
        {
			Var = 2;
			Debug.Log("!!!!!!!!!!!!!! VARIANT = -1 ");

		}
		Debug.Log("get var return "+ Var+ " Size = "+Size);
		return Var;
	}



}
