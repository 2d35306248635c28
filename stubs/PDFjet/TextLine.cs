// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
namespace PDFjet.NET
{
    public class TextLine : IDrawable
    {
        private Font _font;
        private string _text;
        private float _x, _y;
        private int _direction;
        private int _color;

        public TextLine(Font font, string text)
        {
            _font = font;
            _text = text;
        }

        // (x, y) - начало базовой линии
        public void SetLocation(float x, float y)
        {
            _x = x; _y = y;
        }

        public void SetTextDirection(int degrees)
        {
            _direction = degrees;
        }

        public void SetColor(int color)
        {
            _color = color;
        }

        public float[] DrawOn(Page page)
        {
            page.DrawString(_font, _text, _x, _y, _direction, Page.Rgb(_color));
            return new float[] { _x + _font.StringWidth(_text), _y };
        }
    }
}
