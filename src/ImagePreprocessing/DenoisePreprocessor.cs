/*
 * Supplies the basic multi-option denoise step: PreprocessImage passes the source and the
 * DenoiseParameters loaded by the base Initialize to GALMEZAImaging.BasicDenoise, and the returned
 * Mat becomes ResultMat; roi is unused.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Basic denoise with multiple options <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class DenoisePreprocessor : ImagePreprocessor<DenoiseParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, DenoiseParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.BasicDenoise(source, parameters);
    }
}
