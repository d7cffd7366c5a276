/*
 * Finds the inner corners of a chessboard pattern in a single ROI, turns them into point vision
 * objects and derives a tile count from the number of corners. The expected count serves as both
 * minimum and maximum, so only an exact match lies in the range.
 */
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Interfaces; 

using GALMEZA.Vision.Models.ProcessResults;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class ChessboardTilesCountProcessor : RoiSeparableImageProcessorBase<ChessboardTilesCountParameters>
{
    public override bool IsSingleRoiProcess => true;

    public override bool IsObjectManagerRequired => false;
    
    public override bool PreserveObjectIndexProperty => true;
    
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        ChessboardTilesCountParameters parameters, out VisionObjectSets visionObjectSet)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSet = new VisionObjectSets();
        var circleRadius = parameters.CircleRadius;
        var expectedCols = parameters.ExpectedColumns;
        var expectedRows = parameters.ExpectedRows;
        // Chessboard pattern size needs 1 less row and column than actual chessboard.
        var correctedCols = expectedCols - 1;
        var correctedRows = expectedRows - 1;
        
        var image = inputModel.Image;
        // For example, 8 columns by 8 rows gives 64.
        var expectedTilesCount = expectedCols * expectedRows;    
        var result = image.Mat.FindChessboardCorners(new Size(correctedCols, correctedRows),
            out var patternFound, out var corners, circleRadius).ToImage<Bgr, byte>();
        // An R by C board has (R-1)(C-1) inner corners, and (R-1)(C-1) + R + C - 1 = R*C, so a
        // full detection reproduces the expected count: 8 by 8 gives 49 + 8 + 8 - 1 = 64. With no
        // corners found the count is R + C - 1, which is 15 for 8 by 8.
        var chessTilesCount = corners.Count + expectedRows + expectedCols - 1;
        visionObjectSet.RegisterRange(GenerateCornerVisionObjects(corners), inputModel.Roi);
        var details = $"Chessboard tiles count: {chessTilesCount}. Corners count: {corners.Count}";
        return new ProcessRangeResult<int>(ProcessType, result,
            expectedTilesCount, expectedTilesCount, chessTilesCount, details: details);
    }

    /// <summary>
    /// Each object's index is the corner's position in the list and its name is Corner_ followed by
    /// that index. An empty list yields no objects.
    /// </summary>
    private static List<VisionObject> GenerateCornerVisionObjects(List<Point> corners)
    {
        var visionObjects = new List<VisionObject>();
        for (int i = 0; i < corners.Count; i++)
        {
            var cornerShape = new PointInfo(corners[i]);
            var vObject = new VisionObject(i, $"Corner_{i}", cornerShape);
            visionObjects.Add(vObject);
        }
        
        return visionObjects;
    }
}
