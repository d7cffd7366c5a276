/*
 * Filters the source by colour. It reads the application type and the HSV ranges from the loaded
 * ColorRangeParameters, then calls GALMEZAImaging.FilterImageByColor. That call's out value is
 * discarded and its last argument is passed as null; only the returned Mat is kept.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Color range filtering <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("windows")]
public class ColorRangePreprocessor : ImagePreprocessor<ColorRangeParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, ColorRangeParameters parameters, IRoiDefinition roi = null)
    {
        var type = parameters.ApplicationType;
        var range = parameters.ColorRange.GetHSVranges();
        return GALMEZAImaging.FilterImageByColor(source, range, out _, type, null);
    }
}
