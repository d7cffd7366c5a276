/*
 * Supplies the HSV colour-threshold step: PreprocessImage forwards the source and the
 * ColorThresholdParameters loaded by the base Initialize to GALMEZAImaging.ColorThreshold and
 * returns that Mat, which becomes ResultMat; roi is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Color threshold in HSV color channels <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class ColorThresholdPreprocessor : ImagePreprocessor<ColorThresholdParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, ColorThresholdParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.ColorThreshold(source, parameters);
    }
}
