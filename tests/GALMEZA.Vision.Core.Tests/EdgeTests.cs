using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Xunit;
using static GALMEZA.Vision.Core.Tests.TestSupport;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// The edge inspections (count, position, width, width centre, angle) run through
/// <see cref="ImageProcessing.ImageProcessing.ProcessImage"/> on stripes, bars and lines drawn at known places.
/// </summary>
public class EdgeTests
{
    /// <summary>The ROI the edge scans run in, unless a test says otherwise: x 10 to 193 (its first column left out).</summary>
    private static readonly IRoiDefinition Scan = Rect(9, 9, 185, 80);

    /// <summary>A black 200x100 image with white bars over its whole height, each from x to x + width.</summary>
    private static Mat Bars(params (int X, int Width)[] bars)
    {
        var mat = Filled(200, 100, Black);
        foreach (var (x, width) in bars)
            CvInvoke.Rectangle(mat, new Rectangle(x, 0, width, 100), White, -1);
        return mat;
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(2, false)]
    public void EdgeCount_CountsTheRisingEdgesOfThreeStripes(int maxCount, bool pass)
    {
        var container = new RecordingVisualizer();
        var manager = new VisionObjectManager();

        var result = Inspect(ProcessType.EdgeCount, Bars((40, 20), (100, 20), (160, 20)), new()
        {
            ["scanDirection"] = EdgeScanDirection.LeftToRight, ["edgeDirection"] = EdgeTransitionDirections.DarkToLight,
            ["minEdgesCountRange"] = 1, ["maxEdgesCountRange"] = maxCount, ["drawEdges"] = true
        }, manager, container, Scan);

        Assert.Equal(3, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.Equal(pass, result.Judge());
        Assert.Equal([40.0, 100.0, 160.0],
            manager.GetRegisteredObjects(1).Select(o => ((EdgePositionInfo)o.ShapeInfo).Position));
        // The edge lines are drawn in the edge colour (200, 0, 0) at the edges' image positions.
        Assert.Equal(new Bgr(0, 0, 200), result.Image[50, 100]);
        // The caller's visualizer gets the gradient curve of the ROI and a marker at each edge.
        var set = Assert.Single(container.Sets).Set;
        Assert.Equal(184, set.Values.Length);
        Assert.Equal([30.0, 90.0, 150.0], set.Markers.Select(m => m.X));
    }

    [Fact]
    public void EdgePosition_GivesTheImagePositionOfTheFirstEdge()
    {
        var manager = new VisionObjectManager();

        var result = Inspect(ProcessType.EdgePosition, Bars((40, 30), (100, 20)),
            new() { ["minPosition"] = 35.0, ["maxPosition"] = 45.0, ["drawEdges"] = true }, manager, null, Scan);

        Assert.Equal(40.0, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(40.0, ((EdgePositionInfo)Assert.Single(manager.GetRegisteredObjects(1)).ShapeInfo).Position);
    }

    [Fact]
    public void EdgePosition_ScannedRightToLeft_TakesTheLastEdge()
    {
        var result = Inspect(ProcessType.EdgePosition, Bars((40, 30), (100, 20)), new()
        {
            ["scanDirection"] = EdgeScanDirection.RightToLeft, ["minPosition"] = 35.0, ["maxPosition"] = 45.0
        }, null, null, Scan);

        Assert.Equal(120.0, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.False(result.Judge());
    }

    [Theory]
    [InlineData(EdgeWidthSelectionMode.OuterGap, 0, 1, 80.0, false)]
    [InlineData(EdgeWidthSelectionMode.InnerGap, 0, 1, 30.0, true)]
    [InlineData(EdgeWidthSelectionMode.UsingIndexes, 2, 3, 20.0, true)]
    public void EdgeWidth_MeasuresBetweenTheSelectedEdges(EdgeWidthSelectionMode mode, int start, int finish,
        double expected, bool pass)
    {
        // Bars from x=40 to 70 and from 100 to 120: edges at 40, 70, 100 and 120.
        var result = Inspect(ProcessType.EdgeWidth, Bars((40, 30), (100, 20)), new()
        {
            ["edgeSelectionMode"] = mode, ["startIndex"] = start, ["finishIndex"] = finish,
            ["minWidth"] = 10.0, ["maxWidth"] = 50.0, ["drawEdges"] = true
        }, null, null, Scan);

        Assert.Equal(expected, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(ProcessType.EdgeWidth)]
    [InlineData(ProcessType.EdgeWidthCenterDistance)]
    public void EdgeWidths_WithFewerThanTwoEdges_Fail(ProcessType type)
    {
        var result = Inspect(type, Bars((40, 200)), new() { ["drawEdges"] = true }, null, null, Scan);

        Assert.IsType<FailProcessResult>(result);
        Assert.False(result.Judge());
    }

    [Fact]
    public void EdgeWidthCenterDistance_GivesTheMiddleOfTheBarFromTheRoiStart()
    {
        // The bar from x=40 to 70 has its middle at x=55, 45 px from the ROI's first column (x=10).
        var result = Inspect(ProcessType.EdgeWidthCenterDistance, Bars((40, 30)),
            new() { ["minWidth"] = 0.0, ["maxWidth"] = 20.0, ["drawEdges"] = true }, null, null, Scan);

        Assert.Equal(45.0, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.False(result.Judge());
        // The centre marker, a ring of radius 3 in the edge colour, stands at the middle along the scan (x=55) and at the
        // ROI's middle across it (y=49).
        Assert.Equal((new Bgr(0, 0, 200), new Bgr(0, 0, 200)), (result.Image[49, 52], result.Image[49, 58]));
    }

    [Fact]
    public void EdgeWidthCenterDistance_DrawsTheEdgesBetweenThePairDashed()
    {
        var drawn = Inspect(ProcessType.EdgeWidthCenterDistance, Bars((40, 30), (100, 20)),
            new() { ["edgeSelectionMode"] = EdgeWidthSelectionMode.OuterGap, ["drawEdges"] = true }, null, null, Scan).Image;

        Assert.Contains(Enumerable.Range(10, 80), y => drawn[y, 70].Equals(new Bgr(0, 0, 200)));
        Assert.Contains(Enumerable.Range(10, 80), y => drawn[y, 70].Equals(new Bgr(0, 0, 0)));
    }

    [Theory]
    [InlineData(25.0, true)]
    [InlineData(31.0, false)]
    public void EdgeAngle_GivesTheAngleOfALineAcrossTwoRois(double minAngle, bool pass)
    {
        // A line rising to the right at 30 degrees through (100, 100); two narrow ROIs scanned downwards.
        var image = Filled(200, 200, Black);
        var rise = 100 * Math.Tan(Math.PI / 6);
        CvInvoke.Line(image, new Point(0, (int)Math.Round(100 + rise)), new Point(200, (int)Math.Round(100 - rise)), White, 5);

        var result = Inspect(ProcessType.EdgeAngle, image, new()
        {
            ["scanDirection"] = EdgeScanDirection.TopToBottom, ["MinAngle"] = minAngle, ["MaxAngle"] = 35.0, ["drawEdges"] = true
        }, null, null, Rect(40, 0, 11, 200, 1), Rect(150, 0, 11, 200, 2));

        Assert.InRange(Assert.IsType<ProcessRangeResult<double>>(result).Value, 29.5, 30.5);
        Assert.Equal(pass, result.Judge());
    }

    [Fact]
    public void EdgeAngle_WithoutEdgesFailsWithItsOwnReason()
    {
        var result = Inspect(ProcessType.EdgeAngle, Filled(200, 200, Black), new() { ["drawEdges"] = true },
            null, null, Rect(40, 0, 11, 200, 1), Rect(150, 0, 11, 200, 2));

        Assert.Equal("At least two edges are needed.", result.Details);
    }
}
