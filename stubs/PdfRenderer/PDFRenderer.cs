// Stand-in for Paroxe PdfRenderer (not the real library), written from the callers.
// The page is rendered by Debian's pdftoppm (poppler-utils) into a PNG that the texture loads.
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFRenderer
    {
        public Texture2D RenderPageToTexture(PDFPage page, int width, int height)
        {
            string pngPrefix = Path.Combine(Path.GetTempPath(), "pdfpage_" + System.Guid.NewGuid().ToString("N"));
            int pageNumber = page._pageIndex + 1;
            ProcessStartInfo info = new ProcessStartInfo("pdftoppm", "-png -singlefile -f " + pageNumber + " -l " + pageNumber +
                " -scale-to-x " + width + " -scale-to-y " + height + " \"" + page._document._filePath + "\" \"" + pngPrefix + "\"");
            info.UseShellExecute = false;
            using (Process process = Process.Start(info))
                process.WaitForExit();

            byte[] bytes = File.ReadAllBytes(pngPrefix + ".png");
            File.Delete(pngPrefix + ".png");
            Texture2D texture = new Texture2D(width, height);
            ImageConversion.LoadImage(texture, bytes);
            return texture;
        }
    }
}
