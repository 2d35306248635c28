// Stand-in for Paroxe PdfRenderer (not the real library): only named by IPDFColoredRectListProvider.
namespace Paroxe.PdfRenderer
{
    public struct PDFColoredRect
    {
    }
}
