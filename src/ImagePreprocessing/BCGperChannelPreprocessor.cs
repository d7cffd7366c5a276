/*
 * Supplies the per-channel brightness, contrast and gamma step: PreprocessImage passes the source
 * and the parameters loaded by the base Initialize to GALMEZAImaging.SetImageBCGPerChannel, and
 * the returned Mat becomes ResultMat; the roi argument is ignored.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Brightness, contrast and gamma per-channel <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BCGperChannelPreprocessor : ImagePreprocessor<BCGperChannelParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BCGperChannelParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.SetImageBCGPerChannel(source, parameters);
    }
}
