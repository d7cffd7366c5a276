// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure;

/// <summary>
/// A keypoint found by a feature detector (OpenCV's cv::KeyPoint): where it is, how large and which way it points.
/// </summary>
public struct MKeyPoint
{
    /// <summary>The position of the keypoint in the image.</summary>
    public PointF Point { get; set; }

    /// <summary>The diameter of the keypoint's neighbourhood, in pixels.</summary>
    public float Size { get; set; }

    /// <summary>The orientation of the keypoint in degrees (0 to 360), -1 when the detector gives none.</summary>
    public float Angle { get; set; }
}
