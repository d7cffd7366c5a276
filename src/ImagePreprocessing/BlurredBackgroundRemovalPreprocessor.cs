/*
 * Supplies the blurred-background removal step: PreprocessImage forwards the source and the
 * BlurredBackgroundRemovalParameters loaded by the base Initialize to
 * GALMEZAImaging.RemoveBlurredBackground and returns that Mat, which becomes ResultMat; roi plays
 * no part.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Blurred background removal options <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BlurredBackgroundRemovalPreprocessor : ImagePreprocessor<BlurredBackgroundRemovalParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BlurredBackgroundRemovalParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.RemoveBlurredBackground(source, parameters);
    }
}
