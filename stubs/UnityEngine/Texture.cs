// Stand-in for the Unity engine (not Unity itself): Texture2D with real pixels, Sprite, ImageConversion through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// Holds a texture's pixels in a Color32 array with row 0 at the bottom, and converts to and
    /// from PNG through System.Drawing.
    /// </summary>
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture2D : Object
    {
        Color32[] _pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }
        void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color32[w * h];
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = new Color32(205, 205, 205, 255);
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, whatever wrapMode says; Unity clamps or
        /// repeats them according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return _pixels[Math.Max(0, Math.Min(y, height - 1)) * width + Math.Max(0, Math.Min(x, width - 1))]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        /// <summary>
        /// Does nothing, since pixels are read straight from the array; Unity uploads the changes
        /// to the GPU here.
        /// </summary>
        public void Apply() { }

        // Rows go bottom to top, as in Unity.
        internal byte[] Encode()
        {
            using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                byte[] row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = _pixels[(height - 1 - y) * width + x];
                        row[x * 4] = c.b; row[x * 4 + 1] = c.g; row[x * 4 + 2] = c.r; row[x * 4 + 3] = format == TextureFormat.RGB24 ? (byte)255 : c.a;
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                bmp.UnlockBits(data);
                using (MemoryStream ms = new MemoryStream()) { bmp.Save(ms, ImageFormat.Png); return ms.ToArray(); }
            }
        }

        internal bool Load(byte[] bytes)
        {
            try
            {
                using (Bitmap src = new Bitmap(new MemoryStream(bytes)))
                using (Bitmap bmp = src.Clone(new System.Drawing.Rectangle(0, 0, src.Width, src.Height), PixelFormat.Format32bppArgb))
                {
                    Resize(bmp.Width, bmp.Height);
                    BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        for (int x = 0; x < width; x++) _pixels[(height - 1 - y) * width + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                    }
                    bmp.UnlockBits(data);
                    return true;
                }
            }
            catch (ArgumentException) { return false; }
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.Encode(); }
        public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.Load(data); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
        }
    }
}
