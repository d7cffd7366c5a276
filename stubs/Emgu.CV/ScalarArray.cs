// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV;

/// <summary>
/// A scalar passed where OpenCV takes an array (e.g. the bounds of InRange).
/// </summary>
public class ScalarArray : DisposableObject, IInputArray
{
    private readonly MCvScalar _scalar;

    /// <summary>Creates the array from <paramref name="scalar"/>.</summary>
    public ScalarArray(MCvScalar scalar)
    {
        _scalar = scalar;
    }

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(_scalar.ToScalar());

    /// <inheritdoc/>
    protected override void DisposeObject()
    {
    }
}
