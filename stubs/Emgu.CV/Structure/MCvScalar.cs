// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// Four doubles: a colour or a per-channel value (OpenCV's cv::Scalar).
/// </summary>
public struct MCvScalar
{
    /// <summary>The first value.</summary>
    public double V0;
    /// <summary>The second value.</summary>
    public double V1;
    /// <summary>The third value.</summary>
    public double V2;
    /// <summary>The fourth value.</summary>
    public double V3;

    /// <summary>Creates a scalar with the first value set and the others zero.</summary>
    public MCvScalar(double v0)
    {
        V0 = v0;
    }

    /// <summary>Creates a scalar with the first three values set and the fourth zero.</summary>
    public MCvScalar(double v0, double v1, double v2)
    {
        V0 = v0;
        V1 = v1;
        V2 = v2;
    }

    /// <summary>Converts to the OpenCvSharp scalar.</summary>
    internal readonly OpenCvSharp.Scalar ToScalar() => new(V0, V1, V2, V3);

    /// <summary>Converts from the OpenCvSharp scalar.</summary>
    internal static MCvScalar FromScalar(OpenCvSharp.Scalar s) => new(s.Val0, s.Val1, s.Val2) { V3 = s.Val3 };
}
