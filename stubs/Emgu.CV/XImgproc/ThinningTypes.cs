// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.XImgproc;

/// <summary>
/// Algorithm of <see cref="XImgprocInvoke.Thinning"/>; the values are OpenCV's.
/// </summary>
public enum ThinningTypes
{
    /// <summary>Zhang-Suen thinning.</summary>
    ZhangSuen = 0,
    /// <summary>Guo-Hall thinning.</summary>
    GuoHall = 1,
}
