using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Base for steps that process each ROI on its own: every ROI is cut out of the source (and, by
/// <see cref="ImageProcessorBase{TProcessParameters}.ReferenceCropMode"/>, a template out of the
/// reference image), preprocessed and passed to <see cref="RunProcessPerRoi"/>; the per-ROI results
/// are then merged into one result whose image has each ROI result pasted back in place.
/// </summary>
[SupportedOSPlatform("Windows")]
public abstract class RoiSeparableImageProcessorBase<TProcessParameters> : ImageProcessorBase<TProcessParameters>
    where TProcessParameters : IVisionProcessParameters, new()
{
    /// <summary>
    /// When true, only the first ROI is processed.
    /// </summary>
    public abstract bool IsSingleRoiProcess { get; }

    /// <summary>
    /// Condition used to paste the ROI results back into the result image instead of
    /// <see cref="ImageProcessorBase{TProcessParameters}.ProcessRoiCondition"/>; null keeps that one.
    /// </summary>
    public virtual DataOutsideRoiCondition? ExplicitDataOutsideRoiCondition => null;

    /// <summary>
    /// Processes one ROI. Objects are returned in ROI coordinates, registered with their ROI in
    /// <paramref name="visionObjectSets"/>.
    /// </summary>
    protected abstract IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, TProcessParameters parameters,
                                                       out VisionObjectSets visionObjectSets);

    /// <summary>
    /// Merges the per-ROI results into the step result. By default the step takes the first failing
    /// result (or the first one when all pass), with the merged image and all objects.
    /// </summary>
    /// <param name="procResults">Per-ROI results, in ROI order.</param>
    /// <param name="processModel">The process model being run.</param>
    /// <param name="parameters">The step parameters.</param>
    /// <param name="resImage">Source image with every ROI result pasted in place.</param>
    /// <param name="visionObjects">Objects of all ROIs, in image coordinates.</param>
    protected virtual IProcessResult MergeRoiResults(ICollection<IProcessResult> procResults, IProcessModel processModel,
                                                     TProcessParameters parameters, Image<Bgr, byte> resImage,
                                                     List<VisionObject> visionObjects)
    {
        var result = procResults.FirstOrDefault(r => !r.Judge()) ?? procResults.First();
        result.ReplaceImage(resImage);
        result.SetNewObjectSet(visionObjects);
        return result;
    }

    /// <summary>
    /// Called with the merged result before it is returned; does nothing by default.
    /// </summary>
    protected virtual void OnSeparableProcessesMerged(ref IProcessResult procResult, IProcessModel processModel,
                                                      TProcessParameters parameters)
    {
    }

    /// <inheritdoc />
    protected override IProcessResult GetProcessResult(IProcessModel processModel, TProcessParameters parameters)
    {
        var offset = ReferenceCropMode == ReferenceCropMode.OriginalImage ? Point.Empty : processModel.Roi.Offset;
        var inputs = GetRoiInputs(processModel, offset);
        var results = new IProcessResult[inputs.Count];
        var objectSets = new VisionObjectSets[inputs.Count];
        void Run(int i) => results[i] = RunProcessPerRoi(inputs[i], parameters, out objectSets[i]);
        if (IsRoiParallelizable)
        {
            Parallel.For(0, inputs.Count, Run);
        }
        else
        {
            for (var i = 0; i < inputs.Count; i++) Run(i);
        }

        var roiObjects = new VisionObjectSets();
        var roiImages = new ImageRoiModelCollection<Bgr, byte>();
        for (var i = 0; i < inputs.Count; i++)
        {
            roiObjects.RegisterRange(objectSets[i]);
            if (results[i].Image is { } image) roiImages.AddModel(inputs[i].SourceModel.Roi, image);
        }

        var resImage = PasteImageResults(Source.Copy(), roiImages, ExplicitDataOutsideRoiCondition ?? ProcessRoiCondition, offset);
        var result = MergeRoiResults(results, processModel, parameters, resImage, roiObjects.GetOffsetedVisionObjectList());
        OnSeparableProcessesMerged(ref result, processModel, parameters);
        return result;
    }

    private List<RoiProcessingInput<Bgr, byte>> GetRoiInputs(IProcessModel processModel, Point offset)
    {
        // Without ROIs the whole image is processed as one ROI.
        IEnumerable<IRoiDefinition> rois = RoiDefinitions.Any() ? RoiDefinitions : [null];
        if (IsSingleRoiProcess) rois = rois.Take(1);

        var reference = ReferenceCropMode is ReferenceCropMode.UseOffset or ReferenceCropMode.LocatedReference
            ? GetBitmapFromProcessModel(processModel, ProcessImageType.Reference)?.ToImage<Bgr, byte>()
              ?? throw new InvalidOperationException("The process model has no reference image.")
            : null;

        return rois.Select(roi =>
        {
            var sourceModel = GetPreprocessedRoiModel(Source, roi, offset, processModel);
            if (reference is null)
            {
                return new RoiProcessingInput<Bgr, byte>(processModel, sourceModel, null, GetRoiLocation(roi), Point.Empty);
            }

            var templateRoi = ReferenceCropMode == ReferenceCropMode.UseOffset ? GetTemplateRoiDefinition(roi) : roi;
            var templateModel = GetPreprocessedRoiModel(reference, templateRoi, Point.Empty, processModel);
            return new RoiProcessingInput<Bgr, byte>(processModel, sourceModel, templateModel, GetRoiLocation(roi), GetRoiLocation(templateRoi));
        }).ToList();
    }

    private ImageRoiModel<Bgr, byte> GetPreprocessedRoiModel(Image<Bgr, byte> image, IRoiDefinition roi, Point offset, IProcessModel processModel)
    {
        using var roiManager = new ImageRoiManager<Bgr, byte>(image, roi, offset);
        var croppedModel = new ImageRoiModel<Bgr, byte>(roi, roiManager.GetRoiOnlyCopy());
        // Each ROI gets its own preprocess models, so ROIs processed in parallel share no state.
        var preprocesses = processModel.Preprocesses.Select(p => (IPreprocessModel)p.Clone()).ToList();
        return croppedModel with { Image = PreprocessImageWhenAllowed(croppedModel, preprocesses, ImagePreprocessorServiceContainer) };
    }

    private static Point GetRoiLocation(IRoiDefinition roi) => roi is null ? Point.Empty : ROIUtilities.GetRoiOffset(roi);
}
