// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
namespace PDFjet.NET
{
    public class Line : IDrawable
    {
        private float _x1, _y1, _x2, _y2;
        private float _width = 0.3f;
        private int _color;

        public Line(float x1, float y1, float x2, float y2)
        {
            _x1 = x1; _y1 = y1; _x2 = x2; _y2 = y2;
        }

        public void SetWidth(float width)
        {
            _width = width;
        }

        public void SetColor(int color)
        {
            _color = color;
        }

        public float[] DrawOn(Page page)
        {
            page.Stroke(page.P(_x1, _y1) + " m " + page.P(_x2, _y2) + " l", Page.Rgb(_color), _width);
            return new float[] { _x2, _y2 };
        }
    }
}
