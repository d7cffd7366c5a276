// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Structuring element shape (OpenCV's MORPH_RECT ...).
/// </summary>
public enum MorphShapes
{
    /// <summary>A rectangle.</summary>
    Rectangle = 0
}
