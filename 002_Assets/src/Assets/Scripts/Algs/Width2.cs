/*
 * Turns a length cut into a width cut. It swaps every part's length and width, cuts a sheet whose
 * length and width are also swapped, and swaps the parts back. It then swaps every size and
 * coordinate of the result so the sheet reads in its own orientation.
 */
using System.Collections.Generic;
using OldModel;

/// <summary>
///     Раскрой шириной: раскрой длиной повернутого листа (Length_Alg), повернутый обратно
/// </summary>
public class Width2
{
    public CSheet GetCSheet_WIDTH_CUT(
        List<CPart> parts,
        int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding,
        bool sable, int sable_U,
        LW16 PARAMS, long PSQ, long PPSQ, out long PPSQ_OUT)
    {
        Turn_CParts(parts);
        CSheet sheet = new Length_Alg().GetCSheet(parts, ListWidth, ListLength, Blade, Padding, DoublePadding, sable, sable_U, PARAMS);
        // The parts are turned back before anything else, so callers get them in their own
        // orientation.
        Turn_CParts(parts);

        // Marks the sheet as a width cut.
        sheet.Alg = 2;
        int t = sheet.L; sheet.L = sheet.W; sheet.W = t;
        for (int i = 0; i < sheet.Lines.Count; i++)
        {
            CLine line = sheet.Lines[i];
            t = line.L; line.L = line.W; line.W = t;
            Turn_Crd(line.Tcrd);
            for (int j = 0; j < line.Parts_Crds.Count; j++)
            {
                Turn_Crd(line.Parts_Crds[j]);
                // PT_Crds has as many entries as Parts_Crds because Length_Alg built it from them.
                Turn_Crd(line.PT_Crds[j]);
            }
            for (int j = 0; j < line.Snips.Count; j++)
            {
                CSnip s = line.Snips[j];
                t = s.L; s.L = s.W; s.W = t;
                Turn_Crd(s.CRD);
                Turn_Crd(s.Tcrd);
            }
        }
        t = sheet.Remain.L; sheet.Remain.L = sheet.Remain.W; sheet.Remain.W = t;
        Turn_Crd(sheet.Remain_Crd);

        // Adds this sheet's part area to the total passed in.
        PPSQ_OUT = PPSQ + sheet.Parts_Sq;
        return sheet;
    }

    private void Turn_CParts(List<CPart> parts)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            int t = parts[i].L;
            parts[i].L = parts[i].W;
            parts[i].W = t;
        }
    }

    private void Turn_Crd(Crd crd)
    {
        int t = crd.X;
        crd.X = crd.Y;
        crd.Y = t;
    }
}
