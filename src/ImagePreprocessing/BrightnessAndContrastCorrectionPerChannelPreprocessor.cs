/*
 * Supplies per-channel brightness and contrast correction. It reads the same
 * BCGperChannelParameters as BCGperChannelPreprocessor, but passes them to
 * GALMEZAImaging.CorrectBrightnessAndContrastPerChannel. The returned Mat becomes ResultMat, and
 * roi is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Normal brightness and contrast correction per channel <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BrightnessAndContrastCorrectionPerChannelPreprocessor : ImagePreprocessor<BCGperChannelParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BCGperChannelParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.CorrectBrightnessAndContrastPerChannel(source, parameters);
    }
}
