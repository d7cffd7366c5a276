using Emgu.CV;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;
using static GALMEZA.Vision.Core.ImageProcessing.GALMEZAImaging;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Preprocessor for applying an adaptive threshold method that automatically calculates a threshold per pixel from its neighborhood.
/// </summary>
[SupportedOSPlatform("windows")]
public class AdaptiveThresholdPreprocessor : ImagePreprocessor<AdaptiveThresholdParameters>
{
    /// <inheritdoc/>
    protected override Mat PreprocessImage(Mat source, AdaptiveThresholdParameters parameters, IRoiDefinition roi = null)
    {
        // Perform adaptive threshold
        return AdaptiveThreshold(source, parameters);
    }
}
