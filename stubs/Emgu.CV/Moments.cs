// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV;

/// <summary>
/// Spatial moments of a shape (OpenCV's cv::Moments), as far as they are read.
/// </summary>
public class Moments
{
    /// <summary>Moment m00 (area).</summary>
    public double M00 { get; set; }

    /// <summary>Moment m10 (sum of x).</summary>
    public double M10 { get; set; }

    /// <summary>Moment m01 (sum of y).</summary>
    public double M01 { get; set; }
}
