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

    /// <summary>Appends a Mat (sharing its data); lets a collection expression fill the vector.</summary>
    public void Add(Mat value) => Push(value);

    /// <inheritdoc/>
    public IEnumerator<Mat> GetEnumerator() => Enumerable.Range(0, CvMats.Count).Select(i => this[i]).GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Not available: OpenCvSharp 4.13 cannot pass a list of Mats as one InputArray (the native vector it builds is
    /// already freed). Functions taking this vector use <see cref="CvMats"/> with OpenCvSharp's list overloads.
    /// </summary>
    public OpenCvSharp.InputArray GetInputArray() => throw new NotSupportedException("OpenCvSharp cannot pass a vector of arrays as one InputArray.");

    /// <summary>
    /// Not available, as <see cref="GetInputArray"/>: functions writing this vector fill <see cref="CvMats"/>.
    /// </summary>
    public OpenCvSharp.OutputArray GetOutputArray() => throw new NotSupportedException("OpenCvSharp cannot pass a vector of arrays as one OutputArray.");

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMats.ForEach(m => m.Dispose());
}
