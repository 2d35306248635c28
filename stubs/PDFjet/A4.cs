// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
namespace PDFjet.NET
{
    public static class A4
    {
        // Ширина и высота в пунктах
        public static readonly float[] PORTRAIT = { 595f, 842f };
    }
}
