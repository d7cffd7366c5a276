// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Element depth of a Mat (OpenCV's CV_8U .. CV_16F).
/// </summary>
public enum DepthType
{
    /// <summary>Same depth as the source.</summary>
    Default = -1,
    /// <summary>8-bit unsigned.</summary>
    Cv8U = 0,
    /// <summary>8-bit signed.</summary>
    Cv8S = 1,
    /// <summary>16-bit unsigned.</summary>
    Cv16U = 2,
    /// <summary>16-bit signed.</summary>
    Cv16S = 3,
    /// <summary>32-bit signed integer.</summary>
    Cv32S = 4,
    /// <summary>32-bit float.</summary>
    Cv32F = 5,
    /// <summary>64-bit float.</summary>
    Cv64F = 6,
    /// <summary>16-bit float.</summary>
    Cv16F = 7
}
