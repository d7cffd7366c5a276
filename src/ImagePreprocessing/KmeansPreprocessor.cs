/*
 * Adapts GALMEZAImaging.Kmeans to the generic preprocessor base, typed on
 * KmeansPreprocessParameters.
 */
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

using Emgu.CV;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class KmeansPreprocessor : ImagePreprocessor<KmeansPreprocessParameters>
    {
        protected override Mat PreprocessImage(Mat source, KmeansPreprocessParameters parameters, IRoiDefinition? roi = default)
        {
            // The roi argument is unused; source and parameters go to the helper and its Mat is
            // returned unchanged.
            return GALMEZAImaging.Kmeans(source, parameters);
        }
    }
}
