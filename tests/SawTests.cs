/*
 * Checks the saw programs written from a cut order. KDT_PostProcessor writes an XML file and, when
 * asked, a folder of label images; KS828_OPT writes a second XML file that is read the same way.
 * Panel takes the root's panel1 element and PartCuts lists its part cuts. Attributes and cut lists
 * can then be compared between runs and between both writers.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class SawTests
{
    static XElement Panel(string file) => XDocument.Load(file).Root.Element("panel1");

    // The parts' cuts of a saw program: the cut of each part of type 1, sorted.
    static string[] PartCuts(XElement panel) =>
        panel.Descendants("part").Where(p => (string)p.Attribute("type") == "1").Select(p => (string)p.Attribute("cut")).OrderBy(c => c).ToArray();

    [Fact]
    public void KdtXml_HasThePatternWithItsParts_BladeAndTrim_AndLabelsOnlyWhenAsked()
    {
        Order o = CuttingTests.Cut(Orders.Make("2800", "2070", "4", "10", ("720", "560", 4, true), ("564", "500", 3, true)));
        string dir = Play.NewDir(), name, error;
        new KDT_PostProcessor().OPT_XML(o, dir, "", new KDT_Export_Parameters(false, true, false, false, 100, 100), out name, out error);
        Assert.True(string.IsNullOrEmpty(error));
        XElement panel = Panel(Path.Combine(dir, name + ".xml"));
        // Sheet length and width, num, and the saw value, which equals the order's blade of 4.
        Assert.Equal(new[] { "2800", "2070", "1", "4" }, new[] { "l", "w", "num", "saw" }.Select(a => (string)panel.Attribute(a)));
        // The first pattern's trim equals the order's padding of 10.
        Assert.Equal("10", (string)panel.Element("no.1").Attribute("trim"));
        // One cut per piece: 3 pieces of 564×500 give 500 and 4 pieces of 720×560 give 720, sorted
        // as text.
        Assert.Equal(new[] { "500", "500", "500", "720", "720", "720", "720" }, PartCuts(panel));
        // With the third flag false, no labels folder is written.
        Assert.False(Directory.Exists(Path.Combine(dir, name + "_Labels")));

        new KDT_PostProcessor().OPT_XML(o, dir, "", new KDT_Export_Parameters(false, true, true, false, 100, 100), out name, out error);
        string[] labels = Directory.GetFiles(Path.Combine(dir, name + "_Labels"));
        // With that flag true, the folder holds two images, each more than 100 pixels wide.
        Assert.Equal(2, labels.Length);
        foreach (string label in labels)
            using (Image image = Image.FromFile(label)) Assert.True(image.Width > 100);

        string ks;
        new KS828_OPT().OPT_XML(o, dir, "ks", out ks);
        XElement ksPanel = Panel(Path.Combine(dir, ks));
        Assert.Equal("4", (string)ksPanel.Attribute("saw"));
        // The second writer keeps the blade and gives the same part cuts.
        Assert.Equal(PartCuts(panel), PartCuts(ksPanel));
    }

    [Fact]
    public void KdtXml_HasEveryPart_WhenABlankTakesAPartAndTheGapBesideIt()
    {
        // Width algorithm: the row of 400x300 under the 2000x600 strips is cut in blanks of a part and the gap beside it.
        Order o = Orders.Make("2800", "2070", "4", "10", ("2000", "600", 2, false), ("600", "500", 6, false), ("400", "300", 12, false));
        o.parameters.Algoritm = Constants.ALGORITM_WIDTH;
        CuttingTests.Cut(o);
        string dir = Play.NewDir(), name, error;
        new KDT_PostProcessor().OPT_XML(o, dir, "", new KDT_Export_Parameters(false, true, false, false, 100, 100), out name, out error);
        // 2 + 6 + 12 = 20 pieces; summing over every panel under the root checks that none is lost
        // from any pattern.
        Assert.Equal(20, Panel(Path.Combine(dir, name + ".xml")).Parent.Elements().Sum(panel => PartCuts(panel).Length));
    }
}
