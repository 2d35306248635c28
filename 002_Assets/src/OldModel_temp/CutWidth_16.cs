/*
 * Packs rectangular parts onto sheets in two stages: first it builds many candidate strips
 * ("lines"), each seeded by one part and filled with more parts, then it picks a set of strips
 * that fits across the sheet. Debug_Cut calls GetCutSheet once per sheet until no unplaced part
 * fits an empty sheet. GetCutSheet gets candidates from GetLinesList_WIDTH_CUT, which builds each
 * one through MakeLine and Continue_Line_WIDTH_CUT, then improves its choice by swapping pairs of
 * placed strips. GetCutSheet must run before the private methods, because it sets B, GAP and
 * Helper, which they all read. Which parts are used is tracked in each CPart's Plased count,
 * changed through Helper's SET_ON and SET_OFF calls. Part references are encoded ints: i means
 * part i as stored, -i-2 means part i rotated (L and W swapped), and -1 means none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OldModel_temp
{
	
	public class CutWidth_16 : MonoBehaviour
	{

		/* Сортировка полос по ширине */

		
		// код Основных целевых параметров
		private int THE_SAME_PARTS_LIMIT = 30;
		/// <summary>
		/// Upper bound on rounds in GetLinesList_WIDTH_CUT, so at most 200 candidate strips are
		/// built for one sheet.
		/// </summary>
		private int LINES_LIMIT = 200;
		/// <summary>
		/// Number of pair-swap rounds GetCutSheet runs; each round applies at most one swap.
		/// </summary>
		private int LINES_SORT_ITERS_LIMIT = 4;
		/// <summary>
		/// Number of pair-swap rounds in GetStartParts_for_Line_WIDTH_CUT.
		/// </summary>
		private int PARTS_SORT_LIMIT = 2;

		/// <summary>
		/// Seconds GetLinesList_WIDTH_CUT may spend building candidates before it stops early.
		/// </summary>
		public double TIME_GET_LINES_LIMIT = 1;

		// код Минимальных параметров
		private int minL;
		private int minW;
		
		private int B;
		/// <summary>
		/// Spacing charged between strips on the sheet: the blade width B, or Sable_Size when Sable
		/// is set. Spacing between parts inside a strip uses B.
		/// </summary>
		private int GAP;

		private bool Sable;
		private int S_U;
		
		/// <summary>
		/// Replaced on every GetCutSheet call, so it always carries the current blade width.
		/// </summary>
		private CutHelper Helper;

		/// <summary>
		/// Builds one sheet. It greedily places candidate strips in list order, swaps pairs of
		/// placed strips for better unplaced groups, returns the parts of unused strips, fills any
		/// leftover space with single parts, and sorts the strips. The parts' Plased counts are
		/// changed as a side effect.
		/// </summary>
		public CutSheet GetCutSheet(List<CPart> parts, CutParameters CutParams, OldModel.LW16 PARAMS)
		{
			B = CutParams.B;
			Helper = new CutHelper(CutParams.B);
			
			Sable = CutParams.Sable;
			S_U = CutParams.Sable_Size;

			// GAP must be set before GetLinesList_WIDTH_CUT runs, because that method charges it
			// between strips.
			GAP = B;
			if (Sable) { GAP = S_U; }

			
			CutSheet newSheet = new CutSheet(CutParams);

			CutLine basePanel = newSheet.BasePanel;
			int LO = newSheet.L;
			int WO = newSheet.W;

			
			List<CutLine> AllLines = GetLinesList_WIDTH_CUT(parts, basePanel, PARAMS);

			// Starts at the sheet length so that any strip lowers it. Greedy placement stops once
			// the free space is no larger than this value, because no candidate could fit after
			// that.
			int min_W_in_AllLines = LO;
			for (int i = 0; i < AllLines.Count; i++)
			{
				if (min_W_in_AllLines > AllLines[i].L)
				{
					min_W_in_AllLines = AllLines[i].L; 
				}
			}

			// Free space across the sheet, measured along AvailableSpace.L. Each placed strip
			// costs its L plus GAP.
			int W = basePanel.AvailableSpace.L;

			// Example with W=2000, GAP=4 and strips 1200, 900, 700: 1200 fits and leaves 796; 900
			// does not fit; 700 fits and leaves 92. The loop stops if 92 is no larger than the
			// shortest candidate.
			for(int i=0; i < AllLines.Count; i++)
			{
				if (W >= AllLines[i].L)
				{
					W = W - AllLines[i].L - GAP;
					
					Helper.Add_Line(basePanel, AllLines[i] );
					// Lines_index is read in step with basePanel.Lines by position, so the swap
					// code relies on both lists growing in the same order.
					newSheet.Lines_index.Add(i);
					AllLines[i].onSheet = true;
					
					if (min_W_in_AllLines >= W)
					{
						i = AllLines.Count;
					}
				}
			}

			bool check = false;
			int Search_iter = 0;
			// Each round tries every pair of placed strips and applies the single best
			// replacement. It ends early when no pair can be improved.
			while (!check && Search_iter < LINES_SORT_ITERS_LIMIT)
			{
				Search_iter++;
				bool flag_found_2_min = false;
				
				int IND1 = -1;
				int IND2 = -1;
				
				int[] INDs = null;
				long zamena_Sq = 0;
				
				for (int i=0; i < basePanel.Lines.Count - 1; i++)
				{
					for (int j=i + 1; j < basePanel.Lines.Count; j++)
					{
						
						// Marks the pair as off the sheet so that Find_Zamena_Lines_WIDTH_CUT may
						// choose them again. This lets "keep the same pair" count as one possible
						// result.
						basePanel.Lines[i].onSheet = false;
						basePanel.Lines[j].onSheet = false;
						
						// Free width that would exist if both strips were removed: the current
						// leftover plus each strip's length and gap.
						int W_otkaz = W + GAP + basePanel.Lines[i].L + GAP + basePanel.Lines[j].L;
						
						int[] z_INDs = Find_Zamena_Lines_WIDTH_CUT(AllLines, W_otkaz, min_W_in_AllLines, GAP, out flag_found_2_min);
						
						// Skips the case where the best replacement is exactly the current pair,
						// compared by AllLines index, with no third strip.
						if (newSheet.Lines_index[i] != z_INDs[0] || newSheet.Lines_index[j] != z_INDs[1] || z_INDs[2] != -1)
						{
							int l_Length = (basePanel.Lines[i].L + basePanel.Lines[j].L);
							long l_SQ = basePanel.Lines[i].Parts_Sq + basePanel.Lines[j].Parts_Sq;

							int z_l_Length = 0;
							long z_l_SQ = 0;
							
							for (int k = 0; k < 3; k++)
							{
								if (z_INDs[k] != -1)
								{
									z_l_SQ += AllLines[z_INDs[k]].Parts_Sq;
									z_l_Length += AllLines[z_INDs[k]].L;
								}
							}

							// A replacement must be at least as long in total and hold at least as
							// much part area as the pair it replaces. Among accepted pairs, the
							// one with the largest area wins.
							if (z_l_Length >= l_Length && z_l_SQ >= l_SQ)
							{
								if (z_l_SQ > zamena_Sq || (z_l_SQ == zamena_Sq && z_l_Length - (basePanel.Lines[IND1].L + basePanel.Lines[IND2].L) > 0))
								{
									IND1 = i;
									IND2 = j;
									INDs = z_INDs;
									zamena_Sq = z_l_SQ;
								}
							}
						}

						// Restores the flags so the next pair is judged against the true sheet
						// contents.
						basePanel.Lines[i].onSheet = true;
						basePanel.Lines[j].onSheet = true;
					
					}
				}

				if (IND1 != -1 && IND2 != -1)
				{
					
					// Gives back the pair's lengths and gaps. Each added replacement below
					// subtracts its own length and gap again.
					W = W + GAP + basePanel.Lines[IND1].L + GAP + basePanel.Lines[IND2].L;
					
					Helper.Remove_Line(basePanel, basePanel.Lines[IND1]);
					
					// Removing IND1 first shifts every later entry down by one. Because IND2 is
					// greater than IND1, the second strip is now at IND2-1. The same holds for
					// Lines_index below.
					Helper.Remove_Line(basePanel, basePanel.Lines[IND2 - 1]);
					
					newSheet.Lines_index.RemoveAt(IND1);					
					newSheet.Lines_index.RemoveAt(IND2 - 1);
					
					for (int i = 0; i < 3; i++)
					{
						if (INDs[i] != -1)
                       	{
							Helper.Add_Line(basePanel, AllLines[ INDs[i] ]);
							
							
							newSheet.Lines_index.Add(INDs[i]);
							AllLines[ INDs[i] ].onSheet = true;
							W = W - GAP - AllLines[ INDs[i] ].L;
                        }
					}

				}
				else
				{
					check = true;
				}
				
			}
			
			
			// Candidate strips not chosen had their parts marked used when they were built.
			// Marking those parts off frees them for leftover filling and for later sheets.
			foreach (CutLine l in AllLines)
			{
				if (l.onSheet == false)
				{
					Helper.SET_OFF_Parts_in_Line(parts, l);
				}
			}
			
			// Fills space left across the sheet with single parts, using the same rules as inside
			// a strip.
			Continue_Line_WIDTH_CUT(basePanel, parts, PARAMS);
			
			// Orders strips by length, longest first, and breaks ties by larger part area. A strip
			// flagged isEndPanel is never moved into an earlier slot.
			for(int i=0; i < basePanel.Lines.Count - 1; i++)
			{
				for (int j=i + 1; j < basePanel.Lines.Count; j++)
				{
					
					if ( (basePanel.Lines[i].L  < basePanel.Lines[j].L  ) ||
					     ( basePanel.Lines[i].L == basePanel.Lines[j].L && basePanel.Lines[i].Parts_Sq < basePanel.Lines[j].Parts_Sq ))
					{
						if (!basePanel.Lines[j].isEndPanel)
						{
							CutLine Reserv = basePanel.Lines[i];
							basePanel.Lines[i] = basePanel.Lines[j];
							basePanel.Lines[j] = Reserv;
						}
					}
				}
			}
			
			
			return newSheet;
			
		}

		/// <summary>
		/// Builds candidate strips one after another, as if stacking them across a sheet. Each
		/// strip's parts are marked used right away, so the next strip is built from what remains.
		/// When the imagined sheet is full, it starts over at full size. Output order is build
		/// order.
		/// </summary>
		private List<CutLine> GetLinesList_WIDTH_CUT(List<CPart> parts, CutLine BasePanel, OldModel.LW16 PARAMS)
		{
			// Holds the start time in milliseconds of the day, not a deadline.
			double timeToStop = DateTime.Now.TimeOfDay.TotalMilliseconds;
			
			List<CutLine> ALL_Lines = new List<CutLine>();
			CutLine NewLine;
			CutLine NLth;
			CutLine NLo = null;

			int long_id = -1;
			
			int LO = BasePanel.AvailableSpace.L;
			int WO = BasePanel.AvailableSpace.W;
			
			int iteration = 0;

			
			bool Lines_IMPOSSIBLE = false;
			// Space remaining in the imagined stacking. Only En_LO shrinks; En_WO stays the full
			// width until a reset.
			int En_LO = LO;
			int En_WO = WO;
			while (!Lines_IMPOSSIBLE && iteration < LINES_LIMIT)
			{
				iteration++;
				
				NewLine = null;
				NLo = null;

				// Chooses the seed part for the strip: the largest-area part, or the longest
				// fitting part by Find_LENGTH_part with Max_L false. With Max_L false, a part that
				// fits both ways has its shorter side laid along the strip.
				if (PARAMS.MAX_SQ)
				{
					long_id = Helper.FindMaxSqPart(parts, En_LO, En_WO);
				}
				else
				{
					long_id = Find_LENGTH_part(parts, En_LO, En_WO, false);
				}
				
				if (long_id != -1)
				{

					//NEW LINE WIDTH CUT
					NewLine = MakeLine(BasePanel, parts, long_id, PARAMS, CutDirection.HORZ, out NLth);
					
					if (PARAMS.TURN_ON)
					{
						
						int ID = long_id;
						if (long_id < -1)
						{
							// Decodes a rotated reference, e.g. -5 * -1 - 2 = 3.
							ID = long_id * (-1) - 2;
						}
						
						if (parts[ ID ].Turn)
						{
							if ((long_id < -1 && En_LO >= parts[ID].L && En_WO >= parts[ID].W) ||
							    (long_id > -1 && En_LO >= parts[ID].W && En_WO >= parts[ID].L))
							{
								// The same expression turns one encoding into the other (3 becomes
								// -5, -5 becomes 3). This builds the strip with the seed in its
								// other orientation, if that orientation fits the remaining space.
								NLo = MakeLine(BasePanel, parts, long_id * (-1) - 2, PARAMS, CutDirection.HORZ, out NLth);
							}
						}
						
						if (NewLine != null && NLo != null)
						{
							// The rotated strip wins only if its Filling is higher by at least
							// 0.01. For example, 0.800 against 0.805 gives -0.5, which truncates
							// to 0, so the first strip is kept.
							if ( (int)((NewLine.Filling - NLo.Filling) * 100) < 0)
							{
								NewLine = NLo;
							}
						}
	
					}
					
					if (NewLine != null)
					{
							// MakeLine leaves its parts marked off. Only the strip actually kept
							// is marked used here.
							Helper.SET_ON_Parts_in_Line(parts, NewLine);

							ALL_Lines.Add(NewLine);
							
							En_LO = En_LO - GAP - NewLine.L;

							// If nothing fits the remaining slice, the imagined sheet is reset to
							// full size. If nothing fits even then, every remaining part is too
							// big or already used, and building stops.
							if (!Helper.FastFindFirstPart(parts, En_LO, En_WO))
							{
								En_LO = LO;
								En_WO = WO;
								if(!Helper.FastFindFirstPart(parts, En_LO, En_WO))
								{
									Lines_IMPOSSIBLE = true;
								}
							}
					}
					else
					{
						Lines_IMPOSSIBLE = true;
					}
				}
				else
				{
					Lines_IMPOSSIBLE = true;
				}
				
				// Stops once the elapsed time exceeds the limit by at least 0.1 s. With a 1 s
				// limit, 1.05 s gives (int)0.5 = 0 and building goes on, while 1.1 s gives 1 and
				// building stops.
				if ((int)((((DateTime.Now.TimeOfDay.TotalMilliseconds - timeToStop)/1000) - TIME_GET_LINES_LIMIT) * 10) > 0 )
				{
					Lines_IMPOSSIBLE = true;
				}
			}

			return ALL_Lines;
			
		}

		/// <summary>
		/// Builds one strip whose length along the sheet is the seed part's oriented L. It first
		/// places parts of that same length across the strip, then fills the gaps with any fitting
		/// parts. At the end the strip's parts are marked off again, so the result is only a
		/// candidate.
		/// </summary>
		private CutLine MakeLine(CutLine BaseLine, List<CPart> parts, int startPart, OldModel.LW16 PARAMS, CutDirection Direction, out CutLine PreCut)
		{
			int special_id = 0;
			int LD = 0;
			int WD = 0;

			Get_ID_LD_WD(parts, startPart, out special_id, out LD, out WD);

			// The strip spans the full base width; only its length comes from the seed part.
			CutLine NewLine = new CutLine(LD, BaseLine.W, Helper.Get_Margins(BaseLine, false), Direction, false);
			
			// SAME_MAX path: collects every remaining copy whose length equals the seed's and
			// chooses a subset that best fills the strip width. The seed is not placed separately
			// here.
			if (PARAMS.SAME_MAX)
			{
				int Min_W_id;
				int Total_Length;
				List<int> ID_ITEMS = Get_Parts_with_FixLength(parts, LD, NewLine.W, PARAMS.TURN_ON, out Min_W_id, out Total_Length);
				
				List<int> BEST_List = GetStartParts_for_Line_WIDTH_CUT(parts, ID_ITEMS, NewLine.AvailableSpace.W, Min_W_id);

				for (int k = 0; k < BEST_List.Count; k++)
				{
					Helper.Add_Part_to_Line(NewLine, parts, BEST_List[k], Direction);
				}
			}
			else
			{
				Helper.Add_Part_to_Line(NewLine, parts, startPart, Direction);
			
				// Otherwise the seed is placed first, then parts whose length equals the free
				// space's L exactly are added, largest area first, until none match.
				CutLine SM_space = Helper.Search_Smalest_Space(NewLine, parts);
				
				if (SM_space != null)
				{
					bool Line_End_First = false;
					int long_id1 = -1;
			
					while (!Line_End_First)
					{
						int LO1 = SM_space.AvailableSpace.L;
						int WO1 = SM_space.AvailableSpace.W;
						
						long_id1 = Find_THE_SAME_LENGTH_part(parts, LO1, WO1, PARAMS.TURN_ON);
						
						if (long_id1 != -1)
						{
							Helper.Add_Part_to_Line(NewLine, parts, long_id1, Direction);
						}
						else
						{
							Line_End_First = true;
						}
					
					}
				}
				
			}
			
			// A snapshot taken before the free-form fill, showing only the same-length parts.
			PreCut = Helper.CopyLine_WITHOUT_MARKS(NewLine);

			// The fill marks parts as placed while it works. SET_OFF then undoes this for every
			// part in the strip, so building a candidate leaves the parts list as it found it.
			Continue_Line_WIDTH_CUT(NewLine, parts, PARAMS);
			Helper.SET_OFF_Parts_in_Line(parts, NewLine);

			return NewLine;
		}
		
		
		/// <summary>
		/// Repeatedly takes the smallest free space in LINE and puts one part into it. The part is
		/// the largest by area, or the longest with its longer side along the strip when it fits
		/// both ways. The loop ends only when Search_Smalest_Space returns null.
		/// </summary>
		private void Continue_Line_WIDTH_CUT(CutLine LINE, List<CPart> parts, OldModel.LW16 PARAMS)
		{
			int next_long_id;

			
			CutLine Space = Helper.Search_Smalest_Space(LINE, parts);

			while (Space != null )
			{
				int L_new = Space.AvailableSpace.L;
				int W_new = Space.AvailableSpace.W;

				if (PARAMS.MAX_SQ)
				{
					next_long_id = Helper.FindMaxSqPart(parts, L_new, W_new);
				}
				else
				{
					next_long_id = Find_LENGTH_part(parts, L_new, W_new, true);
				}


				if (next_long_id != -1)
				{
					if (PARAMS.OPTI_ON)
					{
						Debug.Log(">>ln OPTI");
						// With OPTI_ON, Helper may suggest a pair of parts for this space instead
						// of the single choice. The pair is used only when its first part is valid
						// and differs from the single pick.
						int[] opti_id = Helper.Check_part_for_last_in_Line(parts, Space, next_long_id);
						if (next_long_id != opti_id[0] && opti_id[0] != -1)
						{
							Helper.Add_2_Parts(Space, parts, opti_id);
						}
						else
						{
							Helper.AddPart(Space, parts, next_long_id);
						}
                    }
					else
					{
						Helper.AddPart(Space, parts, next_long_id);
					}
				}

				Space = Helper.Search_Smalest_Space(LINE, parts);
			}
		}

		/// <summary>
		/// Returns the unplaced part with the largest area whose length equals LO exactly and whose
		/// width fits WO, or -1. Area must be strictly larger to replace the current pick, so the
		/// earliest part wins a tie.
		/// </summary>
		private int Find_THE_SAME_LENGTH_part(List<CPart> parts, int LO, int WO, bool TURN_ON)
		{
			int long_id = -1;

			long mSQ = 0;
			for (int i = 0; i < parts.Count; i++)
			{
				if (parts[i].Plased < parts[i].Qty && parts[i].SQ > mSQ)
				{
					// With TURN_ON false, a turnable part is tried only with its shorter side as
					// length. For example, a 600×400 part matches only LO=400, rotated; a square
					// part is tried as stored.
					if (TURN_ON == false)
					{
						if (parts[i].Turn == false)
						{
							if (LO == parts[i].L && WO >= parts[i].W)
							{
								mSQ = parts[i].SQ;
								long_id = i;
							}
						}
						else if (parts[i].Turn == true)
						{
							
							if (parts[i].L > parts[i].W && LO == parts[i].W && WO >= parts[i].L)
							{
								mSQ = parts[i].SQ;
								long_id = i * (-1) - 2;
							}
							else if (LO == parts[i].L && WO >= parts[i].W && (parts[i].W >= parts[i].L ))
							{
								mSQ = parts[i].SQ;
								long_id = i;
							}
						}
					}
					else
					{
								

						if (LO == parts[i].L && WO >= parts[i].W)
						{
							mSQ = parts[i].SQ;
							long_id = i;
						}
						else if (parts[i].Turn == true && LO == parts[i].W && WO >= parts[i].L)
						{
							mSQ = parts[i].SQ;
							long_id = i * (-1) - 2;
						}
					}
				}
			}

			return long_id;
		}
		

		/// <summary>
		/// Picks the unplaced part with the largest length along the strip, breaking ties by larger
		/// area. For a turnable part, the chosen orientation decides both the size scored and
		/// whether the rotated encoding is returned.
		/// </summary>
		private int Find_LENGTH_part(List<CPart> parts, int LO, int WO, bool Max_L)
		{
			int long_id = -1;
			int max_size = 0;
			
			long mSQ = 0;
			
			for (int i = 0; i < parts.Count; i++)
			{
				if (parts[i].Plased < parts[i].Qty)
				{
					if (parts[i].Turn == false)
					{
						if (LO >= parts[i].L && WO >= parts[i].W)
						{
							if (parts[i].L > max_size)
							{
								mSQ = parts[i].SQ;
								max_size = parts[i].L;
								long_id = i;
							}
							else if (parts[i].L == max_size && parts[i].SQ > mSQ)
							{
								mSQ = parts[i].SQ;
								max_size = parts[i].L;
								long_id = i;
							}
						}
					}
					else if (parts[i].Turn == true)
					{
						int temp_size = 0;

						// Fits both ways: Max_L picks the longer side as length, otherwise the
						// shorter side. Example: 600×400 in a 1000×700 space scores 600 as stored
						// with Max_L, or 400 rotated (-i-2) without it.
						if (LO >= parts[i].L && WO >= parts[i].W && LO >= parts[i].W && WO >= parts[i].L)
						{
							if (Max_L == true)
							{
								if (parts[i].L >= parts[i].W)
								{
									temp_size = parts[i].L;
								}
								else
								{
									temp_size = parts[i].W;
								}
							}
							else
							{
								if (parts[i].L >= parts[i].W)
								{
									temp_size = parts[i].W;
								}
								else
								{
									temp_size = parts[i].L;
								}
							}
						}
						else
						{
							// Fits only one way: the size scored is whichever side lies along LO
							// in that orientation. Example: 600×400 in 1000×500 fits only as
							// stored, so it scores 600.
							if (LO >= parts[i].L && WO >= parts[i].W)
							{
								if (LO < parts[i].W || WO < parts[i].L)
								{
									temp_size = parts[i].L;
								}
							}
							else if (LO < parts[i].L || WO < parts[i].W)
							{
								if (LO >= parts[i].W && WO >= parts[i].L)
								{
									temp_size = parts[i].W;
								}
							}
						}

						
						
						// The returned encoding follows the scored side: as stored when L equals
						// the scored size, rotated otherwise.
						if (temp_size > max_size)
						{
							mSQ = parts[i].SQ;
							
							max_size = temp_size;
								
							if (parts[i].L == temp_size)
							{
								long_id = i;
							}
							else
							{
								long_id = (-1) * i - 2;
							}
						}
						else if (temp_size == max_size && parts[i].SQ > mSQ)
						{
							mSQ = parts[i].SQ;
							max_size = temp_size;
							if (parts[i].L == temp_size)
							{
								long_id = i;
							}
							else
							{
								long_id = (-1) * i - 2;
							}
						}
					}
				}
			}
			
			return long_id;
		}
		
		
		/// <summary>
		/// Among strips not on the sheet, finds one to three, in ascending index order, whose
		/// lengths plus GAP between them fit WO and whose total length is largest. Ties go to equal
		/// or larger area. The result has -1 in unused slots, and check reports whether anything
		/// fit.
		/// </summary>
		private int[] Find_Zamena_Lines_WIDTH_CUT(List<CutLine> Lines, int WO, int Minimal_L, int GAP, out bool check)
		{
			int[] INDEXES = {-1,-1,-1};
			check = false;
			
			int SUM_Length = 0;
			for(int i = 0; i < Lines.Count; i++)
			{
				int Length = Lines[i].L;
				
				if (!Lines[i].onSheet && WO >= Length)
				{

					if (Length > SUM_Length)
					{
						INDEXES[0] = i;
						INDEXES[1] = -1;
						INDEXES[2] = -1;
						
						SUM_Length = Length;
						check = true;
					}
					else if (Length == SUM_Length)
					{
						long SUM_SQ = 0;
						for (int f = 0; f < 3; f++)
						{
							if (INDEXES[f] != -1)
							{
								SUM_SQ = SUM_SQ + Lines[INDEXES[f]].Parts_Sq;
							}
						}
						if(Lines[i].Parts_Sq >= SUM_SQ)
						{
							INDEXES[0] = i;
							INDEXES[1] = -1;
							INDEXES[2] = -1;
							
							SUM_Length = Length;
							check = true;
						}
					}

					// A second strip is tried only if at least one more shortest strip could still
					// fit after a gap. Example: WO=1000, GAP=4, 600 then 390 gives 994, so the
					// pair is accepted; a third strip needs 1000-994-4 to be at least Minimal_L.
					if (WO - Length - GAP - Minimal_L >= 0)
					{
						for(int j = i+1; j < Lines.Count; j ++)
						{
							int Length2 = Lines[j].L;
							
							if (!Lines[j].onSheet && WO >= Length2)
							{
								
								if (WO - Length - GAP - Length2 >= 0)
								{
									if (Length + Length2 - SUM_Length > 0)
									{
										INDEXES[0] = i;
										INDEXES[1] = j;
										INDEXES[2] = -1;

										SUM_Length = Length + Length2;
										check = true;
									}
									else if (Length + Length2 - SUM_Length == 0)
									{
										long SUM_SQ = 0;
										for (int f = 0; f < 3; f++)
										{
											if (INDEXES[f] != -1)
											{
												SUM_SQ = SUM_SQ + Lines[INDEXES[f]].Parts_Sq;
											}
										}
										if(( Lines[i].Parts_Sq + Lines[j].Parts_Sq - SUM_SQ) >= 0)
										{
											INDEXES[0] = i;
											INDEXES[1] = j;
											INDEXES[2] = -1;

											SUM_Length = Length + Length2;
											check = true;
										}
									}
								}
								
								// Same pruning for a third strip, applied after both gaps.
								if (WO - Length - GAP - Length2 - GAP - Minimal_L >= 0)
								{
									for(int k = j+1; k < Lines.Count; k ++)
									{
  										int Length3 = Lines[k].L;
										
										if (!Lines[k].onSheet && WO >= Length3 && (WO - Length - GAP - Length2 - GAP - Length3 >= 0))
										{
											
											if (Length + Length2 + Length3 - SUM_Length > 0)
											{
												INDEXES[0] = i;
												INDEXES[1] = j;
												INDEXES[2] = k;

												SUM_Length = Length + Length2 + Length3;
												check = true;
											}
											else if (Length + Length2 + Length3 - SUM_Length == 0)
											{
												long SUM_SQ = 0;
										
												for (int f = 0; f < 3; f++)
												{
													if (INDEXES[f] != -1)
													{
														SUM_SQ = SUM_SQ + Lines[INDEXES[f]].Parts_Sq;
													}
												}
												if(( Lines[i].Parts_Sq + Lines[j].Parts_Sq + Lines[k].Parts_Sq - SUM_SQ) >= 0)
												{
													INDEXES[0] = i;
													INDEXES[1] = j;
													INDEXES[2] = k;

													SUM_Length = Length + Length2 + Length3;
													check = true;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			return INDEXES;
		}
		
		
		/// <summary>
		/// Finds one to three entries of Fix, in ascending index order, whose widths across the
		/// strip plus B between them fit WO and whose total width is strictly greater than max_W.
		/// The result holds indexes into Fix, not part ids. Starting max_W at the width being freed
		/// means only real gains are returned.
		/// </summary>
		private int[] Find_Zamena_PARTS_WIDTH_CUT(List<int> Fix, List<CPart> parts, int WO, int max_W, int Minimal_W, out bool check)
		{
			int[] INDEXES = {-1,-1,-1};
			check = false;

			int W1;
			int W2;
			int W3;
			
			for(int i = 0; i < Fix.Count; i++)
			{
  
				// The width across the strip is W for a stored part and L for a rotated one.
				if (Fix[i] > -1)
				{
					W1 = parts[Fix[i]].W;
				}
				else
				{
					W1 = parts[(Fix[i] * (-1)) - 2].L;
				}

				
				if (WO >= W1)
				{
					
					if (W1 > max_W)
					{
						INDEXES[0] = i;
						INDEXES[1] = -1;
						INDEXES[2] = -1;

						max_W = W1;
						check = true;

					}

					// Pairs and triples are searched only while room remains, after a blade cut,
					// for the narrowest candidate.
					if (WO - W1 - B - Minimal_W >= 0)
					{
						
						for (int j = i + 1; j < Fix.Count; j++)
						{
							if (Fix[j] > -1)
							{
								W2 = parts[Fix[j]].W;
							}
							else
							{
								W2 = parts[(Fix[j] * (-1)) - 2].L;
							}

							
							if (WO - W1 - B - W2 >= 0 && W1 + W2 - max_W > 0)
							{
								INDEXES[0] = i;
								INDEXES[1] = j;
								INDEXES[2] = -1;

								max_W = W1 + W2;
								check = true;
							}

							if (WO - W1 - B - W2 - B - Minimal_W >= 0)
							{
								for (int k = j + 1; k < Fix.Count; k++)
								{
									if (Fix[k] > -1)
									{
										W3 = parts[Fix[k]].W;
									}
									else
									{
										W3 = parts[(Fix[k] * (-1)) - 2].L;
									}

									
									if (WO - W1 - B - W2 - B - W3 >= 0 && W1 + W2 + W3 - max_W > 0)
									{
										INDEXES[0] = i;
										INDEXES[1] = j;
										INDEXES[2] = k;

										max_W = W1 + W2 + W3;
										check = true;
									}
								}
							}

						}

					}
				
				}
			}

			return INDEXES;

		}
		
		
		/// <summary>
		/// Decodes a part reference into the part index and its length (LD) and width (WD) as
		/// oriented in the strip. Any id of -1 yields -1 for all three.
		/// </summary>
		private void Get_ID_LD_WD(List<CPart> parts, int id, out int ID, out int LD, out int WD)
		{

			if (id > -1)
			{
				ID = id;
				LD = parts[ID].L;
				WD = parts[ID].W;
			}
			else if (id < -1)
			{
				ID = id * (-1) - 2;
				LD = parts[ID].W;
				WD = parts[ID].L;
			}
			else
			{
				ID = -1;
				LD = -1;
				WD = -1;
			}

		}
		

		/// <summary>
		/// Lists one encoded entry per remaining copy of every part whose strip length equals L.
		/// Total_Length sums their widths across the strip. Min_W starts at min_in and only moves
		/// down.
		/// </summary>
		private List<int> Get_Parts_with_FixLength(List<CPart> parts, int L, int min_in, bool TURN_ON, out int Min_W, out int Total_Length)
		{
			List<int> ID_ITEMS = new List<int>();
			Min_W = min_in;
			Total_Length = 0;
			
			CPart P;
			
			for (int i = 0; i < parts.Count; i++)
			{
				P = parts[i];
				
				if (P.Qty > P.Plased)
				{
					if (TURN_ON == false)
					{
						
						int P_L = P.L;
						
						if (P.Turn == false)
						{

							if (L == P.L)
							{
								// Each unplaced copy gets its own entry, so a part with Qty 5 and
								// Plased 2 adds three entries.
								for (int k = 0; k < P.Qty - P.Plased; k++)
								{
									ID_ITEMS.Add(i);
									Total_Length = Total_Length + P.W;
									
								}

								if (Min_W > P.W)
								{
									Min_W = P.W;
								}
								
							}
							
						}
						else if (P.Turn == true)
						{
							bool IF_TURN = false;

							if (P.L <= P.W)
							{
								P_L = P.L;
								IF_TURN = false;
							}
							else
							{
								P_L = P.W;
								IF_TURN = true;
							}

							
							// With TURN_ON false, a turnable part counts only with its shorter
							// side as length, rotated if needed.
							if (P_L == L )
							{
								for (int k = 0; k < P.Qty - P.Plased; k++)
								{
									if (IF_TURN)
									{
										ID_ITEMS.Add( (i * (-1) ) - 2 );
										Total_Length = Total_Length + P.L;
									}
									else
									{
										ID_ITEMS.Add( i );
										Total_Length = Total_Length + P.W;
									}
								}


								if (IF_TURN)
								{
									if (Min_W > P.L)
									{
										Min_W = P.L;
									}
									else if (Min_W > P.W)
									{
										Min_W = P.W;
									}
								}
								
							}
						}
						
					}
					else
					{

						if (P.L == L )
						{
							for (int k = 0; k < P.Qty - P.Plased; k++)
							{
								ID_ITEMS.Add( i );
								Total_Length = Total_Length + P.W;
							}

							if (Min_W > P.W)
							{
								Min_W = P.W;
							}
						}
							
						else if (P.Turn == true && P.W == L )
						{
							for (int k = 0; k < P.Qty - P.Plased; k++)
							{
								ID_ITEMS.Add( (i * (-1) ) - 2 );
								Total_Length = Total_Length + P.L;
							}

							if (Min_W > P.L)
							{
								Min_W = P.L;
							}
						}
						
					}

					

					// The limit is checked only after all copies of a part are added. For example,
					// 25 entries followed by a part with 10 free copies leaves 35 entries before
					// scanning stops.
					if (ID_ITEMS.Count > THE_SAME_PARTS_LIMIT)
					{
						i = parts.Count;
					}
				}
					
				
			}

			
			
			return ID_ITEMS;
		}
		
		
		/// <summary>
		/// Picks entries from FixLength to fill LineWidth across a strip. It takes them greedily,
		/// swaps pairs for better groups, and sorts the result widest first. Chosen entries are
		/// removed from FixLength, so the caller's list is changed.
		/// </summary>
		private List<int> GetStartParts_for_Line_WIDTH_CUT(List<CPart> parts, List<int> FixLength, int LineWidth, int Minimal_W)
		{
			
			List<int> BEST_SAME_List = new List<int>();
			int W1 = LineWidth;
			
			int M_ID;
			int W_ID;
			int L_ID;


			int W2;
			int W3;
			
			for (int i = 0; i < FixLength.Count; i++)
			{
				// Because of the out order, W_ID receives the length along the strip and L_ID
				// receives the width across it.
				Get_ID_LD_WD(parts, FixLength[i], out M_ID, out W_ID, out L_ID);

				if (W1 >= L_ID)
				{
					
					W1 = W1 - L_ID - B;

					BEST_SAME_List.Add( FixLength[i] );
					
					// Removing the entry and stepping i back keeps the next entry from being
					// skipped.
					FixLength.RemoveAt(i);
					i--;
					
					if (W1 < Minimal_W)
					{
						i = FixLength.Count;
					}
				}
			}

			
			bool continue_Search = false;
			int Search_iter = 0;

			// Each round tries every chosen pair and applies at most one swap: the pair whose
			// replacement gives the largest total width including cuts.
			while (!continue_Search && Search_iter < PARTS_SORT_LIMIT)
			{
				
				Search_iter++;
				int max_length = 0;
				bool flag_found_2_min = false;
				
				int IND1 = -1;
				int IND2 = -1;
				
				int W_LD1 = 0;
				int W_LD2 = 0;

				int[] INDs = null;


				for (int i = 0; i < BEST_SAME_List.Count-1; i++)
				{

					for (int j = i + 1; j < BEST_SAME_List.Count; j++)
					{

						// The pair is appended so that Find_Zamena_PARTS_WIDTH_CUT may consider
						// them, then removed again below. Their positions at the list end stay the
						// same for the apply step.
						FixLength.Add(BEST_SAME_List[i]);
						FixLength.Add(BEST_SAME_List[j]);

						if (BEST_SAME_List[i] > -1)
						{
							W2 = parts[BEST_SAME_List[i]].W;
						}
						else
						{
							W2 = parts[(BEST_SAME_List[i] * (-1)) - 2].L;
						}

						
						if (BEST_SAME_List[j] > -1)
						{
							W3 = parts[BEST_SAME_List[j]].W;
						}
						else
						{
							W3 = parts[(BEST_SAME_List[j] * (-1)) - 2].L;
						}
						
						
						// Width freed if both parts were removed, including their blade cuts.
						int W_zamena = W1 + B + W2 + B + W3;
						
						//Find_Zamena_PARTS
						int[] z_INDs = Find_Zamena_PARTS_WIDTH_CUT(FixLength, parts, W_zamena, W2 + W3, Minimal_W, out flag_found_2_min);

						// flag_found_2_min is true only when some group beats W2 + W3, the width
						// of the pair being replaced.
						if (flag_found_2_min)
						{
							int SUM_W = 0;
							for (int k = 0; k < z_INDs.Length; k++)
							{
								if (z_INDs[k] != -1)
								{
									
									int M_IDa;
									int W_IDa;
									int L_IDa;
									
									Get_ID_LD_WD(parts, FixLength[ z_INDs[k] ], out M_IDa, out W_IDa, out L_IDa);
									
									
									SUM_W = SUM_W + B + L_IDa;
								}
							}
							
							if (SUM_W > max_length)
							{
								IND1 = i;
								IND2 = j;
								W_LD1 = W2;
								W_LD2 = W3;
								INDs = z_INDs;
								max_length = SUM_W;
							}
							
						}

						// Removes the two appended entries, restoring FixLength before the next
						// pair is tried.
						FixLength.RemoveAt(FixLength.Count-1);
						FixLength.RemoveAt(FixLength.Count-1);

						
					}
				}

				
				if (IND1 != -1 && IND2 != -1)

				{
					// Re-appending the pair rebuilds the list layout used during the search, so
					// INDs point at the right entries.
					FixLength.Add(BEST_SAME_List[IND1]);
					FixLength.Add(BEST_SAME_List[IND2]);
					BEST_SAME_List.RemoveAt(IND1);
					// The second index is reduced by one because removing IND1 shifted the later
					// entries down.
					BEST_SAME_List.RemoveAt(IND2 - 1);
					
					W1 = W1 + B + W_LD1 + B + W_LD2;

					
					for (int i = 0; i < INDs.Length; i++)
					{
						if (INDs[i] != -1)
						{
							BEST_SAME_List.Add(FixLength[ INDs[i] ]);
							int M_IDa = 0, LD_IDa = 0, WD_IDa = 0;
							Get_ID_LD_WD(parts, FixLength[ INDs[i] ], out M_IDa, out LD_IDa, out WD_IDa);
							
							W1 = W1 - B - WD_IDa;
							
						}
					}

					// INDs are ascending, so each earlier removal shifts later targets down by
					// one. Example: {2,5,-1} removes index 2, then index 4.
					int count_del = 0;
					for (int i = 0; i < INDs.Length; i++)
					{
						if (INDs[i] != -1)
						{
							FixLength.RemoveAt(INDs[i] - count_del);
							count_del++;
						}
						
					}
				}
				else
				{
					continue_Search = true;
				}
				
			}


			// Orders chosen parts by their width across the strip, widest first.
			for (int i = 0; i < BEST_SAME_List.Count-1; i++)
			{
					for (int j = i + 1; j < BEST_SAME_List.Count; j++)
					{
						
						int M_ID1 = 0; int W_ID1 = 0; int L_ID1 = 0;
						int M_ID2 = 0; int W_ID2 = 0; int L_ID2 = 0;
						Get_ID_LD_WD(parts, BEST_SAME_List[i], out M_ID1, out W_ID1, out L_ID1);

						Get_ID_LD_WD(parts, BEST_SAME_List[j], out M_ID2, out W_ID2, out L_ID2);

						if (L_ID2 > L_ID1)
						{
							M_ID = BEST_SAME_List[i];
							BEST_SAME_List[i] = BEST_SAME_List[j];
							BEST_SAME_List[j] = M_ID;
						}
					}
			}
			
			
			return BEST_SAME_List;
		}

		
		/// <summary>
		/// Runs the whole layout for an order: it keeps producing sheets while some unplaced part
		/// fits an empty sheet, then writes the sheets back to the order. The four flags fill the
		/// LW16 settings object.
		/// </summary>
		public List<CutSheet> Debug_Cut(Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
		{
			// A Helper is needed here before any GetCutSheet call, for the part conversion and the
			// fit test.
			if (Helper == null)
			{
				Helper = new CutHelper(o.parameters.Blade_U);

			}

			List<CPart> all_parts = Helper.ConvertParts_to_CParts(o);

			int L = o.parameters.ListLength_U;
			int W = o.parameters.ListWidth_U;

			List<CutSheet> result = new List<CutSheet>();
			// Sheet size, blade width and one padding value applied to all four sides.
			CutParameters cutParams = new CutParameters(o.parameters.ListLength_U, o.parameters.ListWidth_U, o.parameters.Blade_U, new UMargins(o.parameters.Padding_U, o.parameters.Padding_U,o.parameters.Padding_U, o.parameters.Padding_U), CutAlgoritm.WIDTH);
			CutLine freeSpace = new CutSheet(cutParams).BasePanel;

			OldModel.LW16 K = new OldModel.LW16(SameMax, MaxSq, Opti_on, Turn_On);
			
			int iteration =  1;
			// Ending depends on each GetCutSheet call marking parts as placed, so that eventually
			// no part fits.
			while (Helper.FastFindFirstPart(all_parts, freeSpace.AvailableSpace.L, freeSpace.AvailableSpace.W))
			{
				CutSheet SHEET_16 = GetCutSheet(all_parts, cutParams, K);
				
				result.Add(SHEET_16);
				
				iteration++;
			}
			Helper.Write_Sheets_to_Order(o, result, all_parts);

			return result;
		}

	}
	
}
