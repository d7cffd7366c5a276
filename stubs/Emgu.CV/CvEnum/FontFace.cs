// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Font of drawn text (OpenCV's FONT_HERSHEY_*).
/// </summary>
public enum FontFace
{
    /// <summary>Normal sans-serif font.</summary>
    HersheySimplex = 0
}
