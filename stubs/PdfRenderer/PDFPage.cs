// Stand-in for Paroxe PdfRenderer (not the real library), written from the callers.
namespace Paroxe.PdfRenderer
{
    public class PDFPage
    {
        internal PDFDocument _document;
        internal int _pageIndex;

        public PDFPage(PDFDocument document, int pageIndex)
        {
            _document = document;
            _pageIndex = pageIndex;
        }
    }
}
