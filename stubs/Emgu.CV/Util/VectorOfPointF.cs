// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of float points (OpenCV's std::vector&lt;cv::Point2f&gt;), held as an N x 1 CV_32FC2 OpenCvSharp Mat.
/// </summary>
public class VectorOfPointF : DisposableObject, IInputOutputArray
{
    /// <summary>The OpenCvSharp Mat that holds the points.</summary>
    internal OpenCvSharp.Mat CvMat { get; }

    /// <summary>Creates an empty vector.</summary>
    public VectorOfPointF()
    {
        CvMat = new OpenCvSharp.Mat();
    }

    /// <summary>Creates a vector holding <paramref name="values"/>.</summary>
    public VectorOfPointF(PointF[] values)
    {
        CvMat = OpenCvSharp.Mat.FromArray(values.Select(p => new OpenCvSharp.Point2f(p.X, p.Y)).ToArray());
    }

    /// <summary>Number of points.</summary>
    public int Size => (int)CvMat.Total();

    /// <summary>Gets the point at <paramref name="index"/>.</summary>
    public PointF this[int index]
    {
        get
        {
            var p = CvVector.At<OpenCvSharp.Point2f>(CvMat, OpenCvSharp.MatType.CV_32FC2, index);
            return new PointF(p.X, p.Y);
        }
    }

    /// <summary>Copies the points into an array.</summary>
    public PointF[] ToArray() => CvVector.ToArray<OpenCvSharp.Point2f>(CvMat, OpenCvSharp.MatType.CV_32FC2).Select(p => new PointF(p.X, p.Y)).ToArray();

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.OutputArray GetOutputArray() => OpenCvSharp.OutputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputOutputArray GetInputOutputArray() => OpenCvSharp.InputOutputArray.Create(CvMat);

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMat.Dispose();
}
