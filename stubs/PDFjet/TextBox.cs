// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
// A framed box; the text is wrapped at spaces into its width and cut at its height.
using System.Collections.Generic;

namespace PDFjet.NET
{
    public class TextBox : IDrawable
    {
        private Font _font;
        private string _text = "";
        private float _x, _y;
        private float _width = 300f;
        private float _height = 100f;
        private float _spacing;
        private float _margin;

        public TextBox(Font font)
        {
            _font = font;
        }

        public void SetFont(Font font)
        {
            _font = font;
        }

        public void SetLocation(float x, float y)
        {
            _x = x; _y = y;
        }

        public void SetText(string text)
        {
            _text = text ?? "";
        }

        public void SetWidth(float width)
        {
            _width = width;
        }

        public void SetHeight(float height)
        {
            _height = height;
        }

        public void SetSpacing(float spacing)
        {
            _spacing = spacing;
        }

        public void SetMargin(float margin)
        {
            _margin = margin;
        }

        public float[] DrawOn(Page page)
        {
            page.Stroke(page.Rect(_x, _y, _width, _height), "0 0 0", 0.3f);
            List<string> lines = new List<string>();
            foreach (string paragraph in _text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string next = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && _font.StringWidth(next) > _width - 2 * _margin)
                    {
                        lines.Add(line);
                        next = word;
                    }
                    line = next;
                }
                lines.Add(line);
            }
            float y = _y + _margin + _font.size;
            foreach (string line in lines)
            {
                if (y > _y + _height - _margin) break;
                page.DrawString(_font, line, _x + _margin, y, 0, "0 0 0");
                y += _font.size + _spacing;
            }
            return new float[] { _x + _width, _y + _height };
        }
    }
}
