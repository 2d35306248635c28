/*
 * Orders cutting-layout panels (ChPart items with X, Y and L, W sizes, swapped for turned parts)
 * into a sequence. Sort_Length, Sort_Width and Sort_Nearest are standalone orderings: by rows, by
 * columns, or by greedy nearest neighbour. Sort walks the sheet from the padding corner and picks
 * the panel lying exactly at the current cursor. It uses Crossing_Check to decide whether that
 * panel starts a horizontal strip or a vertical one, then moves every panel inside the strip to
 * the output. The algorithm chosen in the constructor sets the strip direction when crossings do
 * not settle it.
 */
using System.Collections.Generic;
using GarneNo.Core.Cut;
using UnityEngine;
using GarneNo.Core.Utils;
using OldModel;
using CutDirection = GarneNo.Core.Cut.CutDirection;

public class Cut_Analizer
{

	Order o;

	int P;
	int B;

	CutAlgoritm ALG;

	/// <summary>
	/// Values of parameters.Algoritm other than 1, 2 or 3 leave ALG at its enum default.
	/// </summary>
	public Cut_Analizer(Order order)
	{
		o = order;
		switch (o.parameters.Algoritm)
		{
			case 1:
				ALG = CutAlgoritm.LENGTH;
				break;
			case 2:
				ALG = CutAlgoritm.WIDTH;
				break;
			case 3:
				ALG = CutAlgoritm.OPTIMAL;
				break;
		}

		// P is only an initial value; Sort overwrites it on every call.
		P = o.parameters.Padding_U;
		B = o.parameters.Blade_U;
	}

	/// <summary>
	/// Builds rows: takes every panel with the smallest Y, bubble sorts them by X, appends them,
	/// and repeats until the caller's list is empty. Example: (5,0),(1,0),(3,2) gives
	/// (1,0),(5,0),(3,2).
	/// </summary>
	public List<ChPart> Sort_Length(List<ChPart> Panels)
	{
		List<ChPart> rt = new List<ChPart>();
		bool isWhile = true;
		while (isWhile)
		{
			if (Panels.Count > 0)
			{
				int minY = Panels[0].Y;
				for (int i = 0; i < Panels.Count; i++)
				{
					if (minY > Panels[i].Y)
					{
						minY = Panels[i].Y;
					}
				}

				List<ChPart> ttList = new List<ChPart>();
				for (int i = 0; i < Panels.Count; i++)
				{
					if (minY == Panels[i].Y)
					{
						ttList.Add(Panels[i]);
						// Stepping i back keeps the index on the element that slid into the
						// removed slot.
						Panels.RemoveAt(i);
						i--;
					}
				}

				for (int i = 0; i < ttList.Count - 1; i++)
				{
					for (int j = 0; j < ttList.Count - 1; j++)
					{
						if (ttList[j].X > ttList[j + 1].X)
						{
							ChPart tt = ttList[j];
							ttList[j] = ttList[j + 1];
							ttList[j + 1] = tt;
						}
					}
				}

				for (int i = 0; i < ttList.Count; i++)
				{
					rt.Add(ttList[i]);
				}
				ttList.Clear();
			}
			else
			{
				isWhile = false;
			}
		}

		return rt;
	}

	/// <summary>
	/// Same as Sort_Length with the axes swapped: columns taken by smallest X, each ordered by Y;
	/// the caller's list is emptied.
	/// </summary>
	public List<ChPart> Sort_Width(List<ChPart> Panels)
	{
		List<ChPart> rt = new List<ChPart>();
		bool isWhile = true;
		while (isWhile)
		{
			if (Panels.Count > 0)
			{
				int minX = Panels[0].X;
				for (int i = 0; i < Panels.Count; i++)
				{
					if (minX > Panels[i].X)
					{
						minX = Panels[i].X;
					}
				}

				List<ChPart> ttList = new List<ChPart>();
				for (int i = 0; i < Panels.Count; i++)
				{
					if (minX == Panels[i].X)
					{
						ttList.Add(Panels[i]);
						Panels.RemoveAt(i);
						i--;
					}
				}

				for (int i = 0; i < ttList.Count - 1; i++)
				{
					for (int j = 0; j < ttList.Count - 1; j++)
					{
						if (ttList[j].Y > ttList[j + 1].Y)
						{
							ChPart tt = ttList[j];
							ttList[j] = ttList[j + 1];
							ttList[j + 1] = tt;
						}
					}
				}

				for (int i = 0; i < ttList.Count; i++)
				{
					rt.Add(ttList[i]);
				}
				ttList.Clear();
			}
			else
			{
				isWhile = false;
			}
		}

		return rt;
	}

