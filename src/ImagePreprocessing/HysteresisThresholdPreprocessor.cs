using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class HysteresisThresholdPreprocessor : ImagePreprocessor<HysterisisThresholdParameters>
    {
        /// <summary>
        /// The whole parameter object goes to GALMEZAImaging.HysteresisThreshold, and all thresholding
        /// happens there.
        /// </summary>
        protected override Mat PreprocessImage(Mat source, HysterisisThresholdParameters parameters, IRoiDefinition? roi = default)
        {
            return GALMEZAImaging.HysteresisThreshold(source, parameters);
        }
    }
}
