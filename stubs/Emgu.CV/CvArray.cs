// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV;

/// <summary>
/// Base of the typed arrays (Image, Matrix): an OpenCvSharp Mat whose elements have the depth <typeparamref name="TDepth"/>.
/// </summary>
public abstract class CvArray<TDepth> : DisposableObject, IInputOutputArray
    where TDepth : new()
{
    /// <summary>The OpenCvSharp Mat that OpenCV functions read and write (for an image with a ROI, the ROI view).</summary>
    internal abstract OpenCvSharp.Mat CvMat { get; }

    /// <summary>A Mat that shares this array's data.</summary>
    public Mat Mat => new(new OpenCvSharp.Mat(CvMat, new OpenCvSharp.Rect(0, 0, CvMat.Cols, CvMat.Rows)));

    /// <summary>Width (columns).</summary>
    public int Width => CvMat.Cols;

    /// <summary>Height (rows).</summary>
    public int Height => CvMat.Rows;

    /// <summary>Number of rows.</summary>
    public int Rows => CvMat.Rows;

    /// <summary>Number of columns.</summary>
    public int Cols => CvMat.Cols;

    /// <summary>Copies the elements into <paramref name="destination"/>.</summary>
    public void CopyTo(CvArray<TDepth> destination) => CvMat.CopyTo(destination.CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.OutputArray GetOutputArray() => OpenCvSharp.OutputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputOutputArray GetInputOutputArray() => OpenCvSharp.InputOutputArray.Create(CvMat);

    /// <summary>The OpenCV depth of <typeparamref name="TDepth"/> (byte: 8U, float: 32F, double: 64F, ...).</summary>
    internal static int CvDepth => default(TDepth) switch
    {
        byte => OpenCvSharp.MatType.CV_8U,
        sbyte => OpenCvSharp.MatType.CV_8S,
        ushort => OpenCvSharp.MatType.CV_16U,
        short => OpenCvSharp.MatType.CV_16S,
        int => OpenCvSharp.MatType.CV_32S,
        float => OpenCvSharp.MatType.CV_32F,
        _ => OpenCvSharp.MatType.CV_64F
    };
}
