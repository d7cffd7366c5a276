// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV.XImgproc;

/// <summary>
/// The Fast Line Detector (Lee et al. 2014): finds straight segments along the Canny edges of a grayscale image
/// (OpenCvSharp.XImgProc.FastLineDetector).
/// </summary>
public class FastLineDetector : DisposableObject
{
    private readonly OpenCvSharp.XImgProc.FastLineDetector _detector;

    /// <summary>
    /// Creates the detector: segments shorter than <paramref name="lengthThreshold"/> are dropped, points farther than
    /// <paramref name="distanceThreshold"/> from a segment are outliers, the Canny step uses the two thresholds and the
    /// aperture size, and <paramref name="doMerge"/> joins segments that continue each other.
    /// </summary>
    public FastLineDetector(int lengthThreshold, float distanceThreshold, double cannyThreshold1, double cannyThreshold2, int cannyApertureSize, bool doMerge)
    {
        _detector = OpenCvSharp.XImgProc.FastLineDetector.Create(lengthThreshold, distanceThreshold, cannyThreshold1, cannyThreshold2, cannyApertureSize, doMerge);
    }

    /// <summary>
    /// Finds the segments in a grayscale 8-bit image; each runs with the brighter side on its left.
    /// </summary>
    public LineSegment2DF[] Detect(IInputArray image)
        => _detector.Detect(image.GetInputArray())
            .Select(v => new LineSegment2DF(new PointF(v.Item0, v.Item1), new PointF(v.Item2, v.Item3)))
            .ToArray();

    /// <inheritdoc/>
    protected override void DisposeObject() => _detector.Dispose();
}
