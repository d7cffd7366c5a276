namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The key point detector and descriptor extractor a feature match uses.
/// </summary>
public enum FeatureDetectorType
{
    SIFT,
    ORB,
    AKAZE,
    Brisk
}
