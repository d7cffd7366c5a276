using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.CV.XImgproc;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Thresholds, histograms, sharpening, thinning, edge detection, shape filters and rotation used
/// by the preprocess steps.
/// </summary>
public static partial class GALMEZAImaging
{
    /// <summary>
    /// Binary image (0/255, one channel) of the pixels whose gray level lies between the lower and
    /// the upper threshold (both included); inverted when InvertValues is set.
    /// </summary>
    public static Mat GrayThreshold(Mat source, GrayThresholdParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(parameters);
        var gray = GetGrayscaleImage(source);
        var dest = new Mat(gray.Size, DepthType.Cv8U, 1);
        using var lower = new ScalarArray(new MCvScalar(parameters.LowerThreshold));
        using var upper = new ScalarArray(new MCvScalar(parameters.UpperThreshold));
        CvInvoke.InRange(gray, lower, upper, dest);
        return parameters.InvertValues ? BitwiseNOT(dest) : dest;
    }

    /// <summary>
    /// Applies the gray threshold of each colour band to its own plane (blue, green, red) and
    /// returns the three binary planes as a BGR image. A gray source is read as BGR.
    /// </summary>
    public static Mat ColorThreshold(Mat source, ColorThresholdParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(parameters);
        var bgr = source.NumberOfChannels == 1 ? source.ToBgrImage() : source;
        var planes = bgr.Split();
        using var thresholded = new VectorOfMat();
        for (var channel = 0; channel < 3; channel++)
        {
            thresholded.Push(GrayThreshold(planes[channel], parameters.GetChannelParameters(channel)));
        }
        var dest = new Mat();
        CvInvoke.Merge(thresholded, dest);
        return dest;
    }

    /// <summary>
    /// Histogram of the gray levels: element i is the number of pixels of level i (256 elements).
    /// </summary>
    public static double[] GetHistogramDoubleArray(Mat source)
    {
        ArgumentNullException.ThrowIfNull(source);
        var gray = GetGrayscaleImage(source);
        using var images = new VectorOfMat(gray);
        using var histogram = new Mat();
        CvInvoke.CalcHist(images, [0], null, histogram, [256], [0f, 256f], false);
        var counts = new float[256];
        Marshal.Copy(histogram.DataPointer, counts, 0, counts.Length);
        return counts.Select(c => (double)c).ToArray();
    }

    /// <summary>
    /// Histogram equalization; a colour image is equalized on its luminance (Y of YCrCb) so that
    /// its colours are kept.
    /// </summary>
    public static Mat GetHistogramEqualizedImage(Mat source)
    {
        ArgumentNullException.ThrowIfNull(source);
        return EqualizeLuminance(source, (src, dst) => CvInvoke.EqualizeHist(src, dst));
    }

    /// <summary>
    /// Contrast Limited Adaptive Histogram Equalization (CLAHE) with the parameters' clip limit and
    /// a grid of BlockSize × BlockSize tiles; a colour image is equalized on its luminance.
    /// </summary>
    public static Mat GetAdaptiveHistogramEqualizedImage(Mat source, AdaptiveHistogramEqualizationParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(parameters);
        var tiles = new Size(parameters.BlockSize, parameters.BlockSize);
        return EqualizeLuminance(source, (src, dst) => CvInvoke.CLAHE(src, parameters.ContrastLimit, tiles, dst));
    }

    private static Mat EqualizeLuminance(Mat source, Action<Mat, Mat> equalize)
    {
        var dest = new Mat();
        if (source.NumberOfChannels == 1)
        {
            equalize(source, dest);
            return dest;
        }
        using var yCrCb = new Mat();
        CvInvoke.CvtColor(source, yCrCb, ColorConversion.Bgr2YCrCb);
        var planes = yCrCb.Split();
        using var luminance = new Mat();
        equalize(planes[0], luminance);
        using var merged = new VectorOfMat(luminance, planes[1], planes[2]);
        CvInvoke.Merge(merged, yCrCb);
        CvInvoke.CvtColor(yCrCb, dest, ColorConversion.YCrCb2Bgr);
        return dest;
    }

    /// <summary>
    /// Laplacian sharpening: the image minus its Laplacian, with the 4-neighbour kernel
    /// (centre 5) or the 8-neighbour kernel (centre 9).
    /// </summary>
    public static Mat ImageSharpen(Mat source, PixelConnectivity connectivity)
    {
        ArgumentNullException.ThrowIfNull(source);
        float[] elements = connectivity == PixelConnectivity.Connectivity8
            ? [-1, -1, -1, -1, 9, -1, -1, -1, -1]
            : [0, -1, 0, -1, 5, -1, 0, -1, 0];
        using var kernel = Mat.Zeros(3, 3, DepthType.Cv32F, 1);
        Marshal.Copy(elements, 0, kernel.DataPointer, elements.Length);
        var dest = new Mat(source.Size, source.Depth, source.NumberOfChannels);
        CvInvoke.Filter2D(source, dest, kernel, new Point(-1, -1), 0, BorderType.Default);
        return dest;
    }

