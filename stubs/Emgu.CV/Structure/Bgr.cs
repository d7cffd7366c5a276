// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A blue-green-red colour.
/// </summary>
public struct Bgr : IColor
{
    /// <summary>Creates the colour from its three values.</summary>
    public Bgr(double blue, double green, double red)
    {
        MCvScalar = new MCvScalar(blue, green, red);
    }

    /// <summary>Blue value.</summary>
    public readonly double Blue => MCvScalar.V0;

    /// <summary>Green value.</summary>
    public readonly double Green => MCvScalar.V1;

    /// <summary>Red value.</summary>
    public readonly double Red => MCvScalar.V2;

    /// <inheritdoc/>
    public readonly int Dimension => 3;

    /// <inheritdoc/>
    public MCvScalar MCvScalar { get; set; }
}
