/*
 * Measurement toolkits are checked on images drawn here. Chart makes a framed chart whose divider
 * ticks can be moved or sheared; the rectangle distortion and vertical disparity inspections read
 * it both through Inspect and through their calculators. Board projects a chessboard through a
 * pinhole camera of known focal length and centre, so calibration results can be compared with the
 * numbers that drew it. The Calibration record supplies camera data directly, and variants are
 * made from it with `with`. The last test feeds a CentroidTracker box lists frame by frame.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Processing.Distortion;
using GALMEZA.Vision.Core.Processing.Process.VerticalDisparity;
using GALMEZA.Vision.Core.Processing.Tracker;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Xunit;
using static GALMEZA.Vision.Core.Tests.TestSupport;
using Inspection = GALMEZA.Vision.Core.ImageProcessing.ImageProcessing;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// The measurement toolkits on drawn charts and chessboards: rectangle distortion and vertical disparity (through
/// <see cref="Inspection.ProcessImage"/> and their calculators), camera calibration and undistortion.
/// </summary>
public class MeasurementTests
{
    /// <summary>
    /// A positional record implementing ICameraCalibrationFullData: one line builds it, and a
    /// `with` copy changes binning, offset or flips while keeping the other values.
    /// </summary>
    private sealed record Calibration(double Fx, double Fy, double Cx, double Cy, double K1, double K2, double P1, double P2,
        double K3, double? K4, double? K5, double? K6, int BinningX, int BinningY, int OffsetX, int OffsetY, bool FlipX,
        bool FlipY, double? Alpha) : ICameraCalibrationFullData;

    /// <summary>
    /// A 200x200 rectangle chart: a white frame from 20 to 180 with a 40 px divider tick inward from each edge (top and
    /// bottom ticks at x = <paramref name="dividerX"/>, left and right ticks at the given heights), every point shifted
    /// right by <paramref name="shear"/> px per 80 px below the middle.
    /// </summary>
    private static Mat Chart(int shear = 0, int dividerX = 100, int leftY = 100, int rightY = 100, int background = 0)
    {
        var mat = Filled(200, 200, new MCvScalar(background, background, background));
        // Shear moves x by shear × (y − 100) / 80 in integer division, truncated toward zero: with
        // shear 5, y = 180 moves right 5, y = 20 moves left 5, and y = 60 gives −200 / 80 = −2.
        Point P(int x, int y) => new(x + (shear * (y - 100) / 80), y);
        void Line(Point a, Point b) => CvInvoke.Line(mat, a, b, White, 3);
        Line(P(20, 20), P(180, 20)); Line(P(180, 20), P(180, 180)); Line(P(180, 180), P(20, 180)); Line(P(20, 180), P(20, 20));
        // Top and bottom ticks run 40 px in from the frame at x = dividerX; the next line does the
        // same for the left and right ticks at their own heights.
        Line(P(dividerX, 20), P(dividerX, 60)); Line(P(dividerX, 140), P(dividerX, 180));
        Line(P(20, leftY), P(60, leftY)); Line(P(140, rightY), P(180, rightY));
        return mat;
    }

    /// <summary>
    /// A 320x240 view of a white-bordered 7x5-square chessboard by a camera with f = 400 and centre (160, 120), the board
    /// turned by <paramref name="ax"/> degrees about its x axis and <paramref name="ay"/> about its y axis.
    /// </summary>
    private static Mat Board(double ax, double ay)
    {
        // The white fill gives the board a white border around its outer squares.
        var mat = Filled(320, 240, White);
        double a = ax * Math.PI / 180, b = ay * Math.PI / 180;
        Point Project(double x, double y)
        {
            // Board coordinates are in squares; subtracting (3.5, 2.5) puts the board centre at
            // the origin, so the turns are about it.
            x -= 3.5; y -= 2.5;
            double y1 = y * Math.Cos(a), z1 = y * Math.Sin(a);
            // After the turn about x by a and then about y by b, the board is pushed 13 squares
            // away and projected with f = 400 and centre (160, 120). At zero angles, corner (0, 0)
            // becomes (−3.5, −2.5, 13) and lands at (160 − 107.7, 120 − 76.9), rounded to (52,
            // 43).
            double x2 = (x * Math.Cos(b)) + (z1 * Math.Sin(b)), z2 = (-x * Math.Sin(b)) + (z1 * Math.Cos(b)) + 13;
            return Point.Round(new PointF((float)((400 * x2 / z2) + 160), (float)((400 * y1 / z2) + 120)));
        }
        for (var i = 0; i < 7; i++)
            for (var j = (i % 2); j < 5; j += 2)
            {
                using var square = new VectorOfPoint([Project(i, j), Project(i + 1, j), Project(i + 1, j + 1), Project(i, j + 1)]);
                CvInvoke.FillPoly(mat, square, Black);
            }
        return mat;
    }

    [Theory]
    [InlineData(5, 0, false, false)]
    [InlineData(0, 80, true, true)]
    public void RectangleDistortion_JudgesTheWorstGridAngleAgainstTheMaximum(int shear, int background, bool binarize, bool pass)
    {
        var manager = new VisionObjectManager();

        var result = Inspect(ProcessType.RectangleDistortion, Chart(shear, background: background),
            new() { ["binarize"] = binarize, ["MaxAngle"] = 3.0 }, manager);

        // A square chart is off only by the corner search's pixel; a 3.6 degree shear tilts every grid point.
        var angle = Assert.IsType<ProcessRangeResult<double>>(result).Value;
        // atan(5 / 80) is about 3.58 degrees, over the 3.0 maximum. The flat chart on a gray 80
        // ground, binarised, must stay under 2.
        Assert.True(pass ? angle < 2 : angle > 3.5, $"max angle {angle}");
        Assert.Equal(pass, result.Judge());
        Assert.Equal(18, manager.GetRegisteredObjects(1).Count);
    }

    [Fact]
    public void RectangleDistortionCalculator_PutsTheEdgePointsAtTheDividersAndTheCentreOnTheirCross()
    {
        // Only the ticks move: the top and bottom ones to x 80, the left and right ones to y 90.
        // The frame stays from 20 to 180.
        var (grid, _, _) = RectangleDistortionCalculator.Process(Chart(dividerX: 80, leftY: 90, rightY: 90));

        // Points 1 and 7 take the top and bottom ticks' x; points 3 and 5 take the left and right
        // ticks' y.
        Assert.Equal([80f, 80f, 90f, 90f], new[] { grid.P[1].X, grid.P[7].X, grid.P[3].Y, grid.P[5].Y });
        Assert.Equal(new PointF(80, 100), grid.P[4]);
        // With 3 px lines, the outer points lie close to the frame corners (20, 20) and (180,
        // 180): 200 − x between 18 and 21 puts point 8 at x 179 to 182.
        Assert.All(new[] { grid.P[0].X, grid.P[0].Y, 200 - grid.P[8].X, 200 - grid.P[8].Y }, v => Assert.InRange(v, 18, 21));
    }

    [Fact]
    public void VerticalDisparity_JudgesTheDividersOffsetInMilliradians()
    {
        // 2 m over 200 rows is 0.01 m a pixel: 20 px seen from 100 m is atan(0.002) = 2 mrad.
        var result = Inspect(ProcessType.VerticalDisparity, Chart(leftY: 90, rightY: 110), new()
        {
            ["verticalFOV"] = 2.0, ["totalHeightResolution"] = 200, ["imageDistanceMeters"] = 100.0,
            ["maxDisparityInMilliradians"] = 1.0
        });

        // The left tick at 90 and the right at 110 differ by 20 px. Compared to 3 decimals, the
        // value is 2.0, above the 1.0 maximum.
        Assert.Equal(2.0, Assert.IsType<ProcessRangeResult<double>>(result).Value, 3);
        Assert.False(result.Judge());
    }

    [Fact]
    public void VerticalDisparityCalculator_SignsTheOffsetButNotTheDisparity()
    {
        // 0.01 and 100 are the per-pixel size and distance of the example above.
        var (result, _) = VerticalDisparityCalculator.Process(Chart(leftY: 110, rightY: 90), null, 0.01, 100);

        // The offset is the right tick minus the left, 90 − 110 = −20, while the disparity stays
        // positive at 2 mrad.
        Assert.Equal((110, 90, -20), (result.P4y, result.P6y, result.VerticalOffsetPixels));
        Assert.Equal(2.0, result.DisparityMilliradians, 3);
    }

    [Fact]
    public void Calibrate_FromChessboardViewsOrTheirPatterns_FindsTheCamera_AndNeedsABoard()
    {
        // Five board poses, given as (turn about x, turn about y) in degrees, plus a blank white
        // view with no board.
        var views = new[] { (0.0, 0.0), (30, 0), (0, 30), (-25, 20), (20, -30) }.Select(v => Board(v.Item1, v.Item2).ToBitmap())
            .Append(Filled(320, 240, White).ToBitmap()).ToList();

        var patterns = new List<IChessboardPatternResult>();
        // Only views where the pattern is found add to the list, so the blank view adds nothing.
        foreach (var view in views)
            if (CameraCalibrationUtilities.GetChessboardPatternResult(view, new Size(7, 5), out _, out var pattern))
                patterns.Add(pattern);
        var fromImages = CameraCalibrationUtilities.Calibrate(views, new Size(7, 5), CameraCalibrationType.Default);
        // The same views are calibrated both from images and from their found patterns, and Fx
        // must come out identical.
        var fromPatterns = CameraCalibrationUtilities.Calibrate(patterns, CameraCalibrationType.Default);

        // The blank view has no board: it is skipped by both.
        Assert.Equal(5, patterns.Count);
        Assert.All(patterns, p => Assert.Equal(24, p.Corners.Count));
        Assert.Equal(5, fromImages.ValidItemsCount);
        Assert.Equal(fromImages.Matrix.Fx, fromPatterns.Matrix.Fx);
        // Board drew with f = 400 and centre (160, 120), so the found matrix must land near those.
        Assert.InRange(fromImages.Matrix.Fx, 380, 420);
        Assert.InRange(fromImages.Matrix.Cx, 152, 168);
        Assert.InRange(fromImages.Matrix.Cy, 112, 128);
        Assert.InRange(fromImages.Rms, 0, 1);
        // A list holding only a blank view gives nothing to calibrate from, and
        // InvalidOperationException is expected.
        Assert.Throws<InvalidOperationException>(() => CameraCalibrationUtilities.Calibrate([Filled(320, 240, White)], new Size(7, 5)));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void UnDistort_OfAFlippedCapture_FlipsItBackOnlyOnItsOwnAxis(bool flipX, bool flipY)
    {
        var board = Board(20, 10);
        Mat Flip(Mat m) => flipX ? m.ImageFlipHorizontal() : m.ImageFlipVertical();
        // The principal point (100, 60) is off the centre of the 320x240 image and k1 is −0.3, so
        // undistortion moves pixels and depends on the axis the calibration is mirrored on.
        var calibration = new Calibration(400, 400, 100, 60, -0.3, 0, 0, 0, 0, null, null, null, 1, 1, 0, 0, false, false, null);

        var plain = CameraCalibrationUtilities.UnDistort(board, calibration, calibration);
        // The flipped capture is passed with the flip flags set on the second calibration. Flipped
        // back, the result must equal the plain undistortion pixel for pixel.
        var flipped = CameraCalibrationUtilities.UnDistort(Flip(board), calibration, calibration with { FlipX = flipX, FlipY = flipY });

        Assert.NotEqual(board.GetData(false), plain.GetData(false));
        Assert.Equal(plain.GetData(false), Flip(flipped).GetData(false));
    }

    [Fact]
    public void UnDistort_WithZeroDistortion_LeavesTheImageUnchanged()
    {
        var board = Board(20, 10);
        var calibration = new Calibration(400, 400, 100, 60, 0, 0, 0, 0, 0, null, null, null, 1, 1, 0, 0, false, false, null);

        // With every distortion coefficient zero and the same calibration passed twice, the output
        // must equal the input exactly.
        Assert.Equal(board.GetData(false), CameraCalibrationUtilities.UnDistort(board, calibration, calibration).GetData(false));
    }

    [Fact]
    public void GetCameraDoubleMatrix_MovesTheCalibrationToTheCurrentBinningAndOffset()
    {
        var calibration = new Calibration(1000, 800, 640, 480, 0, 0, 0, 0, 0, null, null, null, 1, 1, 100, 0, false, false, null);
        // Only x changes: binning 2 halves fx from 1000 to 500, while fy 800 and cy 480 stay,
        // since binning and offset are unchanged on y.
        var current = calibration with { BinningX = 2, OffsetX = 40 };

        var matrix = CameraCalibrationUtilities.GetCameraDoubleMatrix(calibration, new CalibrationContextComparer(calibration, current));

        // The principal point is at sensor x 740, that is 370 binned, 330 past the current offset.
        Assert.Equal(new double[,] { { 500, 0, 330 }, { 0, 800, 480 }, { 0, 0, 1 } }, matrix);
    }

    [Fact]
    public void CentroidTracker_MatchesNearestCentroidsRegistersNewOnesAndDropsLostOnes()
    {
        // With 1, an object survives one missed frame and is dropped at the second, as the last
        // update shows.
        var tracker = new CentroidTracker(1);
        // Boxes are 20x20, so a centroid is the box corner plus (10, 10).
        Rectangle Box(int x, int y = 0) => new(x, y, 20, 20);
        IEnumerable<(int, Point, int)> Tracked() => tracker.Objects.Select(o => (o.ID, o.Centroid, o.FramesDisappeared)).Order();

        tracker.Update([Box(0), Box(100), Box(200)]);
        // The boxes come in shuffled, yet each pairs with the nearest centroid: Box(5), centred at
        // (15, 10), goes to #0, which stood at (10, 10).
        tracker.Update([Box(103), Box(201), Box(5)]);
        Assert.Equal([(0, new Point(15, 10), 0), (1, new Point(113, 10), 0), (2, new Point(211, 10), 0)], Tracked());

        // #1 finds no box and ages; the box far from all gets the next ID
        tracker.Update([Box(6), Box(202), Box(300, 100)]);
        Assert.Equal([(0, new Point(16, 10), 0), (1, new Point(113, 10), 1), (2, new Point(212, 10), 0), (3, new Point(310, 110), 0)], Tracked());
        tracker.Update([Box(6), Box(202), Box(300, 100)]);
        // A second miss drops #1, leaving IDs 0, 2 and 3.
        Assert.Equal([0, 2, 3], Tracked().Select(o => o.Item1));
    }
}
