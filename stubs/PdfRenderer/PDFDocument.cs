// Stand-in for Paroxe PdfRenderer (not the real library), written from the callers
// (Print_Script, PrintWindowScript, PDF_Preview).
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Paroxe.PdfRenderer
{
    public class PDFDocument
    {
        internal string _filePath;
        private int _pageCount;
        private PDFRenderer _renderer = new PDFRenderer();

        public PDFDocument(string filePath)
        {
            _filePath = filePath;
            // Страницы - объекты "/Type /Page" (не "/Pages")
            string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(filePath));
            _pageCount = Regex.Matches(text, @"/Type\s*/Page(?![A-Za-z])").Count;
        }

        public PDFRenderer Renderer
        {
            get { return _renderer; }
        }

        public int GetPageCount()
        {
            return _pageCount;
        }

        public PDFPage GetPage(int pageIndex)
        {
            return new PDFPage(this, pageIndex);
        }
    }
}
