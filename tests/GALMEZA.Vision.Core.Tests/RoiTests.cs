/*
 * Drives the vision library's ROI handling the way a caller does. Models and images come from
 * TestSupport and are run through ImagePreProcessing or ImageMultiPreprocessor, and single pixels
 * of the result show which region the preprocess chain changed. Other tests call the mask,
 * crop-merge and ROI-definition helpers directly, along with the resize and drag utilities that
 * clamp an edit to its limits. Most tests build their own images and models; only InvertChain is
 * shared. An ImageMultiPreprocessor must have Initialize called before PreprocessImage.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Factories;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.ImagePreprocessing;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using Xunit;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Preprocess chains over the ROIs of a model, ROI definitions, masks and crops, and ROI editing as a designer calls it.
/// </summary>
public class RoiTests
{
    /// <summary>
    /// A Bitwise preprocess left at the catalogue's default parameters. The tests expect it to
    /// invert each channel, so 50 becomes 205 and 0 becomes 255.
    /// </summary>
    private static readonly List<IPreprocessModel> InvertChain = [PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.Bitwise)];

    /// <summary>NOT, then AND 15: 50 becomes 205 &amp; 15 = 13 (the other order would give 253).</summary>
    private static ProcessModel ChainModel(DataOutsideRoiCondition condition, params IRoiDefinition[] rois)
    {
        // Uses a 100x100 image with all three channels at 50, so Blue, Green and Red read alike
        // and any channel shows the chain's effect.
        var model = TestSupport.CreateProcessModel(ProcessType.BrightnessRejection, TestSupport.Filled(100, 100, new MCvScalar(50, 50, 50)));
        // Replaces the empty-ROI RoiData that CreateProcessModel fills in, so the chain runs over
        // these ROIs under the given outside condition.
        model.Roi = new RoiData(rois, condition);
        // The first entry is the same model object held in InvertChain, run before the AND with 15
        // on every channel.
        model.Preprocesses = [InvertChain[0], PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.Bitwise,
            new() { ["operation"] = BitwiseOperation.AND, ["Red"] = (byte)15, ["Green"] = (byte)15, ["Blue"] = (byte)15 })];
        return model;
    }

    /// <summary>
    /// Builds a fresh image on every call, so a test that uses it twice gets two independent
    /// sources.
    /// </summary>
    private static Image<Bgr, byte> Gray50() => TestSupport.Filled(100, 100, new MCvScalar(50, 50, 50)).ToImage<Bgr, byte>();

    [Theory]
    [InlineData(DataOutsideRoiCondition.FullSize, 50)]
    [InlineData(DataOutsideRoiCondition.RoiOnlyFullSize, 0)]
    public void ChainOverTwoRoisChangesOnlyTheirPixels(DataOutsideRoiCondition condition, int outside)
    {
        // The first ROI spans x and y 10..29. The second spans x 60..89 and y 50..69. Pixels are
        // indexed [row, column], that is [y, x].
        var model = ChainModel(condition, TestSupport.Rect(10, 10, 20, 20, 1), TestSupport.Rect(60, 50, 30, 20, 2));
        // These chains run with a null service container.
        var result = ImagePreProcessing.PreProcessImage<Bgr, byte>(model, null!);
        Assert.Equal(new Size(100, 100), result.Size);
        // A pixel inside the first ROI goes through both steps: 50 to 205, then 205 & 15 = 13.
        Assert.Equal(13, result[15, 15].Blue);
        // The pixel at row 69, column 89 is the last row and column of the second ROI, and it is
        // still processed.
        Assert.Equal(13, result[69, 89].Red);
        // Pixels outside every ROI keep 50 under FullSize and become 0 under RoiOnlyFullSize,
        // which the outside parameter gives.
        Assert.Equal(outside, result[5, 5].Blue);
        Assert.Equal(outside, result[30, 30].Blue);
        // This pixel is one row below the second ROI's last row.
        Assert.Equal(outside, result[70, 89].Blue);
    }

    [Fact]
    public async Task AsyncChainCropsToTheOnlyRoi()
    {
        // RoiOnly crops the result to the ROI, and RoiData refuses RoiOnly with more than one ROI.
        var model = ChainModel(DataOutsideRoiCondition.RoiOnly, TestSupport.Rect(10, 20, 30, 40));
        var result = await ImagePreProcessing.PreProcessImageAsync<Bgr, byte>(model, null!);
        // The crop leaves out the ROI's top row and left column (RoiMaskManager.AreBoundariesInclusive is false).
        Assert.Equal(new Size(29, 39), result.Size);
        // The first and last pixels of the 29x39 crop both come out as 13, so the whole crop went
        // through the chain.
        Assert.Equal(13, result[0, 0].Green);
        Assert.Equal(13, result[38, 28].Green);
    }

    [Fact]
    public void ChainRotatesTheImageByTheRoiRotation()
    {
        var image = TestSupport.Filled(100, 100, TestSupport.Black);
        // Paints columns 70..99 and rows 0..29 white on an otherwise black image.
        new Mat(image, new Rectangle(70, 0, 30, 30)).SetTo(TestSupport.White);
        var model = TestSupport.CreateProcessModel(ProcessType.BrightnessRejection, image);
        // 90 degrees counter-clockwise: the top-right block moves to the top left
        model.Roi = new RoiData([], DataOutsideRoiCondition.FullSize, rotation: 90);
        // With no ROIs the rotation turns the whole image.
        var result = ImagePreProcessing.PreProcessImage<Bgr, byte>(model, null!);
        Assert.Equal(255, result[10, 10].Blue);
        Assert.Equal(0, result[10, 85].Blue);
    }

    [Fact]
    public void AlreadyCroppedImageRunsTheChainOnTheWholeCrop()
    {
        // A 20x20 crop created with new Image, so every pixel starts at 0.
        var crop = new ImageRoiModel<Bgr, byte>(TestSupport.Rect(10, 10, 20, 20), new Image<Bgr, byte>(20, 20));
        // No mask or further crop is applied here: the chain covers the whole crop, so even the
        // far corner [19,19] turns from 0 to 255.
        var result = ImagePreProcessing.PreprocessAlreadyCroppedImage(crop, InvertChain, null!);
        Assert.Equal(new Size(20, 20), result.Size);
        Assert.Equal(255, result[19, 19].Blue);
    }

    [Theory]
    [InlineData(ShapeType.Circle, 65, 50, 33, 33)]
    [InlineData(ShapeType.Annulus, 50, 20, 50, 40)]
    [InlineData(ShapeType.Polygon, 20, 20, 80, 80)]
    [InlineData(ShapeType.Rectangle, 60, 60, 70, 30)]
    public void MaskedRoiChainChangesOnlyTheShape(ShapeType shape, int xIn, int yIn, int xOut, int yOut)
    {
        // In each case the first point lies inside the shape and the second outside it. The circle
        // is centred on (50,50) with radius 20: (65,50) lies 15 from the centre, while (33,33)
        // lies about 24 away yet inside the 40x40 box. For the triangle, (80,80) has x + y = 160,
        // beyond the hypotenuse x + y = 100. For the annulus, (50,40) is only 10 from the centre,
        // inside the inner radius 20.
        IRoiDefinition roi = shape switch
        {
            ShapeType.Circle => new CircleRoiDefinition(new PointD(50, 50), 20),
            ShapeType.Annulus => new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 180),
            ShapeType.Polygon => new PolygonRoiDefinition([new Coordinate { X = 10, Y = 10 }, new Coordinate { X = 90, Y = 10, Position = 1 }, new Coordinate { X = 10, Y = 90, Position = 2 }]),
            _ => new RectangularRoiDefinition(new Rectangle(20, 40, 60, 20), 1, 45)
        };
        var preprocessor = new ImageMultiPreprocessor<Bgr, byte>();
        preprocessor.Initialize(Gray50(), InvertChain, new RoiData([roi], DataOutsideRoiCondition.FullSize));
        preprocessor.PreprocessImage(null!);
        // Because the outside point still falls within the crop bounds, a 50 there shows that the
        // mask, not just the crop, keeps the chain off it.
        Assert.True(roi.ToIntegerEnclosingRectangle().Contains(xOut, yOut)); // outside the shape, inside its crop
        Assert.Equal(205, preprocessor.ResultImage[yIn, xIn].Blue);
        Assert.Equal(50, preprocessor.ResultImage[yOut, xOut].Blue);
    }

    [Fact]
    public void MultiPreprocessorLeavesItsSourceAndRunsAgainAlike()
    {
        // Runs once with a single ROI and once with two, so both paths are checked.
        foreach (var rois in new[] { new[] { TestSupport.Rect(10, 10, 20, 20, 1) }, [TestSupport.Rect(10, 10, 20, 20, 1), TestSupport.Rect(60, 50, 30, 20, 2)] })
        {
            var preprocessor = new ImageMultiPreprocessor<Bgr, byte>();
            preprocessor.Initialize(Gray50(), InvertChain, new RoiData(rois, DataOutsideRoiCondition.FullSize));
            preprocessor.PreprocessImage(null!);
            // A second run must start again from Source. Inverting the 205 result a second time
            // would give 50 at [15,15] and fail the next assertion.
            preprocessor.PreprocessImage(null!);
            Assert.Equal(50, preprocessor.Source[15, 15].Blue);
            Assert.Equal((205d, 50d), (preprocessor.ResultImage[15, 15].Blue, preprocessor.ResultImage[5, 5].Blue));
        }
    }

    [Fact]
    public void ChainsAndMasksThatCannotRunAreRefused()
    {
        // PreprocessImage before Initialize throws.
        Assert.Throws<InvalidOperationException>(() => new ImageMultiPreprocessor<Bgr, byte>().PreprocessImage(null!));

        // With UsePixelValue false the AND takes a second bitmap from a file path. A path that
        // does not exist passes Initialize and only throws once PreprocessImage runs.
        var missingFile = PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.Bitwise,
            new() { ["operation"] = BitwiseOperation.AND, ["UsePixelValue"] = false, ["bitmap2"] = "/missing.png" });
        var preprocessor = new ImageMultiPreprocessor<Bgr, byte>();
        preprocessor.Initialize(Gray50(), [missingFile], new RoiData([TestSupport.Rect(10, 10, 20, 20)], DataOutsideRoiCondition.FullSize));
        Assert.Throws<InvalidOperationException>(() => preprocessor.PreprocessImage(null!));

        // A cropped result has room for one ROI only.
        Assert.Throws<InvalidOperationException>(() =>
            new RoiData([TestSupport.Rect(0, 0, 10, 10, 1), TestSupport.Rect(20, 20, 10, 10, 2)], DataOutsideRoiCondition.RoiOnly));

        var image = Gray50();
        using var maskless = new RoiMaskManager(TestSupport.Rect(0, 0, 10, 10), new Size(100, 100));
        // ApplyMask on a manager built from a plain rectangle throws.
        Assert.Throws<InvalidOperationException>(() => maskless.ApplyMask(ref image));
    }

    [Fact]
    public void ProcessedCropsArePastedBack()
    {
        var crops = new ImageRoiModelCollection<Bgr, byte>();
        // Each crop is one pixel smaller than its 21-pixel rectangle and lands at the rectangle's
        // corner plus one. The first covers x and y 11..30, so [11,11] is black while [10,10]
        // keeps 50.
        crops.AddModel(TestSupport.Rect(10, 10, 21, 21, 1), new Image<Bgr, byte>(20, 20));
        // Here the crop covers x 51..70 and y 61..70, which holds [69,69].
        crops.AddModel(TestSupport.Rect(50, 60, 21, 11, 2), new Image<Bgr, byte>(20, 10));
        var result = BitmapMergeUtilities.GetResultingImage(Gray50(), crops, DataOutsideRoiCondition.FullSize, Point.Empty);
        Assert.Equal((0d, 0d, 50d), (result[11, 11].Blue, result[69, 69].Blue, result[10, 10].Blue));
        // The crops stay with the caller: they paste again alike.
        var again = BitmapMergeUtilities.GetResultingImage(Gray50(), crops, DataOutsideRoiCondition.FullSize, Point.Empty);
        Assert.Equal((0d, 0d, 50d), (again[11, 11].Blue, again[69, 69].Blue, again[10, 10].Blue));
        // Two crops cannot be merged into a RoiOnly result, and that case throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => BitmapMergeUtilities.GetResultingImage(Gray50(), crops, DataOutsideRoiCondition.RoiOnly, Point.Empty));
    }

    [Fact]
    public void AnnulusMaskCoversTheRingWithinItsArc()
    {
        // upper half (0..180 degrees, y axis up) of the ring 20..40 around (50,50)
        var annulus = new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 180);
        var mask = RoiMaskUtilities.CreateAnnulusMask(annulus, new Size(100, 100));
        // The mask has one channel, 255 where the ring is and 0 elsewhere. [20,50] lies 30 above
        // the centre, within both the radii and the arc.
        Assert.Equal(255, mask[20, 50].MCvScalar.V0);
        Assert.Equal(0, mask[50, 50].MCvScalar.V0);
        // [80,50] lies 30 below the centre, at the right radius but in the lower half, outside the
        // arc. [5,50] lies 45 above, past the outer radius 40.
        Assert.Equal(0, mask[80, 50].MCvScalar.V0);
        Assert.Equal(0, mask[5, 50].MCvScalar.V0);

        // a full ring covers its left and right sides too
        var ring = RoiMaskUtilities.CreateAnnulusMask(new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 360), new Size(100, 100));
        // Columns 15 and 85 lie 35 left and right of the centre, at 180 and 0 degrees.
        Assert.Equal((255d, 255d), (ring[50, 15].MCvScalar.V0, ring[50, 85].MCvScalar.V0));
    }

    [Fact]
    public void RoiOnlyFullSizeCopyBlackensAllButTheRoi()
    {
        using var manager = new ImageRoiManager<Bgr, byte>(Gray50(), TestSupport.Rect(10, 20, 30, 40));
        var blackened = manager.GetImageCopy(DataOutsideRoiCondition.RoiOnlyFullSize);
        // The ROI spans x 10..39 and y 20..59. Its last row and column keep 50 in this copy, while
        // row 60 just below goes black.
        Assert.Equal(50, blackened[59, 39].Blue);
        Assert.Equal(0, blackened[60, 39].Blue);
    }

    [Theory]
    [InlineData(ShapeType.Rectangle)]
    [InlineData(ShapeType.DualRectangle)]
    [InlineData(ShapeType.Circle)]
    [InlineData(ShapeType.Annulus)]
    [InlineData(ShapeType.Point)]
    [InlineData(ShapeType.Polygon)]
    public void SearchZoneRoundTripsThroughItsCoordinates(ShapeType type)
    {
        var coordinates = type switch
        {
            ShapeType.Rectangle => ROIUtilities.GetDefaultRectangularCoordinates(),
            ShapeType.DualRectangle => ROIUtilities.GetDefaultDualRectangularCoordinates(),
            ShapeType.Circle => ROIUtilities.GetDefaultCircleCoordinates(),
            ShapeType.Annulus => ROIUtilities.GetDefaultAnnulusCoordinate(),
            ShapeType.Point => ROIUtilities.GetDefaultPointCoordinates(),
            _ => ROIUtilities.GetDefaultPolygonCoordinates()
        };
        // The definition is built from the shape's default coordinates and compared, by its
        // integer enclosing rectangle, with the shape's default definition.
        var roi = ROIUtilities.GetRoiDefinition(new SearchZone { ShapeType = type, Coordinates = coordinates.ToList() });
        Assert.Equal(type, roi.RoiType);
        Assert.Equal(ROIUtilities.GetDefaultRoiDefinition(type).ToIntegerEnclosingRectangle(), roi.ToIntegerEnclosingRectangle());
    }

    [Theory]
    [InlineData(ShapeType.Rectangle, 10, 20, 40, 30)]
    [InlineData(ShapeType.Circle, 15, 20, 30, 30)]
    public void DrawnPointsBecomeRoiCoordinates(ShapeType type, int x, int y, int width, int height)
    {
        // Worked with the drawn points (10,20) and (50,50). The rectangle takes them as corners,
        // giving 10,20,40,30. The circle is centred on their midpoint (30,35) with diameter 30,
        // the smaller of the 40 and 30 spans.
        var coordinates = RoiCoordinateFactory.Create(type, [new PointD(10, 20), new PointD(50, 50)]);
        Assert.Equal(new Rectangle(x, y, width, height), ROIUtilities.GetRoiDefinition(type, coordinates, 0).ToIntegerEnclosingRectangle());
    }

    [Fact]
    public void TooFewOrTooCloseDrawnPointsAreRefused()
    {
        // ToList enumerates the result, so the exception is caught even if Create yields lazily.
        Assert.Throws<InvalidOperationException>(() => RoiCoordinateFactory.Create(ShapeType.Rectangle, [new PointD(10, 20)]).ToList());
        // These points are 20 apart vertically but only 2 apart horizontally, and that pair is
        // also refused.
        Assert.Throws<InvalidOperationException>(() => RoiCoordinateFactory.Create(ShapeType.Rectangle, [new PointD(10, 20), new PointD(12, 40)]).ToList());
    }

    [Fact]
    public void ResizeBeyondTheParentIsClampedThenRefused()
    {
        // BoundingBox takes top, left, right, bottom in that order.
        var parent = new BoundingBox(0, 0, 100, 100);
        var box = new BoundingBox(10, 10, 50, 50);
        box.SetParent(parent);
        var model = new BoxResizeModel(box, RectangularYResizeType.Top, RectangularXResizeType.Right, false);
        // Moving the top up by 30 would reach -20 and is clamped to 0. Moving the right out by 80
        // would reach 130 and is clamped to 100. The call still returns true.
        Assert.True(RectangularResizeUtilities.ResizeItems(model, new BoxMargins(), new PointD(80, -30)));
        Assert.Equal((0d, 100d), (box.Top, box.Right));
        // With both edges already at the parent's limits, a further outward move has no room and
        // returns false.
        Assert.False(RectangularResizeUtilities.ResizeItems(model, new BoxMargins(), new PointD(5, -5)));
    }

    [Fact]
    public void CircleGrowthStopsAtTheLimits()
    {
        var circle = new CircleRoiDefinition(new PointD(50, 50), 20);
        var limits = new BoundingBox(0, 0, 100, 100);
        // A requested radius of 80 is cut to 50, the distance from the centre to each side of the
        // limits.
        Assert.True(CircleResizeUtilities.ResizeCircleRadius(circle, circle.ToCircleEnclosingBox(), limits, 80));
        Assert.Equal(50, circle.Radius);
        Assert.False(CircleResizeUtilities.ResizeCircleRadius(circle, circle.ToCircleEnclosingBox(), limits, 60));
    }

    [Theory]
    [InlineData(Radius.Inner, 35, false)]
    [InlineData(Radius.Inner, 25, true)]
    [InlineData(Radius.Outer, 28, false)]
    public void AnnulusRadiusKeepsTheMinimumGap(Radius which, double newRadius, bool accepted)
    {
        var annulus = new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 180);
        // The inner radius 35 leaves a gap of 5 and the outer 28 a gap of 8, and both are refused.
        // The inner 25 leaves 15 and is accepted.
        Assert.Equal(accepted, AnnulusResizeUtilities.ResizeRadius(annulus, annulus.ToCircleEnclosingBox(), newRadius, which, new BoundingBox(0, 0, 100, 100)));
    }

    [Fact]
    public void AnnulusAngleKeepsTheMinimumArcAndStopsAtTheLimits()
    {
        var small = new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 180);
        // An end angle of 2 is raised to 5, leaving a 5-degree arc from ThetaStart 0.
        Assert.True(AnnulusResizeUtilities.ResizeAngle(small, new AnnulusAngleResizeModel(Theta.End, 2)));
        Assert.Equal(5, small.ThetaEnd);

        // the outer circle (radius 40 around x 50) meets the left limit 20 at 138.6 degrees
        var annulus = new AnnulusRoiDefinition(new PointD(50, 50), 20, 40, 0, 90);
        var limits = new BoundingBox(0, 20, 100, 100);
        // The crossing comes from cos θ = (20 - 50) / 40 = -0.75. The accepted end angle is the
        // whole degree 138.
        Assert.True(AnnulusResizeUtilities.ResizeAngle(annulus, new AnnulusAngleResizeModel(Theta.End, 180), limits));
        Assert.Equal(138, annulus.ThetaEnd);
        // Once the end angle sits at the limit, asking for 170 is refused.
        Assert.False(AnnulusResizeUtilities.ResizeAngle(annulus, new AnnulusAngleResizeModel(Theta.End, 170), limits));
    }

    [Fact]
    public void DragStopsAtTheLimits()
    {
        var first = new DraggableBox(new BoundingBox(10, 10, 30, 30));
        var second = new DraggableBox(new BoundingBox(20, 50, 80, 40));
        // Both boxes move by one shared offset, cut to what the tightest box allows. They go up
        // 10, where the first box's top reaches 0, and right 20, where the second box's right
        // reaches 100.
        DragUtilities.DragItems([first, second], new BoundingBox(0, 0, 100, 100), new PointD(50, -50));
        Assert.Equal((0d, 30d), (first.Box.Top, first.Box.Left));
        Assert.Equal((10d, 100d), (second.Box.Top, second.Box.Right));
    }

    [Fact]
    public void RotatedRectangleLimitsAreTakenAlongItsOwnAxes()
    {
        // 20x10 at (20,45) turned 90 degrees clockwise stands at x 25..35, y 40..60: its top side (x 35) may move 65,
        // its bottom side 25, its left and right sides 40 each
        var rotated = new RectangularRoiDefinition(new Rectangle(20, 45, 20, 10), 1, 90);
        var limits = RectangleRotationUtilities.GetRotatedMaxLimits(rotated, new BoundingBox(0, 0, 100, 100));
        Assert.Equal((-20d, -20d, 80d, 80d), (limits.Top, limits.Left, limits.Right, limits.Bottom));
    }

    [Fact]
    public void EnclosingBoxSpansTheBoxesAndIntersectionBoxIsTheirOverlap()
    {
        var boxes = new IBox[] { new BoundingBox(5, 10, 40, 20), new BoundingBox(25, 30, 70, 40) };
        var enclosing = BoxUtilities.GetEnclosingBoxCopy(boxes);
        Assert.Equal((5d, 10d, 70d, 40d), (enclosing.Top, enclosing.Left, enclosing.Right, enclosing.Bottom));
        // Gives the overlap of the two boxes, in the same top, left, right, bottom order.
        var overlap = new BoundingBox(0, 0, 10, 10).GetIntersectionBox(new BoundingBox(5, 5, 15, 15));
        Assert.Equal((5d, 5d, 10d, 10d), (overlap.Top, overlap.Left, overlap.Right, overlap.Bottom));
    }

    [Theory]
    [InlineData(-1, 0, 180)]
    [InlineData(0, -1, 270)]
    public void PositiveAngleOnAnAxisIsThatHalfAxisAngle(double x, double y, double expected)
    {
        // (0,-1) gives 270 rather than -90. The comparison is to 9 decimal places.
        Assert.Equal(expected, GeometryUtilities.GetAngle(new PointD(0, 0), new PointD(x, y)), 9);
    }

    [Theory]
    [InlineData(10)]
    [InlineData(-10)]
    public void OffsetRotationTurnsTheRoiEitherWay(double rotation)
    {
        using var manager = new RoiMaskManager(new RectangularRoiDefinition(new Rectangle(20, 30, 60, 20), 1), new Size(100, 80), null, rotation);
        // Turning the rectangle by +10 or -10 degrees about its centre gives the same enclosing
        // rectangle.
        Assert.Equal(new Rectangle(19, 25, 61, 29), manager.EquivalentRectangle);
    }

    /// <summary>
    /// A minimal drag target whose box is both what gets moved and what gets checked against the
    /// limits.
    /// </summary>
    private sealed class DraggableBox(BoundingBox box) : IDraggableBoxContainer
    {
        public BoundingBox Box { get; } = box;
        public IBox GetDraggableValidationBox() => Box;
        /// <summary>
        /// Hands each drag straight to BoundingBox.AddOffset.
        /// </summary>
        public void Drag(double deltaVertical, double deltaHorizontal, bool applyOnChildren) => Box.AddOffset(deltaVertical, deltaHorizontal, applyOnChildren);
    }
}
