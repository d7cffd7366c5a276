// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Warp flags combined with the interpolation method (OpenCV's WARP_*).
/// </summary>
public enum Warp
{
    /// <summary>No flag: the matrix maps source to destination.</summary>
    Default = 0
}
