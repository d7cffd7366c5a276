/*
 * Measures vertical disparity in one ROI. It turns the field of view and image height into a pixel
 * size in meters, then passes that with the optional threshold and the image distance to
 * VerticalDisparityCalculator.Process. The returned measurements and annotated Mat become a range
 * result checked against 0 to MaxAllowedDisparityMilliradians. The measurements also go out as
 * vision objects on the ROI and as a text summary.
 */
using System.Runtime.Versioning;
using System.Text;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Utilities;
using IProcessResult = GALMEZA.Vision.Core.Interfaces.IProcessResult;

namespace GALMEZA.Vision.Core.Processing.Process.VerticalDisparity;

[SupportedOSPlatform("Windows")]
public class VerticalDisparityProcessor : RoiSeparableImageProcessorBase<VerticalDisparityParameters>
{
    public override bool IsSingleRoiProcess => true;
    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => true;

    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;
    
    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, VerticalDisparityParameters parameters, out VisionObjectSets visionObjectSet)
    {
        ImageRoiModel<Bgr, byte> roiModel = roiInput.SourceModel;
        visionObjectSet = new VisionObjectSets();
        
        Mat inputMat = roiModel.Image.Mat;
        // Null means no binarization; otherwise the int threshold is narrowed to a byte.
        byte? threshold = parameters.ApplyBinaryThreshold ? (byte)parameters.Threshold : null;

        // The double-by-int division keeps fractions: 0.1 m over 2160 px is about 4.63e-5 m per
        // pixel.
        double verticalPixelSize = parameters.VerticalFieldOfViewMeters / parameters.TotalHeightResolution;
        
        (VerticalDisparityResult result, Mat output) = VerticalDisparityCalculator.Process(
            inputMat, 
            threshold,
            verticalPixelSize,
            parameters.ImageDistanceMeters
        );
        
        visionObjectSet.RegisterRange(GenerateVisionObjects(result), roiModel.Roi);
        
        // tryShareData true shares the pixel buffer with output instead of copying it.
        Emgu.CV.Image<Bgr, byte> outputImage = output.ToImage<Bgr, byte>(tryShareData: true);
        // The summary gets the configured limit so it can show the allowed value next to the
        // measured disparity.
        string details = GetDetails(result, parameters.MaxAllowedDisparityMilliradians);
        
        return new ProcessRangeResult<double>(
            processType: ProcessType.VerticalDisparity,
            image: outputImage,
            min: 0,
            max: parameters.MaxAllowedDisparityMilliradians,
            value: result.DisparityMilliradians,
            details: details);
    }
    
    /// <summary>
    /// Offset and disparity values are carried in AngleInfo; the meter offset is scaled by 1000 to
    /// millimeters, so 0.0012 m shows as 1.2.
    /// </summary>
    private static List<VisionObject> GenerateVisionObjects(VerticalDisparityResult result)
    {
        List<VisionObject> results =
        [
            new VisionObject(0, "P4.Y", new PointYInfo(result.P4y)),
            new VisionObject(1, "P6.Y", new PointYInfo(result.P6y)),
            new VisionObject(1, "Pixel/meter Relation", new PixelToMetersInfo(result.PixelToMeters)),
            new VisionObject(2, "Vertical offset (px)", new AngleInfo(result.VerticalOffsetPixels)),
            new VisionObject(3, "Vertical offset (mm)", new AngleInfo(result.VerticalOffsetMeters * 1000.0)),
            new VisionObject(4, "Disparity (mrad)", new AngleInfo(result.DisparityMilliradians)),
        ];
        return results;
    }

    private static string GetDetails(VerticalDisparityResult result, double maxAllowed)
    {
        StringBuilder details = new StringBuilder();
           
        details.AppendLine($"P4y: ({result.P4y:F1})");            
        details.AppendLine($"P6y: ({result.P6y:F1})");
        details.AppendLine($"Pixel/meters Relation: ({result.PixelToMeters:F8}");
        // The +0.00;-0.00 format always prints a sign: 0.5 px gives "+0.50" and -0.5 gives
        // "-0.50".
        details.AppendLine($"Vertical offset: {result.VerticalOffsetPixels:+0.00;-0.00} px  ({result.VerticalOffsetMeters * 1000.0:+0.000;-0.000} mm)"); 
        details.AppendLine($"Max allowed: {maxAllowed:F3} mrad");
        details.AppendLine($"Disparity: {result.DisparityMilliradians:F4} mrad");
        
        return details.ToString();
    }
}
