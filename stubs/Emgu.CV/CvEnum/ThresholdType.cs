// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Threshold operation (OpenCV's THRESH_*); Otsu is combined with another value.
/// </summary>
public enum ThresholdType
{
    /// <summary>maxValue above the threshold, else 0.</summary>
    Binary = 0,
    /// <summary>0 above the threshold, else maxValue.</summary>
    BinaryInv = 1,
    /// <summary>The value itself above the threshold, else 0.</summary>
    ToZero = 3,
    /// <summary>Picks the threshold with Otsu's method.</summary>
    Otsu = 8
}
