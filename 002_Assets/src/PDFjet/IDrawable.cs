/*
 * Declares one method by which an object draws itself on a Page and returns a float array.
 */
namespace PDFjet.NET
{
    public interface IDrawable
    {
        float[] DrawOn(Page page);
    }
}
