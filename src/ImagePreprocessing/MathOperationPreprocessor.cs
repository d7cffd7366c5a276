/*
 * Applies the arithmetic operation described by MathOperationParameters to an image, passing the
 * whole parameter object to GALMEZAImaging.PerformMathOperation and returning its result
 * unchanged.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class MathOperationPreprocessor : ImagePreprocessor<MathOperationParameters>
    {
        protected override Mat PreprocessImage(Mat source, MathOperationParameters parameters, IRoiDefinition? roi = default)
        {
            // The roi argument is not read here.
            return GALMEZAImaging.PerformMathOperation(source, parameters);
        }
    }
}
