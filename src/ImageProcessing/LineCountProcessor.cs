/*
 * Counts the lines that fast line detection finds in a configured color inside each ROI, then
 * merges the per-ROI results into one range result. The minimum and maximum come from the
 * parameters for each ROI and from the first ROI result after merging. The count is checked
 * against that range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class LineCountProcessor : RoiSeparableImageProcessorBase<LineCountParameters>
{
    public override bool IsSingleRoiProcess => false;
    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => true;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.OriginalImage;

    protected override IProcessResult MergeRoiResults(ICollection<IProcessResult> procResults, IProcessModel processModel, LineCountParameters parameters, Image<Bgr, byte> resImage, List<VisionObject> visionObjects)
    {
        // With no ROI results there is no range to copy, so this throws instead of returning a
        // result.
        if (!procResults.Any()) { throw new InvalidOperationException("No results found."); }

        var firstResult = procResults.First();
        // Only the first result's type is checked, and its Min and Max are used for the merged
        // result.
        if (firstResult is not ProcessRangeResult<uint> roiResult)
        {
            // The error result carries the source image, not the merged resImage.
            return GetErrorProcessResult("Could not merge roi separable results. Expected range result.", Source.ToBgrImage());
        }
        // The count is the size of the merged visionObjects list, not the per-ROI count values.
        return new ProcessRangeResult<uint>(ProcessType, resImage, roiResult.Min, roiResult.Max, (uint)visionObjects.Count, visionObjects, $"Object count: {visionObjects.Count}");
    }
    protected override ProcessRangeResult<uint> RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, LineCountParameters parameters, out VisionObjectSets visionObjects)
    {
        var (_, sourceModel, _, _, _) = roiInput;
        visionObjects = new VisionObjectSets();
        // The same foundLines list is both registered with the ROI and counted for this ROI's
        // result.
        var mat = GALMEZAImaging.FastLineDetection(sourceModel.Image.Mat, parameters.LineColor, parameters, out var foundLines);
        visionObjects.RegisterRange(foundLines, sourceModel.Roi);
        return new ProcessRangeResult<uint>(ProcessType, mat.ToImage<Bgr, byte>(), parameters.MinCount,
            parameters.MaxCount, (uint)foundLines.Count, details: $"Object Count: {visionObjects.Count}.");
    }
}
