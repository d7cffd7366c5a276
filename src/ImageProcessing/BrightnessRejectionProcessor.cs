/*
 * Counts the pixels in a single ROI whose intensity lies between MinValue and MaxValue, and judges
 * that count against an allowed range from zero up to MaxPixelCount. The image returned by
 * FilterByIntensity becomes the result image, and no vision objects are produced.
 */
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Core.Utilities;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class BrightnessRejectionProcessor : RoiSeparableImageProcessorBase<BrightnessRejectionParameters>
{
    public override bool IsSingleRoiProcess => true;

    public override bool IsObjectManagerRequired => false;

    public override bool PreserveObjectIndexProperty => false;

    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        BrightnessRejectionParameters parameters, out VisionObjectSets visionObjectSets)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSets = new VisionObjectSets();
        var result = inputModel.Image.Mat.FilterByIntensity(parameters.MinValue, parameters.MaxValue,
            out var detectionResult);
        return GenerateProcessResult(parameters, result, detectionResult);
    }

    private IProcessResult GenerateProcessResult(BrightnessRejectionParameters parameters, Mat result, ImageIntensityResult detectionResult)
    {
        var matchPixelCount = detectionResult.PixelsCount;
        // The lower bound is fixed at zero, so only MaxPixelCount limits the count. For example,
        // with MaxPixelCount 50 a count of 120 falls outside the range, while 30 lies inside it.
        return new ProcessRangeResult<int>(ProcessType, result.ToImage<Bgr, byte>(), 0, parameters.MaxPixelCount,
            matchPixelCount, details: $"Matched Pixel Count: {matchPixelCount}");
    }
}
