// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Axis of a flip (OpenCV's flipCode).
/// </summary>
public enum FlipType
{
    /// <summary>Top to bottom, around the horizontal axis.</summary>
    Vertical = 0,
    /// <summary>Left to right, around the vertical axis.</summary>
    Horizontal = 1,
    /// <summary>Around both axes (a turn by 180 degrees).</summary>
    Both = -1
}
