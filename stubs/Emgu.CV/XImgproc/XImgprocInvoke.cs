// A replacement for Emgu.CV built on OpenCvSharp.
using OpenCvSharp.XImgProc;

namespace Emgu.CV.XImgproc;

/// <summary>
/// Functions of OpenCV's extended image processing module (OpenCvSharp.XImgProc.CvXImgProc).
/// </summary>
public static class XImgprocInvoke
{
    /// <summary>
    /// Binarises a grayscale image against a threshold computed for each pixel from the mean and standard
    /// deviation of its <paramref name="blockSize"/> neighbourhood, by the formula <paramref name="type"/>, with
    /// <paramref name="delta"/> weighting the deviation: pixels above it become <paramref name="maxValue"/>, the others 0.
    /// The source and destination must differ.
    /// </summary>
    public static void NiBlackThreshold(IInputArray src, IOutputArray dst, double maxValue, LocalBinarizationMethods type, int blockSize, double delta)
        => CvXImgProc.NiblackThreshold(src.GetInputArray(), dst.GetOutputArray(), maxValue, OpenCvSharp.ThresholdTypes.Binary,
            blockSize, delta, (OpenCvSharp.XImgProc.LocalBinarizationMethods)type);

    /// <summary>
    /// Thins the white shapes of a binary 8-bit image to one-pixel-wide skeletons.
    /// </summary>
    public static void Thinning(IInputArray src, IOutputArray dst, ThinningTypes thinningType)
        => CvXImgProc.Thinning(src.GetInputArray(), dst.GetOutputArray(), (OpenCvSharp.XImgProc.ThinningTypes)thinningType);
}
