// A replacement for Emgu.CV built on OpenCvSharp.
using OpenCvSharp.XPhoto;

namespace Emgu.CV.XPhoto;

/// <summary>
/// Functions of OpenCV's computational photography module (OpenCvSharp.XPhoto.CvXPhoto).
/// </summary>
public static class XPhotoInvoke
{
    /// <summary>
    /// Removes Gaussian noise of standard deviation <paramref name="sigma"/> from a gray or colour image by
    /// thresholding the DCT coefficients of overlapping <paramref name="psize"/> x <paramref name="psize"/> patches.
    /// </summary>
    public static void DctDenoising(Mat src, Mat dst, double sigma, int psize)
        => CvXPhoto.DctDenoising(src.CvMat, dst.CvMat, sigma, psize);
}
