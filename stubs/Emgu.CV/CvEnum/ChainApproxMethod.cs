// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Contour approximation method (OpenCV's CHAIN_APPROX_*).
/// </summary>
public enum ChainApproxMethod
{
    /// <summary>Keeps only the end points of horizontal, vertical and diagonal segments.</summary>
    ChainApproxSimple = 2
}
