using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class LocalVarianceThresholdPreprocessor : ImagePreprocessor<LocalVarianceThresholdParameters>
    {
        /// <summary>
        /// The whole parameter object goes to GALMEZAImaging.LocalVarianceThreshold, which does the
        /// thresholding for this step.
        /// </summary>
        protected override Mat PreprocessImage(Mat source, LocalVarianceThresholdParameters parameters, IRoiDefinition? roi = default)
        {
            return GALMEZAImaging.LocalVarianceThreshold(source, parameters);
        }
    }
}
