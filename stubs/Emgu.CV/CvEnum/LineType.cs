// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// How lines are drawn (OpenCV's LINE_*).
/// </summary>
public enum LineType
{
    /// <summary>8-connected line.</summary>
    EightConnected = 8,
    /// <summary>Antialiased line.</summary>
    AntiAlias = 16
}