	/// <summary>
	/// Starts at the panel with the smallest X (ties go to the smallest Y), then repeatedly jumps
	/// to the remaining panel whose corner is closest; removes every panel from the caller's list.
	/// </summary>
	public List<ChPart> Sort_Nearest(List<ChPart> Panels)
	{
		List<ChPart> rt = new List<ChPart>();

		int xMin = Panels[0].X;
		int yMin = Panels[0].Y;
		int t_min = 0;

		for (int i = 0; i < Panels.Count; i++)
		{
			if (xMin > Panels[i].X)
			{
				t_min = i;
				xMin = Panels[i].X;
				yMin = Panels[i].Y;
			}
			else if (xMin == Panels[i].X && yMin > Panels[i].Y)
			{
				t_min = i;
				xMin = Panels[i].X;
				yMin = Panels[i].Y;
			}
		}

		ChPart mp = Panels[t_min];
		rt.Add(mp);
		Panels.RemoveAt(t_min);
		while (Panels.Count > 0)
		{
			// Distances are scaled by 1000 and truncated, so ones within 0.001 tie, and strict <
			// keeps the earliest panel in the list.
			int range = (int)(CalcDistance(mp, Panels[0]) * 1000);
			t_min = 0;
			for (int i = 1; i < Panels.Count; i++)
			{
				int dst = (int)(CalcDistance(mp, Panels[i]) * 1000);
				if (dst < range)
				{
					t_min = i;
					range = dst;
				}
			}

			mp = Panels[t_min];
			rt.Add(mp);
			Panels.RemoveAt(t_min);
		}
		return rt;
	}

	private double CalcDistance(ChPart P1, ChPart P2)
	{
		return Mathf.Sqrt((P2.X - P1.X) * (P2.X - P1.X) + (P2.Y - P1.Y) * (P2.Y - P1.Y));
	}

	/*/
	#####################
	###  Сортировка  ####
	#####################
	/*/
	public void Sort(int LL, int LW, int Padding, bool DoublePadding, List<ChPart> InputParts, List<ChPart> InputRests, out List<ChPart> Sorted_Panels)
	{
		// With DoublePadding the cursor starts Padding in from the corner, otherwise at 0, while
		// MaxL and MaxW always subtract Padding once.
		if (DoublePadding)
		{
			P = Padding;
		}
		else
		{
			P = 0;
		}

		int MaxL = LL - Padding;
		int MaxW = LW - Padding;

		Sorted_Panels = new List<ChPart>();
		// Parts and rests share one work list, and each panel leaves it once it is placed in
		// Sorted_Panels.
		List<ChPart> Sorted_Task = new List<ChPart>();
		for (int i = 0; i < InputParts.Count; i++)
		{
			Sorted_Task.Add(InputParts[i]);
		}
		for (int i = 0; i < InputRests.Count; i++)
		{
			Sorted_Task.Add(InputRests[i]);
		}

		int L = 0;
		int W = 0;
		int X = P;
		int Y = P;

		// The walk ends as soon as no panel has its corner exactly at the cursor.
		ChPart ChP = Find_Panel(X, Y, Sorted_Task);

		while (ChP != null)
		{
			Crossing C = Crossing_Check(ChP, Sorted_Task, CutDirection.VERT);
			Crossing C1 = Crossing_Check(ChP, Sorted_Task, CutDirection.HORZ);

			int L1, W1;
			GetPanel_L_W(ChP, out L1, out W1);
			// When both directions are free, or only rests are in the way both ways, the algorithm
			// picks. LENGTH takes a full-length strip down to the panel's bottom edge and steps Y
			// by blade plus width: Y=10, W1=300, B=4 gives W=310 and next Y=314.
			if ((C == Crossing.NO_CROSSING && C1 == Crossing.NO_CROSSING) || (C == Crossing.SNIPS_CROSSING && C1 == Crossing.SNIPS_CROSSING))
			{
				if (ALG == CutAlgoritm.LENGTH)
				{
					L = MaxL;
					W = ChP.Y + W1;
					Y = Y + B + W1;
				}
				else
				{
					L = ChP.X + L1;
					W = MaxW;
					X = X + B + L1;
				}
			}
			else if (C == Crossing.NO_CROSSING && C1 != Crossing.NO_CROSSING)
			{
				// Only the vertical check is free, so take a full-length strip as LENGTH does.
				L = MaxL;
				W = ChP.Y + W1;
				Y = Y + B + W1;
			}
			else if (C != Crossing.NO_CROSSING && C1 == Crossing.NO_CROSSING)
			{
				// Only the horizontal check is free, so take a full-width strip up to the panel's
				// right edge and step X.
				L = ChP.X + L1;
				W = MaxW;
				X = X + B + L1;
			}

			// L and W are far-edge coordinates here, not sizes; GetPanelsInSpace compares each
			// panel's far edges against them.
			List<ChPart> LArea = GetPanelsInSpace(ChP.X, ChP.Y, L, W, Sorted_Task);
			for (int i = 0; i < LArea.Count; i++)
			{
				Sorted_Panels.Add(LArea[i]);
				Sorted_Task.Remove(LArea[i]);
			}

			ChP = Find_Panel(X, Y, Sorted_Task);
		}
	}

