// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using System.Drawing.Imaging;
using Emgu.CV.Structure;

namespace Emgu.CV;

/// <summary>
/// Conversions between System.Drawing bitmaps and Mats or images (pixels copied with LockBits).
/// </summary>
public static class BitmapExtension
{
    /// <summary>Copies the bitmap into a new image, converting colour and depth.</summary>
    public static Image<TColor, TDepth> ToImage<TColor, TDepth>(this Bitmap bitmap)
        where TColor : struct, IColor
        where TDepth : new()
    {
        using var mat = ReadBitmap(bitmap, out string colorKind);
        return Image<TColor, TDepth>.FromCvMat(mat, colorKind);
    }

    /// <summary>Copies the bitmap into a new 8-bit Mat: one channel for a gray-palette bitmap, else three (BGR).</summary>
    public static Mat ToMat(this Bitmap bitmap)
    {
        var mat = ReadBitmap(bitmap, out string colorKind);
        if (colorKind == "Bgra")
            OpenCvSharp.Cv2.CvtColor(mat, mat, OpenCvSharp.ColorConversionCodes.BGRA2BGR);
        return new Mat(mat);
    }

    /// <summary>Copies an 8-bit Mat of 1, 3 or 4 channels into a new bitmap (8bpp gray palette, 24bpp or 32bpp ARGB).</summary>
    public static Bitmap ToBitmap(this Mat mat) => WriteBitmap(mat.CvMat);

    /// <summary>Copies an 8-bit image into a new bitmap.</summary>
    public static Bitmap ToBitmap<TColor, TDepth>(this Image<TColor, TDepth> image)
        where TColor : struct, IColor
        where TDepth : new()
        => WriteBitmap(image.CvMat);

    /// <summary>Copies an 8-bit image into a new bitmap (the bitmap does not share the image's memory).</summary>
    public static Bitmap AsBitmap<TColor, TDepth>(this Image<TColor, TDepth> image)
        where TColor : struct, IColor
        where TDepth : new()
        => WriteBitmap(image.CvMat);

    /// <summary>
    /// Copies the pixels into a new 8-bit Mat: 24bpp as BGR, 8bpp indexed through its palette (Gray when the palette is
    /// gray, else BGR), any other format as BGRA.
    /// </summary>
    private static OpenCvSharp.Mat ReadBitmap(Bitmap bitmap, out string colorKind)
    {
        var (format, type) = bitmap.PixelFormat switch
        {
            PixelFormat.Format24bppRgb => (PixelFormat.Format24bppRgb, OpenCvSharp.MatType.CV_8UC3),
            PixelFormat.Format8bppIndexed => (PixelFormat.Format8bppIndexed, OpenCvSharp.MatType.CV_8UC1),
            _ => (PixelFormat.Format32bppArgb, OpenCvSharp.MatType.CV_8UC4)
        };
        var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, format);
        OpenCvSharp.Mat mat;
        try
        {
            using var view = OpenCvSharp.Mat.FromPixelData(bitmap.Height, bitmap.Width, type, data.Scan0, data.Stride);
            mat = view.Clone();
        }
        finally
        {
            bitmap.UnlockBits(data);
        }
        colorKind = format == PixelFormat.Format24bppRgb ? nameof(Bgr) : "Bgra";
        if (format != PixelFormat.Format8bppIndexed)
            return mat;

        Color[] palette = bitmap.Palette.Entries;
        bool gray = palette.All(c => c.R == c.G && c.G == c.B);
        using var lut = new OpenCvSharp.Mat(1, 256, gray ? OpenCvSharp.MatType.CV_8UC1 : OpenCvSharp.MatType.CV_8UC3, OpenCvSharp.Scalar.All(0));
        for (int i = 0; i < palette.Length; i++)
        {
            if (gray)
                lut.Set(0, i, palette[i].R);
            else
                lut.Set(0, i, new OpenCvSharp.Vec3b(palette[i].B, palette[i].G, palette[i].R));
        }
        if (!gray)
            OpenCvSharp.Cv2.CvtColor(mat, mat, OpenCvSharp.ColorConversionCodes.GRAY2BGR);
        OpenCvSharp.Cv2.LUT(mat, lut, mat);
        colorKind = gray ? nameof(Gray) : nameof(Bgr);
        return mat;
    }

    /// <summary>Copies an 8-bit Mat of 1, 3 or 4 channels into a new bitmap.</summary>
    private static Bitmap WriteBitmap(OpenCvSharp.Mat mat)
    {
        var format = mat.Channels() switch
        {
            1 => PixelFormat.Format8bppIndexed,
            3 => PixelFormat.Format24bppRgb,
            _ => PixelFormat.Format32bppArgb
        };
        var bitmap = new Bitmap(mat.Cols, mat.Rows, format);
        if (format == PixelFormat.Format8bppIndexed)
        {
            var palette = bitmap.Palette;
            for (int i = 0; i < 256; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            bitmap.Palette = palette;
        }
        var data = bitmap.LockBits(new Rectangle(0, 0, mat.Cols, mat.Rows), ImageLockMode.WriteOnly, format);
        try
        {
            using var view = OpenCvSharp.Mat.FromPixelData(mat.Rows, mat.Cols, mat.Type(), data.Scan0, data.Stride);
            mat.CopyTo(view);
        }
        finally
        {
            bitmap.UnlockBits(data);
        }
        return bitmap;
    }
}
