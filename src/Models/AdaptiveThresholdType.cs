/*
 * Adaptive threshold kinds whose values equal Emgu's, so casts through int keep their meaning.
 */
namespace GALMEZA.Vision.Core.Models;

public enum AdaptiveThresholdType : int
{
    MeanC = (int)Emgu.CV.CvEnum.AdaptiveThresholdType.MeanC,
    GaussianC = (int)Emgu.CV.CvEnum.AdaptiveThresholdType.GaussianC
}
