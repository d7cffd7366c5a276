// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of keypoints (OpenCV's std::vector&lt;cv::KeyPoint&gt;), held as a list; the detectors convert to and from
/// OpenCvSharp's keypoints.
/// </summary>
public class VectorOfKeyPoint : DisposableObject
{
    private readonly List<MKeyPoint> _keyPoints = [];

    /// <summary>Number of keypoints.</summary>
    public int Size => _keyPoints.Count;

    /// <summary>Removes all keypoints.</summary>
    public void Clear() => _keyPoints.Clear();

    /// <summary>Appends <paramref name="values"/>.</summary>
    public void Push(MKeyPoint[] values) => _keyPoints.AddRange(values);

    /// <summary>Copies the keypoints into an array.</summary>
    public MKeyPoint[] ToArray() => [.. _keyPoints];

    /// <inheritdoc/>
    protected override void DisposeObject() => _keyPoints.Clear();
}
