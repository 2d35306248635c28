// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
// Writes an uncompressed PDF 1.4 when closed: catalog, pages, the core fonts, one content stream a page.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PDFjet.NET
{
    public class PDF
    {
        internal List<Page> _pages = new List<Page>();
        internal List<Font> _fonts = new List<Font>();
        private Stream _stream;
        private List<long> _offsets = new List<long>();
        private long _position;

        public PDF(Stream stream)
        {
            _stream = stream;
        }

        public void Close()
        {
            Write("%PDF-1.4\n");
            int firstPage = 3 + _fonts.Count;
            StringBuilder kids = new StringBuilder();
            StringBuilder fonts = new StringBuilder();
            for (int i = 0; i < _pages.Count; i++) kids.Append(firstPage + i * 2).Append(" 0 R ");
            for (int i = 0; i < _fonts.Count; i++) fonts.Append(_fonts[i]._name).Append(' ').Append(3 + i).Append(" 0 R ");

            WriteObject("<< /Type /Catalog /Pages 2 0 R >>");
            WriteObject("<< /Type /Pages /Kids [" + kids + "] /Count " + _pages.Count + " >>");
            foreach (Font font in _fonts)
                WriteObject("<< /Type /Font /Subtype /Type1 /BaseFont /" + font._baseFont + font._encoding + " >>");
            for (int i = 0; i < _pages.Count; i++)
            {
                Page page = _pages[i];
                WriteObject("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Page.N(page._width) + " " + Page.N(page._height) +
                    "] /Resources << /Font << " + fonts + ">> >> /Contents " + (firstPage + i * 2 + 1) + " 0 R >>");
                string content = page._content.ToString();
                // Page content is written here without a filter, whereas PDFjet deflates it and
                // marks it /FlateDecode.
                WriteObject("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            long xref = _position;
            Write("xref\n0 " + (_offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in _offsets) Write(offset.ToString("D10") + " 00000 n \n");
            Write("trailer\n<< /Size " + (_offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            _stream.Flush();
            _stream.Close();
        }

        private void WriteObject(string body)
        {
            _offsets.Add(_position);
            Write(_offsets.Count + " 0 obj\n" + body + "\nendobj\n");
        }

        // Строки здесь уже в байтах WinAnsi (символы 0..255)
        private void Write(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++) bytes[i] = (byte)s[i];
            _stream.Write(bytes, 0, bytes.Length);
            _position += bytes.Length;
        }
    }
}
