// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// How pixels outside the image are extrapolated (OpenCV's BORDER_*).
/// </summary>
public enum BorderType
{
    /// <summary>A constant value.</summary>
    Constant = 0,
    /// <summary>fedcba|abcdefgh|hgfedcb.</summary>
    Reflect = 2,
    /// <summary>gfedcb|abcdefgh|gfedcba.</summary>
    Reflect101 = 4,
    /// <summary>Same as Reflect101.</summary>
    Default = 4
}
