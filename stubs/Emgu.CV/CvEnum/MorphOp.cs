// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Morphological operation (OpenCV's MORPH_*).
/// </summary>
public enum MorphOp
{
    /// <summary>Erosion then dilation.</summary>
    Open = 2,
    /// <summary>Dilation then erosion.</summary>
    Close = 3,
    /// <summary>Dilation minus erosion.</summary>
    Gradient = 4,
    /// <summary>Source minus its opening.</summary>
    Tophat = 5,
    /// <summary>Closing minus the source.</summary>
    Blackhat = 6,
    /// <summary>Hit-or-miss transform.</summary>
    HitMiss = 7
}
