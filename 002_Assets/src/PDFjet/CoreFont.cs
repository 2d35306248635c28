/*
 * Names the fourteen standard PDF core fonts with codes 0 to 13: Courier, Helvetica and Times in
 * four styles each, then Symbol and ZapfDingbats.
 */
namespace PDFjet.NET
{
    public enum CoreFont
    {
        COURIER = 0,
        COURIER_BOLD = 1,
        COURIER_OBLIQUE = 2,
        COURIER_BOLD_OBLIQUE = 3,
        HELVETICA = 4,
        HELVETICA_BOLD = 5,
        HELVETICA_OBLIQUE = 6,
        HELVETICA_BOLD_OBLIQUE = 7,
        TIMES_ROMAN = 8,
        TIMES_BOLD = 9,
        TIMES_ITALIC = 10,
        TIMES_BOLD_ITALIC = 11,
        SYMBOL = 12,
        ZAPF_DINGBATS = 13
    }
}