    /// <summary>
    /// Binarizes the image (Otsu) and thins its white objects to one-pixel-wide lines with the
    /// given algorithm.
    /// </summary>
    public static Mat ApplyLineThinning(Mat source, ThinningTypes thinningType)
    {
        ArgumentNullException.ThrowIfNull(source);
        using var binary = BinarizeOtsu(source, false, out _);
        var dest = new Mat();
        XImgprocInvoke.Thinning(binary, dest, thinningType);
        return dest;
    }

    /// <summary>
    /// Canny edges (one channel, 0/255) of the gray image, with the given Sobel aperture (3, 5 or
    /// 7) and hysteresis thresholds.
    /// </summary>
    public static Mat DetectEdgesCanny(Mat source, int kernelSize, int lowerThreshold, int upperThreshold, bool useL2Gradient)
    {
        ArgumentNullException.ThrowIfNull(source);
        ValidateEdgeDetectionKernelSize(kernelSize);
        var dest = new Mat();
        CvInvoke.Canny(GetGrayscaleImage(source), dest, lowerThreshold, upperThreshold, kernelSize, useL2Gradient);
        return dest;
    }

    /// <summary>
    /// Canny edges with thresholds taken from the image: after a Gaussian blur of BlurKernelSize,
    /// the thresholds are (1 − Sigma) and (1 + Sigma) times the median gray level, within 0..255.
    /// </summary>
    public static Mat DetectEdgesAutoCanny(Mat source, StatisticalCannyParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(parameters);
        using var blurred = new Mat();
        var kernel = new Size(parameters.BlurKernelSize, parameters.BlurKernelSize);
        CvInvoke.GaussianBlur(GetGrayscaleImage(source), blurred, kernel, 0);

        var histogram = GetHistogramDoubleArray(blurred);
        var half = histogram.Sum() / 2;
        var median = 0;
        var cumulated = histogram[0];
        while (cumulated < half) cumulated += histogram[++median];

        var lower = Math.Max(0, (1 - parameters.Sigma) * median);
        var upper = Math.Min(byte.MaxValue, (1 + parameters.Sigma) * median);
        var dest = new Mat();
        CvInvoke.Canny(blurred, dest, lower, upper, 3, parameters.UseL2Gradient);
        return dest;
    }

    /// <summary>
    /// Absolute Laplacian (second derivative) of the image, with the given aperture, as an 8-bit
    /// image with the source's channels.
    /// </summary>
    public static Mat DetectEdgesLaplacian(Mat source, int kernelSize)
    {
        ArgumentNullException.ThrowIfNull(source);
        ValidateEdgeDetectionKernelSize(kernelSize);
        using var laplacian = new Mat();
        CvInvoke.Laplacian(source, laplacian, DepthType.Cv16S, kernelSize);
        var dest = new Mat();
        CvInvoke.ConvertScaleAbs(laplacian, dest, 1, 0);
        return dest;
    }

    /// <summary>
    /// First derivatives along X (into xDerivative) and Y (into yDerivative), as signed 16-bit
    /// images so that negative slopes are kept: Sobel with the given aperture, or Scharr when
    /// sobel is false.
    /// </summary>
    public static void ApplyDerivativeOnXandYdimensions(Mat source, int kernelSize, Mat xDerivative, Mat yDerivative, bool sobel)
    {
        ArgumentNullException.ThrowIfNull(source);
        if (sobel)
        {
            CvInvoke.Sobel(source, xDerivative, DepthType.Cv16S, 1, 0, kernelSize);
            CvInvoke.Sobel(source, yDerivative, DepthType.Cv16S, 0, 1, kernelSize);
        }
        else
        {
            CvInvoke.Scharr(source, xDerivative, DepthType.Cv16S, 1, 0);
            CvInvoke.Scharr(source, yDerivative, DepthType.Cv16S, 0, 1);
        }
    }

    /// <summary>
    /// Throws <see cref="ArgumentOutOfRangeException"/> unless the kernel size is 3, 5 or 7.
    /// </summary>
    public static void ValidateEdgeDetectionKernelSize(int kernelSize)
    {
        if (kernelSize < 3 || kernelSize > 7 || kernelSize % 2 == 0)
            throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be 3, 5 or 7.");
    }

