using Emgu.CV;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;
using static GALMEZA.Vision.Core.ImageProcessing.GALMEZAImaging;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Preprocessor for applying an adaptive noise clearance using Non-Local Mean (NLM) Denoising algorithm.
/// </summary>
[SupportedOSPlatform("windows")]
public class AdaptiveDenoisePreprocessor : ImagePreprocessor<AdaptiveDenoiseParameters>
{
    /// <inheritdoc/>
    protected override Mat PreprocessImage(Mat source, AdaptiveDenoiseParameters parameters, IRoiDefinition roi = null)
    {
        // Perform adaptive denoise
        return NonLocalMeanDenoising(source, parameters);
    }
}
