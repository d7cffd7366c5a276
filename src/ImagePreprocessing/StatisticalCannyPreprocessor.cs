/*
 * Adapts GALMEZAImaging.DetectEdgesAutoCanny to the generic preprocessor base, typed on
 * StatisticalCannyParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class StatisticalCannyPreprocessor : ImagePreprocessor<StatisticalCannyParameters>
    {
        protected override Mat PreprocessImage(Mat source, StatisticalCannyParameters parameters, IRoiDefinition? roi = default)
        {
            // The roi argument is ignored here, so the helper sees the full source; its Mat is
            // returned as the result.
            return GALMEZAImaging.DetectEdgesAutoCanny(source, parameters);
        }
    }
}
