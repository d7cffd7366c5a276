// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// How an image file is read (OpenCV's IMREAD_* flags).
/// </summary>
public enum ImreadModes
{
    /// <summary>Reads the image as 1-channel grey.</summary>
    Grayscale = 0,
    /// <summary>Reads the image as 3-channel BGR.</summary>
    Color = 1
}
