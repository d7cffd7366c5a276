// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Colour space conversion code (OpenCV's COLOR_*).
/// </summary>
public enum ColorConversion
{
    /// <summary>BGR to gray.</summary>
    Bgr2Gray = 6,
    /// <summary>Gray to BGR.</summary>
    Gray2Bgr = 8,
    /// <summary>BGR to YCrCb.</summary>
    Bgr2YCrCb = 36,
    /// <summary>YCrCb to BGR.</summary>
    YCrCb2Bgr = 38,
    /// <summary>BGR to HSV (hue 0..180 for 8-bit).</summary>
    Bgr2Hsv = 40,
    /// <summary>BGR to CIE L*a*b*.</summary>
    Bgr2Lab = 44,
    /// <summary>HSV to BGR.</summary>
    Hsv2Bgr = 54,
    /// <summary>CIE L*a*b* to BGR.</summary>
    Lab2Bgr = 56
}
