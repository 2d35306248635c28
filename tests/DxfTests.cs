/*
 * Exports a cut order to DXF through the results window, once for each starting corner. It then
 * parses the sheet-1 file to check every part's rectangle there and that cuts are drawn. Polylines
 * is a minimal reader of the code/value line pairs of an ASCII DXF and keeps only POLYLINE
 * entities.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class DxfTests
{
    // The polylines of an ASCII DXF: layer and vertices.
    static List<(string layer, List<(double x, double y)> points)> Polylines(string file)
    {
        string[] lines = File.ReadAllLines(file);
        var result = new List<(string, List<(double, double)>)>();
        bool vertex = false;
        // Lines are read in code/value pairs. The VERTEX flag, set by each 0 code, keeps the
        // POLYLINE header's own 10/20 point out of the vertex list.
        for (int i = 0; i + 1 < lines.Length; i += 2)
        {
            string code = lines[i].Trim(), value = lines[i + 1].Trim();
            if (code == "0") vertex = value == "VERTEX";
            if (code == "0" && value == "POLYLINE") result.Add(("", new List<(double, double)>()));
            else if (code == "8" && result.Count > 0 && result[result.Count - 1].Item1 == "")
                result[result.Count - 1] = (value, result[result.Count - 1].Item2);
            else if (code == "10" && vertex && lines[i + 2].Trim() == "20")
                result[result.Count - 1].Item2.Add((double.Parse(value, System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(lines[i + 3].Trim(), System.Globalization.CultureInfo.InvariantCulture)));
        }
        return result;
    }

    [Theory]
    [InlineData(StartingPoint.Left_Bottom)]
    [InlineData(StartingPoint.Right_Top)]
    public void Dxf_OfEachPattern_HasThePartsAtTheirPlaces_AndTheCuts(StartingPoint corner)
    {
        Order o = CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("1200", "700", 3, true), ("600", "400", 5, true)));
        string dir = Play.NewDir();
        // The results window's DXF button, the corner's toggle, Save.
        UnityEngine.GameObject gi = Play.Start();
        gi.GetComponent<GlobalParameters>().Set_Order(o, dir, "dxf.sct");
        gi.GetComponent<WindowsManager>().ChangeWindow(Constants.RESULT_WINDOW);
        Play.Steps(2);
        UnityEngine.Object.FindObjectOfType<ResultWindowScript>().Results_to_DXF();
        Play.Steps(1);
        DXF_Script window = UnityEngine.Object.FindObjectOfType<DXF_Script>();
        (corner == StartingPoint.Left_Bottom ? window.Left_Bottom_T : window.Right_Top_T).isOn = true;
        window.SaveDXF();
        Play.Quit();
        string[] files = Directory.GetFiles(dir, "*.dxf");
        // One file is written per distinct sheet number that holds a placed copy.
        Assert.Equal(o.Parts.SelectMany(p => p.Coords).Where(c => c.onList).Select(c => c.list).Distinct().Count(), files.Length);

        var dxf = Polylines(files.Single(f => Path.GetFileName(f).StartsWith("1_2800_X_2070_")));
        var parts = dxf.Where(p => p.layer == "Parts").Select(p => (p.points.Min(v => v.x), p.points.Min(v => v.y), p.points.Max(v => v.x), p.points.Max(v => v.y))).ToList();
        Assert.Contains(dxf, p => p.layer == "Cuts");
        foreach (Part p in o.Parts)
            foreach (Coord c in p.Coords.Where(c => c.onList && c.list == o.Parts[0].Coords[0].list))
            {
                // U / 10 gives mm, and a turned copy swaps its length and width.
                double l = (c.isTurn ? p.Width_U : p.Length_U) / 10.0, w = (c.isTurn ? p.Length_U : p.Width_U) / 10.0;
                double x = c.X / 10.0, y = c.Y / 10.0;
                // Starting from the right top mirrors both axes on the 2800x2070 sheet. A part at
                // x 100 mm that is 1200 long goes to 2800 - 100 - 1200 = 1500.
                if (corner == StartingPoint.Right_Top) { x = 2800 - x - l; y = 2070 - y - w; }
                Assert.True(parts.Contains((x, y, x + l, y + w)), (x, y, x + l, y + w) + " not in " + string.Join(" ", parts));
            }
    }
}
