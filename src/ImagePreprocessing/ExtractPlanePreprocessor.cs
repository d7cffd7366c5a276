/*
 * Adapts GALMEZAImaging.ExtractBackplane to the generic preprocessor base, typed on
 * ExtractPlaneParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ExtractPlanePreprocessor : ImagePreprocessor<ExtractPlaneParameters>
    {
        protected override Mat PreprocessImage(Mat source, ExtractPlaneParameters parameters, IRoiDefinition? roi = default)
        {
            // Only source and parameters reach the helper; the roi argument is dropped, and the
            // Mat it returns becomes the result.
            return GALMEZAImaging.ExtractBackplane(source, parameters);
        }
    }
}
