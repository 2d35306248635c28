/*
 * Runs the length cut and the width cut on separate copies of the parts and keeps the sheet with
 * more part area; the sable is off in both.
 */
using System.Collections.Generic;
using OldModel;

/// <summary>
///     Оптимальный раскрой: лучший по площади деталей лист из раскроя длиной и шириной
/// </summary>
public class Opt_Alg_Width_and_Length
{
    public CSheet GetCSheet(List<CPart> parts, int ListLength, int ListWidth, int Blade, int Padding, bool DoublePadding, LW16 PARAMS)
    {
        long PPSQ;
        List<CPart> parts_L = AlgUtils.Copy_CParts(parts);
        CSheet sheet_L = new Length_Alg().GetCSheet(parts_L, ListLength, ListWidth, Blade, Padding, DoublePadding, false, 0, PARAMS);
        List<CPart> parts_W = AlgUtils.Copy_CParts(parts);
        CSheet sheet_W = new Width2().GetCSheet_WIDTH_CUT(parts_W, ListLength, ListWidth, Blade, Padding, DoublePadding, false, 0, PARAMS, 0, 0, out PPSQ);

        CSheet sheet = sheet_L;
        List<CPart> best = parts_L;
        // A tie keeps the length cut.
        if (sheet_W.Parts_Sq > sheet_L.Parts_Sq)
        {
            sheet = sheet_W;
            best = parts_W;
        }
        // Copies the chosen run's Plased counts back by index, so the copies must keep the parts'
        // order.
        for (int i = 0; i < parts.Count; i++)
            parts[i].Plased = best[i].Plased;
        return sheet;
    }
}
