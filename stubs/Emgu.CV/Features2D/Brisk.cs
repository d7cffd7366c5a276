// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// The BRISK keypoint detector and binary descriptor extractor (OpenCvSharp.BRISK).
/// </summary>
public class Brisk : Feature2D
{
    /// <summary>
    /// Creates a BRISK detector: the AGAST detection threshold, the octaves and the scale of the sampling pattern.
    /// </summary>
    public Brisk(int thresh, int octaves, float patternScale)
        : base(OpenCvSharp.BRISK.Create(thresh, octaves, patternScale))
    {
    }
}
