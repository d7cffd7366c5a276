// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of match vectors, e.g. the k nearest matches of each query descriptor
/// (OpenCV's std::vector&lt;std::vector&lt;cv::DMatch&gt;&gt;), held as a list; the matcher converts from OpenCvSharp's matches.
/// </summary>
public class VectorOfVectorOfDMatch : DisposableObject
{
    private readonly List<MDMatch[]> _matches = [];

    /// <summary>Number of match vectors.</summary>
    public int Size => _matches.Count;

    /// <summary>Removes all match vectors.</summary>
    public void Clear() => _matches.Clear();

    /// <summary>Appends <paramref name="values"/>, one match vector per element.</summary>
    public void Push(MDMatch[][] values) => _matches.AddRange(values);

    /// <summary>Copies the match vectors into an array of arrays.</summary>
    public MDMatch[][] ToArrayOfArray() => _matches.Select(row => row.ToArray()).ToArray();

    /// <inheritdoc/>
    protected override void DisposeObject() => _matches.Clear();
}
