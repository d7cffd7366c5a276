// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of match vectors, e.g. the k nearest matches of each query descriptor
/// (OpenCV's std::vector&lt;std::vector&lt;cv::DMatch&gt;&gt;), held as OpenCvSharp matches.
/// </summary>
public class VectorOfVectorOfDMatch : DisposableObject
{
    /// <summary>The match vectors, as a matcher found them.</summary>
    internal OpenCvSharp.DMatch[][] CvMatches { get; set; } = [];

    /// <summary>Number of match vectors.</summary>
    public int Size => CvMatches.Length;

    /// <inheritdoc/>
    protected override void DisposeObject()
    {
    }
}
