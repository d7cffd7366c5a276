// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A hue-saturation-value colour.
/// </summary>
public struct Hsv : IColor
{
    /// <summary>Creates the colour from its three values.</summary>
    public Hsv(double hue, double satuation, double value)
    {
        MCvScalar = new MCvScalar(hue, satuation, value);
    }

    /// <summary>Hue value.</summary>
    public readonly double Hue => MCvScalar.V0;

    /// <summary>Saturation value.</summary>
    public readonly double Satuation => MCvScalar.V1;

    /// <summary>Value (brightness).</summary>
    public readonly double Value => MCvScalar.V2;

    /// <inheritdoc/>
    public readonly int Dimension => 3;

    /// <inheritdoc/>
    public MCvScalar MCvScalar { get; set; }
}
