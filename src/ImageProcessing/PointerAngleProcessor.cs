using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing.Helpers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Drawing.Drawing2D;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Exceptions;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Represents an image processing operation that calculates the angle of a detected pointer relative to a center
/// reference using annulus and circle ROIs. this processor is specific too `packaging quality` and is not generalizable.
/// </summary>
/// <remarks>
/// PointerAngleProcessor uses Hough transform-based analysis to locate the pointer's central line within an
/// annulus ROI, retrieves the center reference from a circle ROI, and computes the angle difference between the pointer and the
/// center. The processor requires the annulus ROI to be defined and will throw an exception if it is missing; when the circle ROI
/// is missing, only the pointer line is reported. An exception is also thrown if the previous step result is not set.
/// Results include the detected angle, pointer line, chaplet center, and misalignment angles.
/// </remarks>
[SupportedOSPlatform("Windows")]
public class PointerAngleProcessor : PointerProcessorBase<PointerAngleParameters>
{
    /// <summary>
    /// These names label the registered vision objects; later steps may look them up by name.
    /// </summary>
    public const string PointerLineFoundName = "Pointer Line";
    public const string ChapletCenterName = "Chaplet Center";
    public const string PreviousPointerLineName = "Previous Pointer Line";
    public const string PointerCenterName = "Pointer Center";
    public const string ChapletAlignedLineName = "Chaplet Aligned Line";
    public const string ActualPointerLineName = "Actual Pointer Line";
    /// <summary>
    /// Applied both to the angle results and to the stored object data, so both round to the same
    /// precision.
    /// </summary>
    private const int _decimalsToRound = 5;
    private static readonly Color _chapletCenterColor = Color.YellowGreen;
    private static readonly Color _pointerBasePointColor = Color.LimeGreen;
    private static readonly Color _actualPointerLineColor = Color.Magenta;
    private static readonly Color _zeroDegreesPointerLineColor = Color.Cyan;

    public MisalignmentAngleResults Results { get; private set; }

    /// <summary>
    /// With DisplayLines on, data outside the ROI is painted so the overlay lines stay visible;
    /// otherwise the ROI's own mask setting applies.
    /// </summary>
    public override DataOutsideRoiCondition ProcessRoiCondition => Parameters.DisplayLines ? DataOutsideRoiCondition.FullSize : ProcessModel.Roi.MaskAplication;
    public override string LineName => PointerLineFoundName;
    public override int DecimalsToRoundObjectData => _decimalsToRound;
    public override bool PreserveObjectIndexProperty => false;

    protected override IProcessResult GetProcessResult(IProcessModel processModel, PointerAngleParameters parameters)
    {
        //Gets pointer data
        var pointerRoi = GetFirstOrDefaultRoiDefinition(ShapeType.Annulus);
        if (pointerRoi == null)
        {
            throw new InvalidOperationException("Could not find any annulus ROI needed for pointer.");
        }
        // The pointer line is detected on the preprocessed image without a Canny step, unlike
        // CenterLineProcessor.
        var pointerImage = GetPointerData(processModel, parameters, pointerRoi, out var pointerLineFound, out VisionObjectSet pointerLineFoundObj);
        VisionObjectSets.Register(pointerLineFoundObj);
        ImageRoiModels.AddModel(pointerRoi, pointerImage);

        var chapletRoi = GetFirstOrDefaultRoiDefinition(ShapeType.Circle);
        // Without a circle ROI there is no angle reference, so only the detected pointer line is
        // reported as a pass.
        if (chapletRoi == null)
        {
            return GetCurrentProcessResult(true, details: "Pointer Line found.");
        }

        //Gets previous result line
        if (parameters.StepId.HasValue == false) 
            throw new InvalidOperationException("Vision previous step result is not set.");

        var vstepId = parameters.StepId.Value;

        // The reference line comes from an earlier step's result, which must be exactly one
        // LineInfo object.
        var previousPointerLine = GetPreviousResultLine(VisionObjectManager, vstepId);
        var previousPointerLineInfo = new LineInfo(previousPointerLine);
        VisionObject previousPointerLineVobj = new VisionObject(0, PreviousPointerLineName, previousPointerLineInfo);
        VisionObjectSets.Register(previousPointerLineVobj);

        // Adds chaplet center as a new result.
        var chapletCenter = RetrieveChapletData(processModel, chapletRoi, out var chapletImageRoi); //Chaplet Image
        // Radius 1 turns the center point into a circle shape purely so it can be registered and
        // drawn.
        var chapletCenterInfo = new CircleInfo(new CircleF(chapletCenter, 1));
        VisionObject chapletCenterVobj = new VisionObject(0, ChapletCenterName, chapletCenterInfo);
        VisionObjectSets.Register(chapletCenterVobj);
        ImageRoiModels.AddModel(chapletRoi, chapletImageRoi);

        //Calculates misalignment angles
        Results = CalculateMisalignmentAngle(pointerLineFound, previousPointerLine, chapletCenter);

        //Generates angle result vision objects
        var visionObjects = GenerateVisionObjects(Results);
        VisionObjectSets.RegisterRange(visionObjects);

        // Relies on Results having been set just above.
        return GenerateCompletedProcessResult();
    }

