// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A hue-lightness-saturation colour.
/// </summary>
public struct Hls : IColor
{
    /// <inheritdoc/>
    public readonly int Dimension => 3;

    /// <inheritdoc/>
    public MCvScalar MCvScalar { get; set; }
}
