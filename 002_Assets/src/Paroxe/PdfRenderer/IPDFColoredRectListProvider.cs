/*
 * Declares a provider that returns, for a given PDF page, the colored rectangles for its
 * background.
 */
using System.Collections.Generic;

namespace Paroxe.PdfRenderer
{
    public interface IPDFColoredRectListProvider
    {
        IList<PDFColoredRect> GetBackgroundColoredRectList(PDFPage page);
    }
}
