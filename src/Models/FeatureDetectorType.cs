namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The key point detector and descriptor extractor a feature match uses.
/// </summary>
public enum FeatureDetectorType
{
    /// <summary>Scale-Invariant Feature Transform.</summary>
    SIFT,
    /// <summary>Oriented FAST and Rotated BRIEF.</summary>
    ORB,
    /// <summary>Accelerated KAZE.</summary>
    AKAZE,
    /// <summary>Binary Robust Invariant Scalable Keypoints.</summary>
    Brisk
}
