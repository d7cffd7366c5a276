/*
 * Thins lines in an image as a preprocessing step through GALMEZAImaging.ApplyLineThinning.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using System;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ThinningPreprocessor : ImagePreprocessor<ThinningParameters>
    {
        protected override Mat PreprocessImage(Mat source, ThinningParameters parameters, DB.Interfaces.IRoiDefinition? roi = null)
        {
            // Only parameters.Type is passed to ApplyLineThinning, and roi is not used.
            return GALMEZAImaging.ApplyLineThinning(source, parameters.Type);
        }
    }
}
