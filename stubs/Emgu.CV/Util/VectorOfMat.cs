// A replacement for Emgu.CV built on OpenCvSharp.
using System.Collections;
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of Mats (OpenCV's std::vector&lt;cv::Mat&gt;), held as a list of OpenCvSharp Mats.
/// </summary>
public class VectorOfMat : DisposableObject, IInputArrayOfArrays, IOutputArrayOfArrays, IEnumerable<Mat>
{
    /// <summary>The OpenCvSharp Mats; the elements share their data with the Mats pushed.</summary>
    internal List<OpenCvSharp.Mat> CvMats { get; } = [];

    /// <summary>Creates a vector holding <paramref name="values"/> (sharing their data).</summary>
    public VectorOfMat(params Mat[] values)
    {
        foreach (var value in values)
            Push(value);
    }

    /// <summary>Gets a Mat sharing the data of element <paramref name="index"/>.</summary>
    public Mat this[int index] => new(new OpenCvSharp.Mat(CvMats[index], new OpenCvSharp.Rect(0, 0, CvMats[index].Cols, CvMats[index].Rows)));

    /// <summary>Appends a Mat (sharing its data).</summary>
    public void Push(Mat value) => CvMats.Add(new OpenCvSharp.Mat(value.CvMat, new OpenCvSharp.Rect(0, 0, value.Cols, value.Rows)));

    /// <summary>Enumerates Mats sharing the data of the elements (lets <c>[]</c> create an empty vector).</summary>
    public IEnumerator<Mat> GetEnumerator() => Enumerable.Range(0, CvMats.Count).Select(i => this[i]).GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMats.ForEach(m => m.Dispose());
}
