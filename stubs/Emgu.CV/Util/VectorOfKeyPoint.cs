// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of keypoints (OpenCV's std::vector&lt;cv::KeyPoint&gt;), held as OpenCvSharp keypoints.
/// </summary>
public class VectorOfKeyPoint : DisposableObject
{
    /// <summary>The keypoints, as a detector found them.</summary>
    internal OpenCvSharp.KeyPoint[] CvKeyPoints { get; set; } = [];

    /// <summary>Number of keypoints.</summary>
    public int Size => CvKeyPoints.Length;

    /// <inheritdoc/>
    protected override void DisposeObject()
    {
    }
}
