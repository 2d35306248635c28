// Stand-in for PDFjet.NET (not the real library), written from the callers in Ch_PDF_Writer.cs.
// The callers give an empty label: only the square (side 0.6 of the font size) and its mark are drawn.
namespace PDFjet.NET
{
    public class CheckBox : IDrawable
    {
        private Font _font;
        private float _x, _y;
        private int _checkmark;
        private int _mark;

        /// <summary>
        /// The text is ignored here; PDFjet draws it beside the box.
        /// </summary>
        public CheckBox(Font font, string text)
        {
            _font = font;
        }

        // (x, y) - левый нижний угол квадрата, как базовая линия текста
        public void SetLocation(float x, float y)
        {
            _x = x; _y = y;
        }

        public void SetCheckmark(int color)
        {
            _checkmark = color;
        }

        // 0 - пустой квадрат, иначе с галочкой
        public void Check(int mark)
        {
            _mark = mark;
        }

        public float[] DrawOn(Page page)
        {
            float side = _font.size * 0.6f;
            page.Stroke(page.Rect(_x, _y - side, side, side), "0 0 0", 0.5f);
            if (_mark != 0)
                page.Stroke(page.P(_x + side * 0.2f, _y - side * 0.5f) + " m " + page.P(_x + side * 0.4f, _y - side * 0.2f) + " l " +
                    page.P(_x + side * 0.8f, _y - side * 0.85f) + " l", Page.Rgb(_checkmark), side * 0.15f);
            return new float[] { _x + side, _y };
        }
    }
}
