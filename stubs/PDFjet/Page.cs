// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
// Coordinates as the callers give them: points, origin at the top left corner, y down.
using System;
using System.Globalization;
using System.Text;

namespace PDFjet.NET
{
    public class Page
    {
        // Символы 0x80..0x9F кодировки WinAnsi (\uFFFF - нет символа)
        private const string _winAnsi80 = "\u20AC\uFFFF\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\uFFFF\u017D\uFFFF\uFFFF\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\uFFFF\u017E\u0178";

        internal float _width;
        internal float _height;
        internal StringBuilder _content = new StringBuilder();
        private string _penColor = "0 0 0";
        private string _brushColor = "0 0 0";
        private float _penWidth = 0.3f;

        public Page(PDF pdf, float[] pageSize)
        {
            _width = pageSize[0];
            _height = pageSize[1];
            pdf._pages.Add(this);
        }

        public void SetPenColor(int color)
        {
            _penColor = Rgb(color);
        }

        public void SetBrushColor(int color)
        {
            _brushColor = Rgb(color);
        }

        public void SetBrushColor(float r, float g, float b)
        {
            _brushColor = N(r) + " " + N(g) + " " + N(b);
        }

        public void SetPenWidth(float width)
        {
            _penWidth = width;
        }

        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            Stroke(P(x1, y1) + " m " + P(x2, y2) + " l", _penColor, _penWidth);
        }

        public void DrawRect(double x, double y, double w, double h)
        {
            Stroke(Rect(x, y, w, h), _penColor, _penWidth);
        }

        public void FillRect(double x, double y, double w, double h)
        {
            Fill(Rect(x, y, w, h), _brushColor);
        }

        internal void Stroke(string path, string color, float width)
        {
            _content.Append("q ").Append(color).Append(" RG ").Append(N(width)).Append(" w ").Append(path).Append(" S Q\n");
        }

        internal void Fill(string path, string color)
        {
            _content.Append("q ").Append(color).Append(" rg ").Append(path).Append(" f Q\n");
        }

        // Базовая линия в (x, y), поворот на direction градусов против часовой стрелки
        internal void DrawString(Font font, string text, double x, double y, int direction, string color)
        {
            double a = direction * Math.PI / 180;
            double cos = Math.Cos(a), sin = Math.Sin(a);
            _content.Append("q BT ").Append(font._name).Append(' ').Append(N(font.size)).Append(" Tf ").Append(color).Append(" rg ")
                .Append(N(cos)).Append(' ').Append(N(sin)).Append(' ').Append(N(-sin)).Append(' ').Append(N(cos)).Append(' ')
                .Append(P(x, y)).Append(" Tm (");
            foreach (char c in text)
            {
                char b = c;
                int i = _winAnsi80.IndexOf(c);
                if (i >= 0) b = (char)(0x80 + i);
                else if (c > 0xFF || (c >= 0x80 && c < 0xA0)) b = '?';
                if (b == '(' || b == ')' || b == '\\') _content.Append('\\');
                _content.Append(b);
            }
            _content.Append(") Tj ET Q\n");
        }

        internal string Rect(double x, double y, double w, double h)
        {
            return P(x, y + h) + " " + N(w) + " " + N(h) + " re";
        }

        internal string P(double x, double y)
        {
            return N(x) + " " + N(_height - y);
        }

        internal static string Rgb(int color)
        {
            return N(((color >> 16) & 0xFF) / 255.0) + " " + N(((color >> 8) & 0xFF) / 255.0) + " " + N((color & 0xFF) / 255.0);
        }

        internal static string N(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
