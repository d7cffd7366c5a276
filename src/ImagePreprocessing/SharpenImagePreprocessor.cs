/*
 * Sharpens an image as a preprocessing step by calling GALMEZAImaging.ImageSharpen.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class SharpenImagePreprocessor : ImagePreprocessor<SharpenImageParameters>
    {
        protected override Mat PreprocessImage(Mat source, SharpenImageParameters parameters, DB.Interfaces.IRoiDefinition? roi = null)
        {
            // Of the parameter object, only Connectivity reaches ImageSharpen, and roi is not
            // used.
            return GALMEZAImaging.ImageSharpen(source, parameters.Connectivity);
        }
    }
}
