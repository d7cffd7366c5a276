// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A 3D point of floats.
/// </summary>
public struct MCvPoint3D32f
{
    /// <summary>X coordinate.</summary>
    public float X;
    /// <summary>Y coordinate.</summary>
    public float Y;
    /// <summary>Z coordinate.</summary>
    public float Z;
}