    /// <summary>
    /// Keeps only the object of the largest contour: the source inside that contour, black
    /// elsewhere. With no contours the result is black.
    /// </summary>
    public static Mat FilterBiggestObject(Mat source, VectorOfVectorOfPoint contours)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(contours);
        var mask = Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
        var biggest = -1;
        var biggestArea = -1.0;
        for (var i = 0; i < contours.Size; i++)
        {
            var area = CvInvoke.ContourArea(contours[i]);
            if (area > biggestArea)
            {
                biggestArea = area;
                biggest = i;
            }
        }
        if (biggest < 0) return mask;

        CvInvoke.DrawContours(mask, contours, biggest, new MCvScalar(255, 255, 255), -1);
        var dest = new Mat();
        CvInvoke.BitwiseAnd(source, mask, dest);
        mask.Dispose();
        return dest;
    }

    /// <summary>
    /// Binarizes the image (Otsu) and keeps the objects whose roundness ratio (area over the area
    /// of the minimum enclosing circle) lies between the parameters' limits. The result is a
    /// binary image with the kept objects filled white.
    /// </summary>
    public static Mat FilterByRoundness(Mat source, RoundnessFilterParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(parameters);
        return FilterObjects(source, contour =>
        {
            var circle = CvInvoke.MinEnclosingCircle(contour);
            var circleArea = Math.PI * circle.Radius * circle.Radius;
            var ratio = circleArea > 0 ? CvInvoke.ContourArea(contour) / circleArea : 0;
            return ratio >= parameters.MinRoundnessRatio && ratio <= parameters.MaxRoundnessRatio;
        });
    }

    /// <summary>
    /// Binarizes the image (Otsu) and keeps the objects whose minimum-area rectangle is at least as
    /// elongated as LengthRatio and whose long side points within AngleTolerance of
    /// MiddlePointAngle. The result is a binary image with the kept objects filled white.
    /// </summary>
    public static Mat ShapeDetectorFilter(Mat source, ShapeDetectorFilterParameters parameters)
    {
        ArgumentNullException.ThrowIfNull(parameters);
        return FilterObjects(source, contour =>
        {
            var vertices = CvInvoke.MinAreaRect(contour).GetVertices();
            var lengthA = Math.Sqrt(Math.Pow(vertices[1].X - vertices[0].X, 2) + Math.Pow(vertices[1].Y - vertices[0].Y, 2));
            var lengthB = Math.Sqrt(Math.Pow(vertices[2].X - vertices[1].X, 2) + Math.Pow(vertices[2].Y - vertices[1].Y, 2));
            var (start, end) = lengthA >= lengthB ? (vertices[0], vertices[1]) : (vertices[1], vertices[2]);
            var shortLength = Math.Min(lengthA, lengthB);
            var ratio = shortLength > 0 ? Math.Max(lengthA, lengthB) / shortLength : double.MaxValue;

            // The image Y axis points down, so it is negated to measure the angle as seen on screen.
            var angle = (Math.Atan2(start.Y - end.Y, end.X - start.X) * 180 / Math.PI + 180) % 180;
            var difference = Math.Abs(angle - parameters.MiddlePointAngle) % 180;
            difference = Math.Min(difference, 180 - difference);
            return ratio >= parameters.LengthRatio && difference <= parameters.AngleTolerance;
        });
    }

    private static Mat FilterObjects(Mat source, Func<VectorOfPoint, bool> keep)
    {
        ArgumentNullException.ThrowIfNull(source);
        using var binary = BinarizeOtsu(source, false, out _);
        using var contours = new VectorOfVectorOfPoint();
        using var hierarchy = new Mat();
        CvInvoke.FindContours(binary, contours, hierarchy, RetrType.External, ChainApproxMethod.ChainApproxSimple);
        var dest = Mat.Zeros(binary.Rows, binary.Cols, DepthType.Cv8U, 1);
        for (var i = 0; i < contours.Size; i++)
        {
            if (keep(contours[i]))
                CvInvoke.DrawContours(dest, contours, i, new MCvScalar(255), -1);
        }
        return dest;
    }

    /// <summary>
    /// Rotates the image about its centre by angle degrees (counter-clockwise for positive angles,
    /// as OpenCV does) and scales it, keeping its size; uncovered pixels get the outlier colour.
    /// </summary>
    public static Mat ImageRotation(Mat source, double angle, double scale, int outlierRedValue, int outlierGreenValue, int outlierBlueValue)
    {
        ArgumentNullException.ThrowIfNull(source);
        using var rotation = new Mat();
        var center = new PointF(source.Cols / 2f, source.Rows / 2f);
        CvInvoke.GetRotationMatrix2D(center, angle, scale, rotation);
        var dest = new Mat();
        CvInvoke.WarpAffine(source, dest, rotation, source.Size, Inter.Linear, Warp.Default, BorderType.Constant,
            new MCvScalar(outlierBlueValue, outlierGreenValue, outlierRedValue));
        return dest;
    }
}
