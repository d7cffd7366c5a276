/*
 * Min–max normalizes an image as a preprocessing step through GALMEZAImaging.NormalizeToMinMax.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class NormalizationPreprocessor : ImagePreprocessor<NormalizationPreprocessParameters>
    {
        protected override Mat PreprocessImage(Mat source, NormalizationPreprocessParameters parameters, IRoiDefinition? roi = default)
        {
            // Only source is passed on; parameters and roi are not read, so the output depends on
            // the image alone.
            return GALMEZAImaging.NormalizeToMinMax(source);
        }
    }
}
