/*
 * Runs the rectangle distortion measurement on a single ROI. It reads the parameters, passes the
 * ROI image and an optional byte threshold to RectangleDistortionCalculator.Process, and turns the
 * returned grid points, angles and annotated Mat into a range result. The result's value is the
 * largest measured angle, judged against 0 to MaxDistortionAngle. The points and angles are also
 * registered as vision objects on the ROI.
 */
using System.Drawing;
using System.Runtime.Versioning;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Serialization;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Text;

using Emgu.CV;
using Emgu.CV.Structure;

using static GALMEZA.Vision.Core.Processing.Distortion.ImageDistortionMeasurement;
using IProcessResult = GALMEZA.Vision.Core.Interfaces.IProcessResult;

namespace GALMEZA.Vision.Core.Processing.Process.Distortion;

[SupportedOSPlatform("Windows")]
public class RectangleDistortionProcessor : RoiSeparableImageProcessorBase<RectangleDistortionParameters>
{
    public override bool IsSingleRoiProcess => true;
    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => true;

    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;
    
    protected override IProcessResult RunProcessPerRoi(
        RoiProcessingInput<Bgr, byte> roiInput,
        RectangleDistortionParameters parameters,
        out VisionObjectSets visionObjectSet
    )
    {
        ImageRoiModel<Bgr, byte> roiModel = roiInput.SourceModel;
        visionObjectSet = new VisionObjectSets();

        Mat inputMat = roiModel.Image.Mat;

        bool binarize = parameters.ApplyBinaryThreshold;
        int threshold = parameters.Threshold;
        double maxAngle = parameters.MaxDistortionAngle;
        
        // A null threshold tells the calculator not to binarize; with binarize on and Threshold
        // 128 it receives 128.
        byte? byteThreshold = binarize 
            ? (byte)threshold 
            : null;

        (RectangleDistortionGridPoints points, RectangleDistortionAngles angles, Mat output) =
            Vision.Core.Processing.Distortion.RectangleDistortionCalculator.Process(inputMat, byteThreshold);

        // Sharing the Mat's buffer avoids a copy, so the output image reflects that Mat's pixels.
        Emgu.CV.Image<Bgr, byte> outputImage = output.ToImage<Bgr, byte>(tryShareData: true);

        // The largest of the measured angles becomes the result value that is compared with the
        // configured maximum.
        double maxDistortionAngle = angles.GetMaxValue();
        visionObjectSet.RegisterRange(GenerateVisionObjects(points, angles), roiModel.Roi);
        string details = GetDetailsFromProcess(points, angles, maxDistortionAngle);
        
        return new ProcessRangeResult<double>(
            processType: ProcessType.RectangleDistortion,
            image: outputImage,
            min: 0.0,
            max: maxAngle,
            value: maxDistortionAngle,
            details: details
        );
    }

    /// <summary>
    /// Produces one line with the angle to three decimals, e.g. 1.23456 gives "Max angle: 1.235º".
    /// </summary>
    private static string GetDetailsFromProcess(RectangleDistortionGridPoints grid, RectangleDistortionAngles angles, double maxAngle)
    {
        StringBuilder detailsSb = new StringBuilder();

        detailsSb.AppendLine($"Max angle: {maxAngle:F3}º");
        
        return detailsSb.ToString();
    }
    
    /// <summary>
    /// Points take indices 0 to n-1 and angles start at n+1; with four points in P, the first angle
    /// gets index 5.
    /// </summary>
    private static List<VisionObject> GenerateVisionObjects(RectangleDistortionGridPoints grid, RectangleDistortionAngles angles)
    {
        List<VisionObject> result = [];

        for (int pointIndex = 0; pointIndex < grid.P.Length; pointIndex++)
        {
            string label = RectangleDistortionGridPoints.GetLabel(pointIndex);
            result.Add(new VisionObject(pointIndex, label, new PointFInfo(grid.P[pointIndex])));
        }

        double[] angleValues = angles.GetArray();
        for (int angleIndex = 0; angleIndex < angleValues.Length; angleIndex++)
        {
            string label = RectangleDistortionAngles.GetLabel(angleIndex);
            result.Add(new VisionObject(grid.P.Length + angleIndex + 1, label, new AngleInfo(angleValues[angleIndex])));
        }

        return result;
    }
}
