using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class UnsharpMaskingPreprocessor : ImagePreprocessor<UnsharpMaskingParameters>
    {
        /// <summary>
        /// The whole unsharp step is done by GALMEZAImaging.UnsharpMasking, and its image is returned
        /// as is.
        /// </summary>
        protected override Mat PreprocessImage(Mat source, UnsharpMaskingParameters parameters, IRoiDefinition? roi = default)
        {
            return GALMEZAImaging.UnsharpMasking(source, Parameters);
        }
    }
}
