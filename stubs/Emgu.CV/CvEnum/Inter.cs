// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Interpolation method (OpenCV's INTER_*).
/// </summary>
public enum Inter
{
    /// <summary>Bilinear interpolation.</summary>
    Linear = 1
}
