/*
 * Supplies the DCT denoise step: PreprocessImage forwards the source and the DctDenoiseParameters
 * loaded by the base Initialize to GALMEZAImaging.DCTDenoise and returns that Mat as ResultMat;
 * the roi argument is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// DCT denoise with <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class DctDenoisePreprocessor : ImagePreprocessor<DctDenoiseParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, DctDenoiseParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.DCTDenoise(source, parameters);
    }
}
