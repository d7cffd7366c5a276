// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Norm type (OpenCV's NORM_*).
/// </summary>
public enum NormType
{
    /// <summary>Euclidean norm.</summary>
    L2 = 4,
    /// <summary>Scales and shifts values into a range (normalize).</summary>
    MinMax = 32
}
