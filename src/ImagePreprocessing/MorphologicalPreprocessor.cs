/*
 * Runs a morphological operation on an image as a preprocessing step, with
 * GALMEZAImaging.ApplyMorphologicalOperation reading the full MorphologicalParameters and
 * producing the returned Mat.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class MorphologicalPreprocessor : ImagePreprocessor<MorphologicalParameters>
    {
        protected override Mat PreprocessImage(Mat source, MorphologicalParameters parameters, IRoiDefinition? roi = default)
        {
            // The roi argument is not used.
            return GALMEZAImaging.ApplyMorphologicalOperation(source, parameters);
        }
    }
}
