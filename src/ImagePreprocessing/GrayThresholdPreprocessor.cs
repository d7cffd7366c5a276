/*
 * Adapts GALMEZAImaging.GrayThreshold to the generic preprocessor base, typed on
 * GrayThresholdParameters.
 */
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class GrayThresholdPreprocessor : ImagePreprocessor<GrayThresholdParameters>
    {
        protected override Mat PreprocessImage(Mat source, GrayThresholdParameters parameters, IRoiDefinition? roi = default)
        {
            // Any roi given here is ignored; the helper works on the full source and its returned
            // Mat goes straight back to the caller.
            return GALMEZAImaging.GrayThreshold(source, parameters);
        }
    }
}
