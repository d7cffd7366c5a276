// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Distance used by the distance transform (OpenCV's DIST_*).
/// </summary>
public enum DistType
{
    /// <summary>Euclidean distance.</summary>
    L2 = 2
}
