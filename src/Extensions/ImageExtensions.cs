/*
 * Converts System.Drawing bitmaps and Emgu CV images of any colour and depth into byte-depth Bgr,
 * Gray or Hsv images. Every method rejects a null input with ArgumentNullException. The image
 * overloads hand back the very same instance when it already has the target type, so in that case
 * disposing the result also disposes the input.
 */
using System;
using Emgu.CV;
using Emgu.CV.Structure;

namespace GALMEZA.Vision.Core.Extensions;

public static class ImageExtensions
{
    public static Image<Bgr, byte> ToBgrImage(this System.Drawing.Bitmap bitmap)
    {
        if (bitmap is null)
        {
            throw new ArgumentNullException(nameof(bitmap));
        }

        // Each call builds a fresh Emgu CV image from the bitmap's pixels.
        return bitmap.ToImage<Bgr, byte>();
    }

    public static Image<Bgr, byte> ToBgrImage<TColor, TDepth>(this Image<TColor, TDepth> image)
        where TColor : struct, IColor
        where TDepth : new()
    {
        if (image is null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        // Input that already has the target type is returned as is, with no conversion or new
        // buffer, so the argument and the result are one object.
        if (image is Image<Bgr, byte> bgrImage)
        {
            return bgrImage;
        }

        // Convert creates a new image, changing both the colour space and the depth to byte.
        return image.Convert<Bgr, byte>();
    }

    public static Image<Gray, byte> ToGrayImage(this System.Drawing.Bitmap bitmap)
    {
        if (bitmap is null)
        {
            throw new ArgumentNullException(nameof(bitmap));
        }

        return bitmap.ToImage<Gray, byte>();
    }

    public static Image<Gray, byte> ToGrayImage<TColor, TDepth>(this Image<TColor, TDepth> image)
        where TColor : struct, IColor
        where TDepth : new()
    {
        if (image is null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        // The same-instance rule applies here, as it does for Bgr.
        if (image is Image<Gray, byte> grayImage)
        {
            return grayImage;
        }

        return image.Convert<Gray, byte>();
    }

    public static Image<Hsv, byte> ToHsvImage(this System.Drawing.Bitmap bitmap)
    {
        if (bitmap is null)
        {
            throw new ArgumentNullException(nameof(bitmap));
        }

        return bitmap.ToImage<Hsv, byte>();
    }

    public static Image<Hsv, byte> ToHsvImage<TColor, TDepth>(this Image<TColor, TDepth> image)
        where TColor : struct, IColor
        where TDepth : new()
    {
        if (image is null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        if (image is Image<Hsv, byte> hsvImage)
        {
            return hsvImage;
        }

        return image.Convert<Hsv, byte>();
    }
}
