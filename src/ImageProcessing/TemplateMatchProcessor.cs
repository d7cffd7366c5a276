using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Processor for applying template match imaging process.
/// </summary>
[SupportedOSPlatform("windows")]
public class TemplateMatchProcessor : TemplateMatchProcessorBase<TemplateMatchParameters>
{
    /// <summary>
    /// Gets a value indicating whether this instance is single ROI process.
    /// </summary>
    /// <value><c>true</c> if this instance is single ROI process; otherwise, <c>false</c>.</value>
    public override bool IsSingleRoiProcess => false;

    /// <inheritdoc/>
    public override bool IsObjectManagerRequired => false;

    /// <inheritdoc/>
    public override bool PreserveObjectIndexProperty => false;

    /// <inheritdoc/>
    protected override ProcessRangeResult<double> RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, TemplateMatchParameters parameters, out VisionObjectSets visionObjects)
    {
        // The template may be missing on the input model itself, so it is read with a
        // null-conditional and checked below rather than dereferenced directly.
        ImageRoiModel<Bgr, byte> sourceModel = roiInput.SourceModel, templateModel = roiInput.TemplateModel;

        // Initialize container
        visionObjects = new VisionObjectSets();
        Image<Bgr, byte> sourceImage = sourceModel.Image, templateImage = templateModel?.Image;
        if (templateImage is null)
        {
            // A template match has nothing to compare against without a template, so this is
            // treated as a configuration error rather than an empty result.
            throw new InvalidOperationException("Template image is null.");
        }

        ProcessRangeResult<double> processResult = GetTemplateMatch(ProcessType,
            sourceImage,
            parameters,
            templateImage,
            out VisionObject maxReference);

        // Only the best-scoring match is registered, placed relative to this ROI so later steps
        // see it in source coordinates.
        visionObjects.Register(maxReference, sourceModel.Roi);

        return processResult;
    }
}
