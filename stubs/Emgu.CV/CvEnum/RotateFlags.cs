// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Turn by a multiple of 90 degrees (OpenCV's ROTATE_*).
/// </summary>
public enum RotateFlags
{
    /// <summary>A quarter turn clockwise.</summary>
    Rotate90Clockwise = 0,
    /// <summary>A half turn.</summary>
    Rotate180 = 1,
    /// <summary>A quarter turn counter-clockwise.</summary>
    Rotate90CounterClockwise = 2
}
