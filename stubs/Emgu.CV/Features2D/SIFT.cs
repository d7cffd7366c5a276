// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// The SIFT keypoint detector and descriptor extractor (OpenCvSharp.Features2D.SIFT).
/// </summary>
public class SIFT : Feature2D
{
    /// <summary>
    /// Creates a SIFT detector: the most keypoints to keep (0: all), the layers per octave, the contrast threshold that
    /// drops weak points, the edge threshold that drops edge-like points and the sigma of the first Gaussian.
    /// </summary>
    public SIFT(int nFeatures, int nOctaveLayers, double contrastThreshold, double edgeThreshold, double sigma)
        : base(OpenCvSharp.Features2D.SIFT.Create(nFeatures, nOctaveLayers, contrastThreshold, edgeThreshold, sigma))
    {
    }
}
