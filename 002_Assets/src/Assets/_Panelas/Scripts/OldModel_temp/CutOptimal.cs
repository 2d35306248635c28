/*
 * Builds one cut sheet at a time from a shared parts list: a length-first and a width-first layout
 * are made, then more candidates come from cutting each layout's line tree short and refilling the
 * freed remainder with the opposite algorithm. The candidate with the largest placed-part area
 * wins, and ties go to the larger MaxRestSQ. The parts list is shared state: SET_OFF follows every
 * layout, SET_ON comes before each refill and for the winner, so the order of these calls matters.
 * Debug_Cut repeats this until no part fits a blank sheet, then writes the sheets back to the
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OldModel_temp
{
    public class CutOptimal
    {
        /// <summary>
        /// Blade value taken from CutParams.B and passed as the blade into every CutParameters
        /// built here.
        /// </summary>
        int B;
        int GAP;

        /// <summary>
        /// These four limits are copied into both the length and width algorithms at the start of
        /// each GetCutSheet call.
        /// </summary>
        public int THE_SAME_PARTS_LIMIT = 40;
        public int LINES_LIMIT = 200;
        public int LINES_SORT_ITERS_LIMIT = 4;
        public int PARTS_SORT_LIMIT = 2;



        bool Sable;
        int S_U;

        CutHelper Helper;

        /// <summary>
        /// Bounds the refill loop: Deth runs from 1 to GET_SHEET_ITER, so copies are truncated at
        /// depths 0 to GET_SHEET_ITER-1.
        /// </summary>
        public int GET_SHEET_ITER = 3;

        /// <summary>
        /// Picks the best sheet among the two base layouts and their truncated-and-refilled copies;
        /// the returned sheet's parts are the only ones left switched on.
        /// </summary>
        public CutSheet GetCutSheet(List<CPart> parts, CutParameters CutParams, OldModel.LW16 PARAMS)
        {
            B = CutParams.B;
            Helper = new CutHelper(CutParams.B);
            Sable = CutParams.Sable;
            S_U = CutParams.Sable_Size;

            GAP = B;
            if (Sable)
            {
                GAP = S_U;
            }

            NGLength_Alg ng = new NGLength_Alg();
            ng.THE_SAME_PARTS_LIMIT = THE_SAME_PARTS_LIMIT;
            ng.LINES_LIMIT = LINES_LIMIT;
            ng.LINES_SORT_ITERS_LIMIT = LINES_SORT_ITERS_LIMIT;
            ng.PARTS_SORT_LIMIT = PARTS_SORT_LIMIT;

            NGWidth_Alg nw = new NGWidth_Alg();
            nw.THE_SAME_PARTS_LIMIT = THE_SAME_PARTS_LIMIT;
            nw.LINES_LIMIT = LINES_LIMIT;
            nw.LINES_SORT_ITERS_LIMIT = LINES_SORT_ITERS_LIMIT;
            nw.PARTS_SORT_LIMIT = PARTS_SORT_LIMIT;

            CutParameters cg = new CutParameters(CutParams.LL, CutParams.LW, B, CutParams.Margins, CutAlgoritm.LENGTH);            
            CutSheet ngg = ng.GetCutSheet(parts, cg, true);
            Helper.SET_OFF_Parts_in_Line(parts, ngg.BasePanel);

            CutParameters cw = new CutParameters(CutParams.LL, CutParams.LW, B, CutParams.Margins, CutAlgoritm.WIDTH);
            CutSheet nww = nw.GetCutSheet(parts, cw, true);
            Helper.SET_OFF_Parts_in_Line(parts, nww.BasePanel);

            List<CutSheet> list_shets = new List<CutSheet>();
            list_shets.Add(ngg);
            Debug.Log("NG First");
            list_shets.Add(nww);

            // NOT_COMPLETED is set to true at the start of each pass and set to false only when
            // some copy was refilled, so the loop goes on while passes still add sheets.
            bool NOT_COMPLETED = false;
            int  Deth = 0;
            int  LastDeth = 0;
            while (!NOT_COMPLETED && Deth < GET_SHEET_ITER)
            {
                NOT_COMPLETED = true;
                Deth++;
                LastDeth = Deth;
                // The count is taken before the pass, so copies added in this pass are only
                // expanded in the next one, at one more depth.
                int Count_Sheets = list_shets.Count;
                for (int sh = 0; sh < Count_Sheets; sh++)
                {                    
                    CutLine srest;                           
                    // With Deth = 1 the depth is 0, so at each level GetLines keeps only the first
                    // line that is not flagged isEndPanel.
                    CutSheet CopySh = GetCopy(list_shets[sh], Deth - 1, out srest);
                    if (srest!=null)
                    {
                        Helper.SET_ON_Parts_in_Line(parts,CopySh.BasePanel);                          
                        // The remainder is refilled only if some part fits its available space;
                        // otherwise the copy is dropped.
                        if (Helper.FastFindFirstPart(parts, srest.AvailableSpace.L, srest.AvailableSpace.W))
                        {
                            // A horizontal remainder is refilled width-first and any other
                            // direction length-first, so the copy differs from the sheet it came
                            // from.
                            if (srest.Direction == CutDirection.HORZ)
                            {
                                CutParameters par_w = new CutParameters(srest.Rest.L, srest.Rest.W, B, Helper.Get_Margins(srest,true),CutAlgoritm.WIDTH);
                                CutSheet NWF = nw.GetCutSheet(parts, par_w, true);
                                Helper.Add_Line(srest, NWF.BasePanel);
                            }
                            else
                            {
                                CutParameters par_l = new CutParameters(srest.Rest.L, srest.Rest.W, B, Helper.Get_Margins(srest,true), CutAlgoritm.LENGTH);
                                CutSheet NGF = ng.GetCutSheet(parts, par_l, true);
                                Helper.Add_Line(srest, NGF.BasePanel);
                            }
                            NOT_COMPLETED = false;
                            list_shets.Add(CopySh);
                        }
                        // This runs whether or not the copy was kept, so the parts are switched
                        // off again before the next candidate.
                        Helper.SET_OFF_Parts_in_Line(parts, CopySh.BasePanel);
                    }
                }
            }

            for (int i = 0; i < list_shets.Count; i++)
            {
                list_shets[i].MaxRestSQ = Helper.GetMaxRestSQ(list_shets[i].BasePanel);
            }

            Debug.Log("NG Sheets Count " + list_shets.Count);
            // The first and last candidates are compared and the weaker one is removed. For
            // example, Parts_Sq values [100, 90, 120] drop 100, then 90, leaving 120.
            while (list_shets.Count != 1)
            {
                if (list_shets[0].Parts_Sq > list_shets[list_shets.Count - 1].Parts_Sq)
                {
                    list_shets.RemoveAt(list_shets.Count - 1);
                }
                else if (list_shets[0].Parts_Sq < list_shets[list_shets.Count - 1].Parts_Sq)
                {
                    list_shets.RemoveAt(0);
                }                
                else if (list_shets[0].Parts_Sq == list_shets[list_shets.Count - 1].Parts_Sq && list_shets[0].MaxRestSQ >= list_shets[list_shets.Count - 1].MaxRestSQ)
                {
                    list_shets.RemoveAt(list_shets.Count - 1);
                }
                else
                {
                    list_shets.RemoveAt(0);
                }
            }

            Helper.SET_ON_Parts_in_Line(parts, list_shets[0].BasePanel);

            return list_shets[0];
        }

        /// <summary>
        /// Copies origin's line tree down to the given depth into a new sheet with the same
        /// parameters, and returns through rest the line to be refilled.
        /// </summary>
        CutSheet GetCopy(CutSheet origin,int depth,out CutLine rest)
        {
            CutSheet Copy = new CutSheet(origin.CutParams);
            GetLines(Copy.BasePanel,origin.BasePanel,0,depth,out rest);
            if (rest == null)
                rest = Copy.BasePanel;
            return Copy;
        }

        /// <summary>
        /// Lines not flagged isEndPanel are attached to copy as they are. Flagged lines are rebuilt
        /// with the same size, margins and direction and then descended into. parentLine ends up as
        /// the deepest copy reached through the last flagged child.
        /// </summary>
        void GetLines(CutLine copy,CutLine line,int step,int depth,out CutLine parentLine)
        {
            bool SetParentLine = false;
            parentLine = null;
            for (int l = 0; l< line.Lines.Count;l++)
            {
                if (!line.Lines[l].isEndPanel)
                {
                    Helper.Add_Line(copy, line.Lines[l]);
                    // Once step passes depth, setting l to the count ends the loop, so later
                    // siblings are not copied. For example, with depth 1 the second plain line is
                    // kept and the third is not.
                    step++;
                    if (step > depth)
                    {
                        l = line.Lines.Count;
                    }
                }
                else
                {
                    SetParentLine = true;
                    CutLine copyline = new CutLine(line.Lines[l].L, line.Lines[l].W, line.Lines[l].Margins, line.Lines[l].Direction, line.Lines[l].isEndPanel);
                    Helper.Add_Line(copy, copyline);
                    CutLine resultParrent;
                    // step is passed by value, so lines counted inside the child do not count
                    // against this level's siblings.
                    GetLines(copyline, line.Lines[l],step, depth, out resultParrent);
                    if (resultParrent!=null)
                    {
                        parentLine = resultParrent;                        
                    }
                }
            }
            // A level with no flagged children is itself the line to be refilled.
            if (!SetParentLine)
            {
                parentLine = copy;
            }
        }

        int list = 1;

        /// <summary>
        /// Converts the order to parts and cuts sheets while any part still fits an empty sheet of
        /// the order's size.
        /// </summary>
        public List<CutSheet> Debug_Cut(Order o, bool SameMax, bool MaxSq, bool Opti_on, bool Turn_On)
        {
            if (Helper == null)
            {
                Helper = new CutHelper(o.parameters.Blade_U);
            }
            List<CPart> parts = Helper.ConvertParts_to_CParts(o);
            int Length_to_Cut = o.parameters.ListLength_U;
            int Width_to_Cut = o.parameters.ListWidth_U;

            List<CutSheet> list_sh = new List<CutSheet>();

            CutParameters cpar = new CutParameters(o.parameters.ListLength_U, o.parameters.ListWidth_U, o.parameters.Blade_U, new UMargins(o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U, o.parameters.Padding_U), CutAlgoritm.WIDTH);

            OldModel.LW16 LW16 = new OldModel.LW16(SameMax, MaxSq, Opti_on, Turn_On);
                  
            int sh = 1;
            while (Helper.FastFindFirstPart(parts, Length_to_Cut, Width_to_Cut))
            {
                CutSheet O_sheet = GetCutSheet(parts, cpar, LW16);
                // A sheet with no lines means nothing could be placed even though a part fits, so
                // the loop stops instead of repeating forever.
                if (O_sheet.BasePanel.Lines.Count == 0)
                {
                    break;
                }
                list_sh.Add(O_sheet);               
                sh++;
                list++;
            }

            // The sheets are written back to the order together with the parts list and its
            // switched state.
            Helper.Write_Sheets_to_Order(o, list_sh,parts);

            return list_sh;
        }
    }


}