    /// <summary>
    /// Generates a composite image containing the processed pointer data, including the detected pointer line and results.
    /// </summary>
    /// <param name="processModel">The model containing the configuration for region-of-interest (ROI) definitions and masking options.</param>
    /// <param name="parameters">The parameters used for Hough line detection, including thresholding and edge detection options.</param>
    /// <param name="pointerRoi">The ROI definition specifying the area of the image to analyze for the pointer line.</param>
    /// <param name="pointerLineFound">When the method returns, contains the detected pointer line as a <see cref="LineSegment2D"/>.</param>
    /// <param name="pointerLineFoundObj">When the method returns, contains a <see cref="VisionObjectSet"/> with vision objects representing the pointer line.</param>
    /// <returns>
    /// An <see cref="Image{TColor, TDepth}"/> object representing the composite image with the processed pointer data and annotations.
    /// </returns>
    private Image<Bgr, byte> GetPointerData(IProcessModel processModel, IHoughLinesParameters parameters, IRoiDefinition pointerRoi, out LineSegment2D pointerLineFound, out VisionObjectSet pointerLineFoundObj)
    {
        var pointerRoiImgSource = GetRoiPreprocessedImage(processModel, pointerRoi);
        return GetCenterLine(parameters, pointerRoi, pointerRoiImgSource, out pointerLineFound, out pointerLineFoundObj);
    }
    
    /// <summary>
    /// Retrieves the line segment of a result from a previous image processing step identified by its unique step identifier.
    /// </summary>
    /// <param name="vObjectManager">A manager that provides access to VisionObjectSets from previous processing steps.</param>
    /// <param name="vstepId">The unique identifier of the previous processing step</param>
    /// <returns>A <see cref="LineSegment2D"/> representing the previous result line</returns>
    private static LineSegment2D GetPreviousResultLine(IReadableVisionObjectManager vObjectManager, int vstepId)
    {
        // Presumably fills prevObjects from the given step id or throws; zero objects or several
        // objects are both rejected below.
        ValidatePreviousResultAndGetVObjects(vObjectManager, vstepId, out var prevObjects);
        if (prevObjects.Count != 1)
        {
            throw new InvalidOperationException($"Only one result is expected from step id '{vstepId}', verify the selected result is correct.");
        }
        var prevInfoPointerLine = prevObjects[0].ShapeInfo as LineInfo;
        if (prevInfoPointerLine == null)
        {
            throw new InvalidOperationException($"Info result type from step id '{vstepId}' is not a LineInfo type.");
        }
        return new LineSegment2D(prevInfoPointerLine.P1, prevInfoPointerLine.P2);
    }

    /// <summary>
    /// Retrieves data of the chaplet by processing the specified region of interest and returning the center coordinates of the detected chaplet.
    /// </summary>
    /// <param name="processModel">The process model containing the pipeline configuration and region of interest information needed for image preprocessing.</param>
    /// <param name="chapletRoi">The region of interest (ROI) to focus on within the processed image.</param>
    /// <param name="chapletRoiImg">When this method returns, contains the processed image of the specified Region of Interest (ROI),
    /// showing the detected chaplet's exact center coordinates marked with a yellow-green dot.
    /// </param>
    /// <returns>The center point of the detected chaplet object, adjusted with the Region of Interest (ROI) offset.</returns>
    /// <exception cref="InvalidOperationException">Thrown when no object is detected.</exception>
    private Point RetrieveChapletData(IProcessModel processModel, IRoiDefinition chapletRoi, out Image<Bgr, byte> chapletRoiImg)
    {
        // A 3-pass dilatation is added only when the process has none, so a user-configured
        // dilatation is never doubled.
        List<IPreprocessModel> chapletPreprocessModels = [];
        if (!HasMorphologicalPreprocess(processModel, MorphologicalOperation.Dilatation))
        {
            chapletPreprocessModels.Add(GenerateMorphologicalPreprocess(MorphologicalOperation.Dilatation, 3));
        }
        chapletRoiImg = GetRoiPreprocessedImage(processModel, chapletRoi, chapletPreprocessModels);

        //Format source
        var matSource = chapletRoiImg.Mat;

        //Process source
        Point detectedCenter = RetrieveBiggestObject(ref matSource).Center;

        //Image to object point
        GALMEZAImaging.DrawCircle(ref chapletRoiImg, detectedCenter, 3, _chapletCenterColor, -1);

        //Adjust to object point to source
        Point roiOffset = ROIUtilities.GetRoiOffset(chapletRoi);
        detectedCenter = GeometryUtilities.ApplyPointOffset(detectedCenter, roiOffset);
        return detectedCenter;
    }

