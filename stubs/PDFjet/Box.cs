// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
namespace PDFjet.NET
{
    public class Box : IDrawable
    {
        private float _x, _y, _w, _h;
        private float _lineWidth = 0.3f;
        private int _color;
        private bool _fillShape;

        public Box(float x, float y, float w, float h)
        {
            _x = x; _y = y; _w = w; _h = h;
        }

        public void SetLineWidth(float width)
        {
            _lineWidth = width;
        }

        public void SetColor(int color)
        {
            _color = color;
        }

        public void SetFillShape(bool fillShape)
        {
            _fillShape = fillShape;
        }

        public float[] DrawOn(Page page)
        {
            if (_fillShape) page.Fill(page.Rect(_x, _y, _w, _h), Page.Rgb(_color));
            else page.Stroke(page.Rect(_x, _y, _w, _h), Page.Rgb(_color), _lineWidth);
            return new float[] { _x + _w, _y + _h };
        }
    }
}
