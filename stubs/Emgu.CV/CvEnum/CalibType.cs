// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Camera calibration flags (OpenCV's CALIB_*).
/// </summary>
public enum CalibType
{
    /// <summary>No flag.</summary>
    Default = 0,
    /// <summary>Uses the rational model with 8 (or more) distortion coefficients.</summary>
    RationalModel = 16384
}
