/*
 * Turns an incoming image into grayscale as one step of the ImagePreprocessor pipeline, handing
 * the work to GALMEZAImaging.GetGrayscaleImage.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class GrayscaleImagePreprocessor : ImagePreprocessor<GrayscalePreprocessParameters>
    {
        protected override Mat PreprocessImage(Mat source, GrayscalePreprocessParameters parameters, IRoiDefinition? roi = default)
        {
            // Neither parameters nor roi is read, so the result comes only from source.
            return GALMEZAImaging.GetGrayscaleImage(source);
        }
    }
}
