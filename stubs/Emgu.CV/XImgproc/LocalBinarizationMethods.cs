// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.XImgproc;

/// <summary>
/// Formula that builds the local threshold of <see cref="XImgprocInvoke.NiBlackThreshold"/> from the
/// mean and standard deviation of the neighbourhood; the values are OpenCV's.
/// </summary>
public enum LocalBinarizationMethods
{
    /// <summary>Niblack: mean + k * deviation.</summary>
    Niblack = 0,
    /// <summary>Sauvola: mean * (1 + k * (deviation / r - 1)).</summary>
    Sauvola = 1,
    /// <summary>Wolf: Sauvola normalised by the image minimum and the largest deviation.</summary>
    Wolf = 2,
    /// <summary>NICK: mean + k * sqrt(variance + mean²).</summary>
    Nick = 3,
}
