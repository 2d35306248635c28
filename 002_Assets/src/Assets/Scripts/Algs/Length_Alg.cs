/*
 * Places the length cut of Length2 on the sheet by stacking the returned strips along Y from the
 * padding and turning each part's and piece's position inside its strip into a position on the
 * sheet.
 */
using System.Collections.Generic;
using OldModel;

/// <summary>
///     Раскрой длиной (Length2) с разметкой полос, деталей и кусков на листе
/// </summary>
public class Length_Alg : Length2
{
    public CSheet GetCSheet(List<CPart> parts, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, bool sable, int sable_U, LW16 PARAMS)
    {
        long PPSQ;
        CSheet sheet = GetCSheet_LENGTH_CUT(parts, ListLength, ListWidth, Blade, Padding, DoublePadding, sable, sable_U, PARAMS, 0, 0, out PPSQ);

        //полосы идут по Y через пропил (сабля - перед каждой полосой)
        int gap = Blade;
        // With the sable, the first strip starts after the sable's extra width, and each strip is
        // followed by the sable's width instead of the blade's; e.g. Padding 100, Blade 40 and
        // sable_U 60 put strip one at Y 120, and a 500-wide strip moves the next one to 680.
        int Y = Padding;
        if (sable)
        {
            gap = sable_U;
            Y = Y + sable_U - Blade;
        }
        for (int i = 0; i < sheet.Lines.Count; i++)
        {
            CLine line = sheet.Lines[i];
            line.Tcrd = new Crd(Padding, Y);
            // PT_Crds is rebuilt with one entry per Parts_Crds entry, in the same order, and
            // Width2 relies on that.
            line.PT_Crds = new List<Crd>();
            for (int j = 0; j < line.Parts_Crds.Count; j++)
            {
                Crd crd = new Crd(Padding + line.Parts_Crds[j].X, Y + line.Parts_Crds[j].Y);
                crd.id_in_order = line.Parts_Crds[j].id_in_order;
                line.PT_Crds.Add(crd);
            }
            for (int j = 0; j < line.Snips.Count; j++)
            {
                line.Snips[j].Tcrd = new Crd(Padding + line.Snips[j].CRD.X, Y + line.Snips[j].CRD.Y);
            }
            Y = Y + line.W + gap;
        }
        // The remainder starts after the last strip and its gap.
        sheet.Remain_Crd = new Crd(Padding, Y);
        return sheet;
    }
}
