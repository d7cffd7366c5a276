/*
 * Feature-matching settings: minimum key points, uniqueness, scale step, rotation bins, RANSAC
 * threshold and the matcher's distance type.
 */
using Emgu.CV.Features2D;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IFeatureMatchParameters
{
    int MinValidKeyPoints { get; }
    double UniquenessThreshold { get; }
    double ScaleIncrement { get; }
    int RotationBins { get; }
    double RansacThreshold { get; }
    DistanceType MatcherDistanceType { get; }
}