	/// <summary>
	/// Returns panels lying fully inside the rectangle from (X,Y) to (L,W), with turned parts
	/// measured swapped; edges may touch.
	/// </summary>
	private List<ChPart> GetPanelsInSpace(int X, int Y, int L, int W, List<ChPart> Panels)
	{
		List<ChPart> rtL = new List<ChPart>();
		for (int i = 0; i < Panels.Count; i++)
		{
			int L1, W1;
			GetPanel_L_W(Panels[i], out L1, out W1);
			if (Panels[i].X >= X && Panels[i].X + L1 <= L && Panels[i].Y >= Y && Panels[i].Y + W1 <= W)
			{
				rtL.Add(Panels[i]);
			}
		}
		return rtL;
	}

	/// <summary>
	/// Looks at panels beyond this one: to its right for VERT, below it otherwise, and not before
	/// its start on the other axis. It flags a panel when the extension of this panel's far edge
	/// passes strictly through it. A part returns PARTS_CROSSING at once; a rest sets
	/// SNIPS_CROSSING, but scanning continues, so a later part still overrides it.
	/// </summary>
	private Crossing Crossing_Check(ChPart panel, List<ChPart> Panels, CutDirection Cut)
	{
		Crossing rt = Crossing.NO_CROSSING;
		int PL = panel.X + panel.L;
		int PW = panel.Y + panel.W;
		if (panel.isPart && panel.isTurn)
		{
			PL = panel.X + panel.W;
			PW = panel.Y + panel.L;
		}
		for (int i = 0; i < Panels.Count; i++)
		{
			if ((Cut == CutDirection.VERT && PL < Panels[i].X && panel.Y <= Panels[i].Y) || (Cut != CutDirection.VERT && PW < Panels[i].Y && panel.X <= Panels[i].X))
			{
				int L = Panels[i].X + Panels[i].L;
				int W = Panels[i].Y + Panels[i].W;

				if (Panels[i].isPart && Panels[i].isTurn)
				{
					L = Panels[i].X + Panels[i].W;
					W = Panels[i].Y + Panels[i].L;
				}

				bool flag = false;

				if (Cut == CutDirection.VERT)
				{
					if (PW > Panels[i].Y && PW < W)
						flag = true;
				}
				else
				{
					if (PL > Panels[i].X && PL < L)
						flag = true;
				}

				if (flag)
				{
					if (Panels[i].isPart)
					{
						rt = Crossing.PARTS_CROSSING;
						i = Panels.Count;
					}
					else
					{
						rt = Crossing.SNIPS_CROSSING;
					}
				}
			}
		}
		return rt;
	}

	/// <summary>
	/// Returns the first panel whose corner equals (X,Y) exactly, or null.
	/// </summary>
	private ChPart Find_Panel(int X, int Y, List<ChPart> Panels)
	{
		ChPart rt = null;
		for (int i = 0; i < Panels.Count; i++)
		{
			if (Panels[i].X == X && Panels[i].Y == Y)
			{
				rt = Panels[i];
				i = Panels.Count;
			}
		}
		return rt;
	}

	/// <summary>
	/// Turned parts report L and W swapped; rests never swap, even when isTurn is set.
	/// </summary>
	private void GetPanel_L_W(ChPart panel, out int L, out int W)
	{
		L = panel.L;
		W = panel.W;
		if (panel.isPart && panel.isTurn)
		{
			L = panel.W;
			W = panel.L;
		}
	}
}