    private static IShapeInfo RetrieveBiggestObject(ref Mat source, bool applyCanny = false, bool addIndices = false)
    {
        //Process source
        List<VisionObject> chapletObjects = GALMEZAImaging.GetBlobDetectedInfo(ref source, applyCanny, 3, 50, 100, false, addIndices);

        // An empty detection throws instead of failing the step, so a missing chaplet aborts the
        // process.
        if (chapletObjects.Count < 1)
        {
            throw new InvalidOperationException($"At least one object is expected while looking for angle reference object. Found: {chapletObjects.Count}.");
        }

        //Get the object with the biggest area
        return chapletObjects.MaxBy(bi => bi.ShapeInfo.Area).ShapeInfo;
    }

    private static MisalignmentAngleResults CalculateMisalignmentAngle(LineSegment2D pointerLineFound, LineSegment2D previousPointerLine, Point chapletFigureCenter)
    {
        //Calculates the angle between the reference line and the pointer line
        var calculator = new MisalignmentAngleCalculator(pointerLineFound, previousPointerLine, chapletFigureCenter);
        var res = calculator.Compute();
        // Rounding happens here so the reported angle and the stored geometry round to the same 5
        // decimals.
        res.ApplyRound(_decimalsToRound);
        return res;
    }

    private static List<VisionObject> GenerateVisionObjects(MisalignmentAngleResults results)
    {
        if (results == null)
        {
            throw new ArgumentNullException(nameof(results));
        }

        // All three objects use index 0; they are told apart by name, since
        // PreserveObjectIndexProperty is false.
        return
        [
            new VisionObject(0, ChapletAlignedLineName, new LineInfo(results.ZeroDegreesLine)),
            new VisionObject(0, ActualPointerLineName, new LineInfo(results.ActualPointerLine)),
            new VisionObject(0, PointerCenterName, new CircleInfo(new CircleF(results.LinesIntersection, 1))),
        ];
    }

    private IProcessResult GenerateCompletedProcessResult()
    {
        var calculatedAngle = Results.AngleDifference;
        var pcsResImage = GetCurrentImageResult();
        //Only tailored for packaging process: when debugging, user will select to see the resulting lines drawn onto the source image 
        if (Parameters.DisplayLines)
        {
            // The lines are drawn only onto the reported image; the registered objects are the
            // same either way.
            DrawPointerResultsIntoImage(ref pcsResImage, Results);
        }

        var pointerResMessage = $"Angle found: {calculatedAngle}º";
        List<VisionObject> visionObjects = VisionObjectSets.GetOffsetedVisionObjectList();
        // Pass/fail is the rounded angle difference checked against MinAngle and MaxAngle.
        return new ProcessRangeResult<double>(ProcessType, pcsResImage, Parameters.MinAngle, Parameters.MaxAngle, calculatedAngle, visionObjects, pointerResMessage);
    }

    /// <summary>
    /// Overlays the detected pointer base, actual pointer line, and zero-degree reference line
    /// onto the specified image, using color-coded markers for visual distinction and debugging.
    /// May cause rotation distortion when calculated from a thinner object (like a Center Hough Line) than the actual pointer.
    /// </summary>
    /// <param name="source">
    /// The target image where the overlay will be drawn. The image is modified by reference.
    /// </param>
    /// <param name="results">
    /// The computed misalignment angle results, containing the pointer line, intersection point,
    /// and zero-degree reference line.
    /// </param>
    private static void DrawPointerResultsIntoImage(ref Image<Bgr, byte> source, MisalignmentAngleResults results)
    {
        //It MAY cause some rotation distortion due to the pointer center line being calculated from an intermediate/thinner object than the actual pointer. But for debugging purposes, it may be helpful to see the lines drawn onto the sample after calculation.
        GALMEZAImaging.DrawCircle(ref source, results.LinesIntersection, 4, _pointerBasePointColor, -1);
        // Lines are drawn 2 px wide with the base point radius 4, so the base point stays visible
        // at the line end.
        GALMEZAImaging.DrawLine(ref source, results.ActualPointerLine.P1, results.ActualPointerLine.P2, _actualPointerLineColor, 2);
        GALMEZAImaging.DrawLine(ref source, results.ZeroDegreesLine.P1, results.ZeroDegreesLine.P2, _zeroDegreesPointerLineColor, 2);
    }
}
