// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// Norm used to compare feature descriptors; the values are OpenCV's NormTypes.
/// </summary>
public enum DistanceType
{
    /// <summary>Euclidean distance, for float descriptors (SIFT, KAZE).</summary>
    L2 = 4,
    /// <summary>Hamming distance, for binary descriptors (ORB with WTA_K 2, BRISK, AKAZE).</summary>
    Hamming = 6,
    /// <summary>Hamming distance over bit pairs, for ORB with WTA_K 3 or 4.</summary>
    Hamming2 = 7,
}
