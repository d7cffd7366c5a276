// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Hough transform variant (OpenCV's HOUGH_*).
/// </summary>
public enum HoughModes
{
    /// <summary>The 2-stage Hough gradient method for circles.</summary>
    Gradient = 3,
    /// <summary>The more accurate variant of Gradient.</summary>
    GradientAlt = 4
}
