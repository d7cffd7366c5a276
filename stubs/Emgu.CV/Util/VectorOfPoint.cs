// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of integer points (OpenCV's std::vector&lt;cv::Point&gt;), held as an N x 1 CV_32SC2 OpenCvSharp Mat.
/// </summary>
public class VectorOfPoint : DisposableObject, IInputOutputArray
{
    private readonly bool _ownsMat;

    /// <summary>The OpenCvSharp Mat that holds the points.</summary>
    internal OpenCvSharp.Mat CvMat { get; }

    /// <summary>Wraps an OpenCvSharp Mat; <paramref name="ownsMat"/> tells whether disposing this vector frees it.</summary>
    internal VectorOfPoint(OpenCvSharp.Mat cvMat, bool ownsMat)
    {
        CvMat = cvMat;
        _ownsMat = ownsMat;
    }

    /// <summary>Creates an empty vector.</summary>
    public VectorOfPoint() : this(new OpenCvSharp.Mat(), true)
    {
    }

    /// <summary>Creates a vector holding <paramref name="values"/>.</summary>
    public VectorOfPoint(Point[] values)
        : this(OpenCvSharp.Mat.FromArray(values.Select(p => new OpenCvSharp.Point(p.X, p.Y)).ToArray()), true)
    {
    }

    /// <summary>Number of points.</summary>
    public int Size => (int)CvMat.Total();

    /// <summary>Gets the point at <paramref name="index"/>.</summary>
    public Point this[int index]
    {
        get
        {
            var p = CvVector.At<OpenCvSharp.Point>(CvMat, OpenCvSharp.MatType.CV_32SC2, index);
            return new Point(p.X, p.Y);
        }
    }

    /// <summary>Copies the points into an array.</summary>
    public Point[] ToArray() => CvVector.ToArray<OpenCvSharp.Point>(CvMat, OpenCvSharp.MatType.CV_32SC2).Select(p => new Point(p.X, p.Y)).ToArray();

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.OutputArray GetOutputArray() => OpenCvSharp.OutputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputOutputArray GetInputOutputArray() => OpenCvSharp.InputOutputArray.Create(CvMat);

    /// <inheritdoc/>
    protected override void DisposeObject()
    {
        if (_ownsMat)
            CvMat.Dispose();
    }
}
