using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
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
    private static readonly MCvScalar Black = new(0, 0, 0);
    private static readonly MCvScalar White = new(255, 255, 255);

    /// <summary>A black 200x100 image with white bars over its whole height, each from x to x + width.</summary>
    private static Mat Bars(params (int X, int Width)[] bars)
    {
        var mat = Filled(200, 100, Black);
        foreach (var (x, width) in bars)
            CvInvoke.Rectangle(mat, new Rectangle(x, 0, width, 100), White, -1);
        return mat;
    }

    private static IProcessResult Run(ProcessType type, Mat image, Dictionary<string, object> values,
        IImagePreprocessorServiceContainer container = null, VisionObjectManager manager = null, params IRoiDefinition[] rois)
    {
        var model = CreateProcessModel(type, image, values, null, rois.Length > 0 ? rois : [Rect(9, 9, 185, 80)]);
        return ImageProcessing.ImageProcessing.ProcessImage(model, container!, manager ?? new VisionObjectManager());
    }

    [Theory]
    [InlineData(1, 5, true)]
    [InlineData(4, 6, false)]
    public void EdgeCount_CountsTheRisingEdgesOfThreeStripes(int min, int max, bool pass)
    {
        var container = new VisualizerContainer();
        var manager = new VisionObjectManager();

        var result = Run(ProcessType.EdgeCount, Bars((40, 20), (100, 20), (160, 20)), new()
        {
            ["scanDirection"] = EdgeScanDirection.LeftToRight, ["edgeDirection"] = EdgeTransitionDirections.DarkToLight,
            ["minEdgesCountRange"] = min, ["maxEdgesCountRange"] = max, ["drawEdges"] = true
        }, container, manager);

        Assert.Equal(3, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.Equal(pass, result.Judge());
        Assert.Equal([40.0, 100.0, 160.0],
            manager.GetRegisteredObjects(1).Select(o => ((EdgePositionInfo)o.ShapeInfo).Position));
        // The edge lines are drawn in the edge colour (200, 0, 0) at the edges' image positions.
        Assert.Equal(new Bgr(0, 0, 200), result.Image[50, 100]);
        // The caller's visualizer gets the gradient curve of the ROI and a marker at each edge.
        var set = Assert.Single(container.Sets);
        Assert.Equal("Differential Curve", set.SetName);
        Assert.Equal(["Intensity", "Sensitivity"], set.Axes.Select(a => a.Title));
        Assert.Equal(184, set.Values.Length);
        Assert.Equal([30.0, 90.0, 150.0], set.Markers.Select(m => m.X));
    }

    [Theory]
    [InlineData(35, 45, true)]
    [InlineData(0, 30, false)]
    public void EdgePosition_GivesTheImagePositionOfTheFirstEdge(double min, double max, bool pass)
    {
        var manager = new VisionObjectManager();

        var result = Run(ProcessType.EdgePosition, Bars((40, 30)),
            new() { ["minPosition"] = min, ["maxPosition"] = max, ["drawEdges"] = true }, null, manager);

        Assert.Equal(40.0, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.Equal(pass, result.Judge());
        Assert.Equal(40.0, ((EdgePositionInfo)Assert.Single(manager.GetRegisteredObjects(1)).ShapeInfo).Position);
    }

    [Theory]
    [InlineData(EdgeScanDirection.LeftToRight, 40.0)]
    [InlineData(EdgeScanDirection.RightToLeft, 120.0)]
    public void EdgePosition_TakesTheFirstEdgeInTheScanDirection(EdgeScanDirection direction, double expected)
    {
        var result = Run(ProcessType.EdgePosition, Bars((40, 30), (100, 20)),
            new() { ["scanDirection"] = direction, ["minPosition"] = 0.0, ["maxPosition"] = 200.0 });

        Assert.Equal(expected, Assert.IsType<ProcessRangeResult<double>>(result).Value);
    }

    [Theory]
    [InlineData(EdgeWidthSelectionMode.OuterGap, 0, 1, 80.0, true)]
    [InlineData(EdgeWidthSelectionMode.InnerGap, 0, 1, 30.0, true)]
    [InlineData(EdgeWidthSelectionMode.UsingIndexes, 2, 3, 20.0, true)]
    [InlineData(EdgeWidthSelectionMode.UsingIndexes, 0, 1, 30.0, false)]
    public void EdgeWidth_MeasuresBetweenTheSelectedEdges(EdgeWidthSelectionMode mode, int start, int finish,
        double expected, bool pass)
    {
        // Bars from x=40 to 70 and from 100 to 120: edges at 40, 70, 100 and 120.
        var result = Run(ProcessType.EdgeWidth, Bars((40, 30), (100, 20)), new()
        {
            ["edgeSelectionMode"] = mode, ["startIndex"] = start, ["finishIndex"] = finish,
            ["minWidth"] = pass ? 10.0 : 35.0, ["maxWidth"] = 100.0, ["drawEdges"] = true
        });

        Assert.Equal(expected, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(ProcessType.EdgeWidth)]
    [InlineData(ProcessType.EdgeWidthCenterDistance)]
    public void EdgeWidths_WithFewerThanTwoEdges_Fail(ProcessType type)
    {
        var result = Run(type, Bars((40, 200)), new() { ["minWidth"] = 0.0, ["maxWidth"] = 200.0, ["drawEdges"] = true });

        Assert.IsType<FailProcessResult>(result);
        Assert.False(result.Judge());
    }

    [Theory]
    [InlineData(40, 50, true)]
    [InlineData(0, 20, false)]
    public void EdgeWidthCenterDistance_GivesTheMiddleOfTheBarFromTheRoiStart(double min, double max, bool pass)
    {
        // The bar from x=40 to 70 has its middle at x=55, 45 px from the ROI's first column (x=10).
        var result = Run(ProcessType.EdgeWidthCenterDistance, Bars((40, 30)),
            new() { ["minWidth"] = min, ["maxWidth"] = max, ["drawEdges"] = true });

        Assert.Equal(45.0, Assert.IsType<ProcessRangeResult<double>>(result).Value);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(25, 35, true)]
    [InlineData(-1, 1, false)]
    public void EdgeAngle_GivesTheAngleOfALineAcrossTwoRois(double min, double max, bool pass)
    {
        // A line rising to the right at 30 degrees through (100, 100); two narrow ROIs scanned downwards.
        var image = Filled(200, 200, Black);
        var rise = 100 * Math.Tan(Math.PI / 6);
        CvInvoke.Line(image, new Point(0, (int)Math.Round(100 + rise)), new Point(200, (int)Math.Round(100 - rise)), White, 5);

        var result = Run(ProcessType.EdgeAngle, image, new()
        {
            ["scanDirection"] = EdgeScanDirection.TopToBottom, ["MinAngle"] = min, ["MaxAngle"] = max, ["drawEdges"] = true
        }, null, null, Rect(40, 0, 11, 200, 1), Rect(150, 0, 11, 200, 2));

        Assert.InRange(Assert.IsType<ProcessRangeResult<double>>(result).Value, 29.5, 30.5);
        Assert.Equal(pass, result.Judge());
    }

    /// <summary>A caller's service container holding a data visualizer that keeps every set it hands out.</summary>
    private sealed class VisualizerContainer : IImagePreprocessorServiceContainer, IDataVisualizerService
    {
        public List<DataVisualizerSet> Sets { get; } = [];

        public IDataVisualizerService DataVisualizerService { get => this; set { } }

        public DataVisualizerSet GetOrCreateDataSet(int roiId, string processName, string setName)
        {
            var set = new DataVisualizerSet(Sets.Count, setName);
            Sets.Add(set);
            return set;
        }
    }
}
