// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Template comparison method (OpenCV's TM_*).
/// </summary>
public enum TemplateMatchingType
{
    /// <summary>Sum of squared differences.</summary>
    Sqdiff = 0,
    /// <summary>Normalized sum of squared differences.</summary>
    SqdiffNormed = 1,
    /// <summary>Normalized cross-correlation.</summary>
    CcorrNormed = 3,
    /// <summary>Normalized correlation coefficient.</summary>
    CcoeffNormed = 5
}
