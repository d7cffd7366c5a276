// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A gray intensity.
/// </summary>
public struct Gray : IColor
{
    /// <summary>Creates the colour from its intensity.</summary>
    public Gray(double intensity)
    {
        MCvScalar = new MCvScalar(intensity);
    }

    /// <inheritdoc/>
    public readonly int Dimension => 1;

    /// <inheritdoc/>
    public MCvScalar MCvScalar { get; set; }
}
