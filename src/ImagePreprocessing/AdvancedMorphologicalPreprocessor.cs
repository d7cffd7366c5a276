using Emgu.CV;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;
using static GALMEZA.Vision.Core.ImageProcessing.GALMEZAImaging;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Preprocessor for applying an advanced morphological operation to the source image.
/// </summary>
[SupportedOSPlatform("windows")]
public class AdvancedMorphologicalPreprocessor : ImagePreprocessor<AdvancedMorphologicalParameters>
{
    /// <inheritdoc/>
    protected override Mat PreprocessImage(Mat source, AdvancedMorphologicalParameters parameters, IRoiDefinition roi = null)
    {
        // Apply morphological operation
        return ApplyAdvMorphologicalOperation(source, parameters);
    }
}
