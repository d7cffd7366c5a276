// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// The ORB keypoint detector and binary descriptor extractor (OpenCvSharp.ORB).
/// </summary>
public class ORB : Feature2D
{
    /// <summary>
    /// How ORB ranks the keypoints it keeps (OpenCV's values).
    /// </summary>
    public enum ScoreType
    {
        /// <summary>Harris corner measure.</summary>
        Harris = 0,
        /// <summary>FAST score: quicker, a little less stable.</summary>
        Fast = 1,
    }

    /// <summary>
    /// Creates an ORB detector: the most keypoints to keep, the pyramid scale factor and levels, the border kept free,
    /// the first pyramid level, the points compared per descriptor element (WTA_K), the ranking score, the descriptor
    /// patch size and the FAST threshold.
    /// </summary>
    public ORB(int numberOfFeatures, float scaleFactor, int nLevels, int edgeThreshold, int firstLevel, int WTK_A, ScoreType scoreType,
        int patchSize, int fastThreshold)
        : base(OpenCvSharp.ORB.Create(numberOfFeatures, scaleFactor, nLevels, edgeThreshold, firstLevel, WTK_A,
            (OpenCvSharp.ORBScoreType)scoreType, patchSize, fastThreshold))
    {
    }
}
