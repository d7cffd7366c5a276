/*
 * Applies brightness, contrast and gamma filtered by colour. PreprocessImage derives a BCG
 * parameter set and HSV ranges from the loaded ColorFilteredBCGparameters, then passes both with
 * the source to GALMEZAImaging.ColorFilteredBCG. That Mat becomes ResultMat, and roi is unused.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Color filtered BCG <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class ColorFilteredBCGpreprocessor : ImagePreprocessor<ColorFilteredBCGparameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, ColorFilteredBCGparameters parameters, IRoiDefinition roi = null)
    {
        var bcgParams = parameters.GetBCGParameters();
        var hsvRange = parameters.ColorRange.GetHSVranges();

        return GALMEZAImaging.ColorFilteredBCG(source, bcgParams, hsvRange);
    }
}
