/*
 * Counts the pixels inside an HSV color range in each ROI and judges the count against
 * MaxPixelCount through a MaxPixelCountResult. Unlike the area-percentage processor, it has no hue
 * inversion or exclusion range. The count is absolute rather than a share of the ROI area.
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
public class ColorRejectionProcessor : RoiSeparableImageProcessorBase<ColorRejectionParameters>
{
    public override bool IsSingleRoiProcess => false; 

    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => false;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        ColorRejectionParameters parameters, out VisionObjectSets visionObjectSets)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSets = new VisionObjectSets();
        var ranges = parameters.ColorRange.GetHSVranges(); 
        // FilterImageByColor receives only the ranges, so the range type and any exclusion come
        // from its defaults.
        var result = inputModel.Image.Mat.FilterImageByColor(ranges,
            out var detectionResult).ToImage<Bgr, byte>();
        return GenerateResult(parameters, ranges, result, detectionResult);
    }

    private IProcessResult GenerateResult(ColorRejectionParameters parameters,
        HSVRange ranges, Image<Bgr, byte> result, HSVDetectionResult? detectionResult)
    {
        var maxPixelCount = parameters.MaxPixelCount;
        var inspPixelCount = detectionResult.PixelsCount;
        var pixelCountResult = new MaxPixelCountResult(inspPixelCount, maxPixelCount);
        var details = $"Matched pixel count: {inspPixelCount}";
        // The ranges used for filtering travel with the result, together with the filtered image
        // and the count check.
        return new ColorRejectionProcessResult(ProcessType, result.ToBgrImage(), ranges, 
            pixelCountResult, details: details); 
    }
}
