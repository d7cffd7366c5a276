/*
 * Measures what share of a single ROI's pixels fall inside an HSV color range and reports it as an
 * area percentage. RunProcessPerRoi builds the ranges, may alter them, filters the ROI image and
 * passes the filtered image and the detection counts to GenerateResult. GenerateResult gets the
 * percentages from GetResultsFromHSVprocessing. When an exclusion range is enabled, excluded
 * pixels are taken out of the denominator, so the percentage covers only the pixels that were not
 * excluded.
 */
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class BlobColorProcessor : RoiSeparableImageProcessorBase<BlobColorParameters>
{
    public override int DecimalsToRoundObjectData => 3;
    
    public override bool IsSingleRoiProcess => true;

    public override bool IsObjectManagerRequired => true;
    
    public override bool PreserveObjectIndexProperty => false;

    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        BlobColorParameters parameters,  out VisionObjectSets visionObjects)
    {
        var inputModel = roiInput.SourceModel;
        visionObjects = new VisionObjectSets();
        var ranges = parameters.ColorRange.GetHSVranges(); 
        // When InvertHueRange is set, InvertOnSingleRange alters the ranges in place before
        // filtering, so the filter and the reported result both use the altered ranges.
        if (parameters.InvertHueRange) ranges.InvertOnSingleRange();
        // Null when exclusion is disabled, so the filter receives no exclusion range.
        var excludeRange = parameters.ExcludeColorRangeEnabled ? parameters.ColorRangeToExclude.GetHSVranges() : null;
        var result = inputModel.Image.Mat.FilterImageByColor(ranges,
            out var detectionResult, ColorValidRangeType.InsideRange, excludeRange);
        return GenerateResult(inputModel, parameters, ranges, result.ToImage<Bgr, byte>(), detectionResult);
    }

    private new ProcessColorResult GenerateResult(ImageRoiModel<Bgr, byte> inputModel,
        BlobColorParameters parameters, HSVRange ranges,
        Image<Bgr, byte> result, HSVDetectionResult detectionResult)
    {
        GetResultsFromHSVprocessing(inputModel, parameters, detectionResult, out var areaResult, out var details);
        var excludeRange = parameters.ExcludeColorRangeEnabled ? parameters.ColorRangeToExclude.GetHSVranges() : null;
        return new PercentageProcessColorResult(ProcessType, result.ToBgrImage(),
            ranges, areaResult, excludeRange, details: details);
    }

    private static void GetResultsFromHSVprocessing(ImageRoiModel<Bgr, byte> inputModel,
        BlobColorParameters parameters, HSVDetectionResult detectionResult,
        out AreaPercentageResult areaResult, out string details)
    {
        // The threshold is rounded to four decimals, the same precision as the measured
        // percentages it is paired with.
        var thAreaPercentage = Math.Round(parameters.AreaPercentage, 4);
        var matchPixelCount = detectionResult.PixelsCount;
        // The denominator is the whole ROI image area; for example, a 40 by 25 ROI gives 1000
        // pixels.
        var totalPixelCount = inputModel.Image.Width * inputModel.Image.Height;
        double matchPercentage;

        if (!parameters.ExcludeColorRangeEnabled)
        {
            matchPercentage = GetRegionPercentage(matchPixelCount, totalPixelCount);
            details = $"Matched Area: {matchPercentage}%";
            areaResult = new AreaPercentageResult(matchPercentage, thAreaPercentage);
        }
        else
        {
            var excludedPixelsCount = detectionResult.ExcludedPixelsCount;
            var excludedPercentage = GetRegionPercentage(excludedPixelsCount, totalPixelCount);
            var matchPercentageWRejection = GetRegionPercentage(matchPixelCount, totalPixelCount); 
            // Worked example: with 1000 pixels, 500 excluded and 250 matched, the share without
            // rejection is 25%. With rejection it is 250 * 100 / 500 = 50%, and that 50% is the
            // value paired with the threshold in AreaPercentageResult.
            matchPercentage = GetRegionPercentage(matchPixelCount, totalPixelCount - excludedPixelsCount);
            areaResult = new AreaPercentageResult(matchPercentage, thAreaPercentage, true, excludedPercentage, matchPercentageWRejection);
            details = $"Matched area no rejection: {matchPercentageWRejection}%, w/rejection: {matchPercentage}%";
        }
    }

    private static double GetRegionPercentage(int validPixelCount, int totalPixelCount)
    {
        // Multiplying by 100.0 makes the division floating point, so integer counts are not
        // truncated, and the result is rounded to four decimals: 1 of 3 pixels gives 33.3333. A
        // zero denominator gives Infinity, or NaN when the count is also zero.
        return Math.Round((validPixelCount * 100.0) / totalPixelCount, 4);
    }
}
