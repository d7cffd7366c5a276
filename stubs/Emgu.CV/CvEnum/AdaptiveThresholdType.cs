// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Adaptive threshold method (OpenCV's ADAPTIVE_THRESH_*).
/// </summary>
public enum AdaptiveThresholdType
{
    /// <summary>Threshold is the mean of the block minus C.</summary>
    MeanC = 0,
    /// <summary>Threshold is the Gaussian-weighted sum of the block minus C.</summary>
    GaussianC = 1
}
