/*
 * Corrects image skew as a preprocessing step through GALMEZAImaging.ApplySkewCorrection.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class SkewCorrectionPreprocessor : ImagePreprocessor<SkewCorrectionParameters>
    {
        protected override Mat PreprocessImage(Mat source, SkewCorrectionParameters parameters, IRoiDefinition? roi = default)
        {
            // The extra double that ApplySkewCorrection gives back through out is discarded, so
            // only the image reaches the caller.
            return GALMEZAImaging.ApplySkewCorrection(source, parameters, out double _);
        }
    }
}
