// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of point vectors, e.g. contours (OpenCV's std::vector&lt;std::vector&lt;cv::Point&gt;&gt;),
/// held as a list of N x 1 CV_32SC2 OpenCvSharp Mats.
/// </summary>
public class VectorOfVectorOfPoint : DisposableObject, IInputArrayOfArrays, IOutputArrayOfArrays
{
    /// <summary>The OpenCvSharp Mats, one per point vector.</summary>
    internal List<OpenCvSharp.Mat> CvMats { get; } = [];

    /// <summary>Creates a vector of <paramref name="size"/> empty point vectors.</summary>
    public VectorOfVectorOfPoint(int size)
    {
        for (int i = 0; i < size; i++)
            CvMats.Add(new OpenCvSharp.Mat());
    }

    /// <summary>Creates a vector holding copies of <paramref name="values"/>.</summary>
    public VectorOfVectorOfPoint(params VectorOfPoint[] values)
    {
        CvMats.AddRange(values.Select(v => v.CvMat.Clone()));
    }

    /// <summary>Number of point vectors.</summary>
    public int Size => CvMats.Count;

    /// <summary>Gets the point vector at <paramref name="index"/> (it shares this vector's data; OpenCV may write into it).</summary>
    public VectorOfPoint this[int index] => new(CvMats[index], false);

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMats.ForEach(m => m.Dispose());
}
