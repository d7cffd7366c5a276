/*
 * Adapts GALMEZAImaging.GetHistogramEqualizedImage to the generic preprocessor base for
 * HistogramEqualizationParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class HistogramEqualizationProcessor : ImagePreprocessor<HistogramEqualizationParameters>
    {
        protected override Mat PreprocessImage(Mat source, HistogramEqualizationParameters parameters, IRoiDefinition? roi = default)
        {
            // Neither parameters nor roi is forwarded, so the output depends on the source Mat
            // alone and parameter values change nothing here.
            return GALMEZAImaging.GetHistogramEqualizedImage(source);
        }
    }
}
