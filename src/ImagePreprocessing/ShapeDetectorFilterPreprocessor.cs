/*
 * Adapts GALMEZAImaging.ShapeDetectorFilter to the generic preprocessor base, typed on
 * ShapeDetectorFilterParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;


namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ShapeDetectorFilterPreprocessor : ImagePreprocessor<ShapeDetectorFilterParameters>
    {
        protected override Mat PreprocessImage(Mat source, ShapeDetectorFilterParameters parameters, IRoiDefinition? roi = default)
        {
            // Only source and parameters are passed; the optional roi has no effect, and the
            // resulting Mat is handed back unchanged.
            return GALMEZAImaging.ShapeDetectorFilter(source, parameters);
        }
    }
}
