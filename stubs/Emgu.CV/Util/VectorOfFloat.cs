// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Util;

/// <summary>
/// A vector of floats (OpenCV's std::vector&lt;float&gt;), held as an OpenCvSharp Mat of one channel.
/// </summary>
public class VectorOfFloat : DisposableObject, IInputOutputArray
{
    /// <summary>The OpenCvSharp Mat that holds the values.</summary>
    internal OpenCvSharp.Mat CvMat { get; }

    /// <summary>Creates an empty vector.</summary>
    public VectorOfFloat()
    {
        CvMat = new OpenCvSharp.Mat();
    }

    /// <summary>Creates a vector holding <paramref name="values"/>.</summary>
    public VectorOfFloat(float[] values)
    {
        CvMat = OpenCvSharp.Mat.FromArray(values);
    }

    /// <summary>Number of values.</summary>
    public long Length => CvMat.Total();

    /// <summary>Copies the values into an array (converted to float when OpenCV wrote another depth).</summary>
    public float[] ToArray() => CvVector.ToArray<float>(CvMat, OpenCvSharp.MatType.CV_32FC1);

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.OutputArray GetOutputArray() => OpenCvSharp.OutputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputOutputArray GetInputOutputArray() => OpenCvSharp.InputOutputArray.Create(CvMat);

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMat.Dispose();
}
