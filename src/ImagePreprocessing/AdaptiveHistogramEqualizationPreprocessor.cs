using GALMEZA.Extensions;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;


namespace GALMEZA.Vision.Core.ImagePreprocessing
{
  /// <summary>
  /// Preprocessing step that applies Contrast Limited Adaptive Histogram Equalization (CLAHE)
  /// with AdaptiveHistogramEqualizationParameters.
  /// </summary>
  public class AdaptiveHistogramEqualizationPreprocessor : ImagePreprocessor<AdaptiveHistogramEqualizationParameters>
  {
    /// <summary>
    /// Applies CLAHE with the parameters' clip limit and tile grid; the roi is not used.
    /// </summary>
    protected override Mat PreprocessImage(Mat source, AdaptiveHistogramEqualizationParameters parameters, IRoiDefinition? roi = default)
    {
      return GALMEZAImaging.GetAdaptiveHistogramEqualizedImage(source, parameters);
    }
  }
}
