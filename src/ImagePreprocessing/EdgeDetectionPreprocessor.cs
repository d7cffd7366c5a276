/*
 * Adapts GALMEZAImaging.ApplyEdgeDetection to the generic preprocessor base, typed on
 * EdgeDetectionPreprocessParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class EdgeDetectionPreprocessor : ImagePreprocessor<EdgeDetectionPreprocessParameters>
    {
        protected override Mat PreprocessImage(Mat source, EdgeDetectionPreprocessParameters parameters, IRoiDefinition? roi = default)
        {
            // The optional roi is not passed on, so the helper receives the whole source and the
            // parameters, and its Mat is returned as is.
            return GALMEZAImaging.ApplyEdgeDetection(source, parameters);
        }
    }
}
