// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
// Only the 14 core fonts; string widths from one average glyph width per family (Courier is exact).
using System;
using System.IO;

namespace PDFjet.NET
{
    public class Font
    {
        private static readonly string[] _baseFonts = {
            "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique",
            "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique",
            "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic",
            "Symbol", "ZapfDingbats" };
        // Courier, Helvetica, Times, Symbol/ZapfDingbats - на 1000 единиц кегля
        private static readonly float[] _averageWidths = { 600f, 556f, 500f, 600f };

        public float size = 12f;
        internal string _name;
        internal string _baseFont;
        internal string _encoding = " /Encoding /WinAnsiEncoding";
        private float _averageWidth;

        public Font(PDF pdf, CoreFont coreFont)
        {
            pdf._fonts.Add(this);
            _name = "/F" + pdf._fonts.Count;
            _baseFont = _baseFonts[(int)coreFont];
            _averageWidth = _averageWidths[(int)coreFont / 4];
            if (coreFont >= CoreFont.SYMBOL) _encoding = "";
        }

        public Font(PDF pdf, Stream inputStream, bool embed)
        {
            throw new NotSupportedException("The PDFjet stand-in reads no font files, only the core fonts");
        }

        public void SetSize(float fontSize)
        {
            size = fontSize;
        }

        public float StringWidth(string str)
        {
            return str.Length * _averageWidth * size / 1000f;
        }
    }
}
