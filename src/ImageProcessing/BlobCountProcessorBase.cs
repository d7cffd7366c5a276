/*
 * Shared pipeline for processors that count blobs across several ROIs. Subclasses only supply
 * LocateBlobs, and this base turns each ROI's blobs into a count result, merges those into one
 * count over all ROIs, and then reorders the merged objects. Initialize captures an optional
 * reference point from the process model for the reorder step. ReferencePoint stays null until
 * Initialize has run.
 */
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public abstract class BlobCountProcessorBase<TBlobCountParameters> : RoiSeparableImageProcessorBase<TBlobCountParameters>
    where TBlobCountParameters : class, IBlobDetectionParameters, new()
{
    protected abstract Image<Bgr, byte> LocateBlobs(Image<Bgr, byte> source,
        TBlobCountParameters parameters, out List<VisionObject> detectedBlobs);
    
    protected Point? ReferencePoint { get; private set; }

    public override bool IsSingleRoiProcess => false;

    public override bool IsObjectManagerRequired => false;

    public override bool PreserveObjectIndexProperty => true;
    
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    public override void Initialize(ProcessType processType,
        IProcessModel processModel, IVisionObjectManager vObjectManager,
        ImageProcessorSettings settings, IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        base.Initialize(processType, processModel, vObjectManager, settings, preprocessorServiceContainer);
        ReferencePoint = GetReferencePointIfAny(processModel);
    }

    protected override IProcessResult MergeRoiResults(ICollection<IProcessResult> procResults,
        IProcessModel processModel, TBlobCountParameters parameters,
        Image<Bgr, byte> resImage, List<VisionObject> visionObjects)
    {
        // An empty collection throws instead of returning an error result.
        if (!procResults.Any()) throw new InvalidOperationException("No results found.");
        // Only the first ROI result's Min and Max are used, while the count comes from the merged
        // object list. For example, 3 blobs in one ROI and 4 in another give 7, checked against
        // that one range. If the first result is of another type, an error result built from the
        // source image is returned.
        if (procResults.First() is not ProcessRangeResult<uint> singleResult)
            return GetErrorProcessResult("Could not merge roi separable results. Expected range result.", 
                Source.ToBgrImage(),null);
        return new ProcessRangeResult<uint>(ProcessType, resImage, singleResult.Min, singleResult.Max,
            (uint)visionObjects.Count, visionObjects, $"Object count: {visionObjects.Count}");
    }

    protected override void OnSeparableProcessesMerged(ref IProcessResult procResult,
        IProcessModel processModel, TBlobCountParameters parameters)
    {
        // The parameters are cast to IOrderableBlobParameters, so a parameter type that does not
        // implement it throws InvalidCastException here. The result is passed by ref so the
        // utility can replace the merged result.
        BlobCountUtilities.ReorderVisionObjectsAndPrintIndices(ref procResult, (IOrderableBlobParameters)parameters, ReferencePoint);
    }

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        TBlobCountParameters parameters, out VisionObjectSets visionObjectSets)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSets = new VisionObjectSets();
        var result = LocateBlobs(inputModel.Image, parameters, out var visionObjs);
        visionObjectSets.RegisterRange(visionObjs, inputModel.Roi);
        // Each ROI result checks its own blob count against ExpectedMin and ExpectedMax before any
        // merging.
        return new ProcessRangeResult<uint>(ProcessType, result.ToBgrImage(), 
            parameters.ExpectedMin, parameters.ExpectedMax, (uint)visionObjs.Count, 
            visionObjs, $"Object count: {visionObjs.Count}");
    }
}
