/*
 * Supplies the comparison step: PreprocessImage passes the source and the
 * ComparisonPreprocessParameters loaded by the base Initialize to
 * GALMEZAImaging.PerformComparisonOperation and returns its Mat, which the base stores as
 * ResultMat; roi is unused.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Comparison preprocessing <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class ComparisonPreprocessor : ImagePreprocessor<ComparisonPreprocessParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, ComparisonPreprocessParameters parameters, IRoiDefinition roi = null)
    {
        return GALMEZAImaging.PerformComparisonOperation(source, parameters);
    }
}
