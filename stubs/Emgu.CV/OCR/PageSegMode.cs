// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.OCR;

/// <summary>
/// Tesseract page segmentation mode (Tesseract's PSM numbers).
/// </summary>
public enum PageSegMode
{
    /// <summary>Fully automatic page segmentation (Tesseract's default).</summary>
    Auto = 3,
    /// <summary>The image is a single line of text.</summary>
    SingleLine = 7,
    /// <summary>The image is a single character.</summary>
    SingleChar = 10,
}
