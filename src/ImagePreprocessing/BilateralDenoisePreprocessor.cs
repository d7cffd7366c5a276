/*
 * Supplies the bilateral-filter denoise step: PreprocessImage forwards the source and the
 * BilateralDenoiseParameters loaded by the base Initialize to
 * GALMEZAImaging.ImageDenoiseBilateralFilter and returns its Mat as ResultMat, without using roi.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Bilateral denoise <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BilateralDenoisePreprocessor : ImagePreprocessor<BilateralDenoiseParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BilateralDenoiseParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.ImageDenoiseBilateralFilter(source, parameters);
    }
}
