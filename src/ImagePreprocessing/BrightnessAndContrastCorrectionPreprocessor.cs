/*
 * Supplies brightness and contrast correction. It reads the same BCGparameters as BCGpreprocessor,
 * but hands them to GALMEZAImaging.CorrectBrightnessAndContrast. The returned Mat becomes
 * ResultMat, and the roi argument is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Normal brightness and contrast correction <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BrightnessAndContrastCorrectionPreprocessor : ImagePreprocessor<BCGparameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BCGparameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.CorrectBrightnessAndContrast(source, parameters);
    }
}
