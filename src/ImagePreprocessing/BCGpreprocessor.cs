/*
 * Supplies the single-set brightness, contrast and gamma step: the BCGparameters loaded by the
 * base Initialize go straight to GALMEZAImaging.SetImageBCG, and the returned Mat becomes
 * ResultMat; the roi argument is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Brightness, contrast and gamma <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BCGpreprocessor : ImagePreprocessor<BCGparameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BCGparameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.SetImageBCG(source, parameters);
    }
}
