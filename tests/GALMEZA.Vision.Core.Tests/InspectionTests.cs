using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Xunit;
using static GALMEZA.Vision.Core.Tests.TestSupport;
using Inspection = GALMEZA.Vision.Core.ImageProcessing.ImageProcessing;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Inspections run by process type through <see cref="Inspection.ProcessImage"/> on drawn images, and the
/// framework's error paths.
/// </summary>
public class InspectionTests
{
    private static readonly MCvScalar Black = new(0, 0, 0), White = new(255, 255, 255);
    private static readonly MCvScalar Red = new(0, 0, 255), Blue = new(255, 0, 0);

    private static Mat ThreeDiscs()
    {
        var mat = Filled(200, 200, Black);
        foreach (var x in new[] { 40, 100, 160 }) CvInvoke.Circle(mat, new Point(x, 100), 20, White, -1);
        return mat;
    }

    /// <summary>A 100x100 image of one colour with a 10x10 patch of another.</summary>
    private static Mat Patch(MCvScalar background, MCvScalar patch)
    {
        var mat = Filled(100, 100, background);
        CvInvoke.Rectangle(mat, new Rectangle(20, 20, 10, 10), patch, -1);
        return mat;
    }

    private static IProcessResult Run(ProcessType type, Mat image, Dictionary<string, object>? values = null,
        VisionObjectManager? manager = null, bool applyPreprocessing = true, params IPreprocessModel[] preprocesses)
    {
        var model = CreateProcessModel(type, image, values, null, Rect(0, 0, image.Width, image.Height));
        model.ApplyPreprocessing = applyPreprocessing;
        model.Preprocesses = [.. preprocesses];
        var result = Inspection.ProcessImage(model, null!, manager ?? new VisionObjectManager());
        Assert.IsNotType<FailProcessResult>(result);
        return result;
    }

    [Theory]
    [InlineData(2u, 4u, true)]
    [InlineData(4u, 5u, false)]
    public void BlobCount_CountsDiscsJudgesAndRegistersUnderTheStep(uint min, uint max, bool pass)
    {
        var model = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs(), new() { ["MinCount"] = min, ["MaxCount"] = max },
            null, Rect(0, 0, 200, 200));
        var manager = new VisionObjectManager();

        var result = Inspection.ProcessImage(model, null!, manager);

        Assert.Equal(3u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        Assert.Equal(pass, result.Judge());
        Assert.Equal(3, result.Objects.Count());
        Assert.Equal(3, manager.GetRegisteredObjects(1)!.Count);
        Assert.Equal(pass, manager.GetRegisteredResult(1));
        Assert.Equal(pass, ((Vstep)model.RunningStep).IsPassed);
    }

    [Fact]
    public void WatershedBlobCount_SplitsTouchingDiscsThatContoursSeeAsOne()
    {
        var image = Filled(200, 200, Black);
        foreach (var x in new[] { 70, 125 }) CvInvoke.Circle(image, new Point(x, 100), 30, White, -1);

        var watershed = Run(ProcessType.WatershedBlobCount, image, new() { ["MinCount"] = 2u, ["MaxCount"] = 2u });

        Assert.Equal(2u, Assert.IsType<ProcessRangeResult<uint>>(watershed).Value);
        Assert.True(watershed.Judge());
        Assert.Equal(1u, Assert.IsType<ProcessRangeResult<uint>>(Run(ProcessType.BlobCount, image)).Value);
    }

    [Fact]
    public void BlobCount_MergesRoisAndPlacesObjectsInImageCoordinates()
    {
        var model = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs(), null, null,
            Rect(0, 0, 70, 200, 1), Rect(130, 0, 70, 200, 2));

        var result = Inspection.ProcessImage(model, null!);

        Assert.Equal(2u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        var centres = result.Objects.Select(o => o.ShapeInfo.Center.X).Order().ToList();
        Assert.InRange(centres[0], 38, 42);
        Assert.InRange(centres[1], 158, 162);
    }

    [Fact]
    public void BlobInfo_ReportsOneObjectPerDisc()
    {
        var result = Run(ProcessType.BlobInfo, ThreeDiscs());

        Assert.True(result.Judge());
        Assert.Equal(3, result.Objects.Count());
    }

    [Theory]
    [InlineData(100, 140, true)]
    [InlineData(130, 140, false)]
    public void BlobIntensity_JudgesMeanIntensity(double min, double max, bool pass)
    {
        var result = Run(ProcessType.BlobIntensity, Filled(100, 100, new MCvScalar(120, 120, 120)),
            new() { ["Min"] = min, ["Max"] = max });

        Assert.Equal(120, Assert.IsType<ProcessRangeResult<double>>(result).Value, 0);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(40.0, true)]
    [InlineData(60.0, false)]
    public void BlobColor_JudgesTheShareOfTheColourRange(double threshold, bool pass)
    {
        var image = Filled(100, 100, Blue);
        CvInvoke.Rectangle(image, new Rectangle(0, 0, 50, 100), Red, -1);

        var result = Run(ProcessType.BlobColor, image, new() { ["areaPercentage"] = threshold });

        // The ROI crop leaves out its top row and left column (RoiMaskManager), so red is 49 of 99 columns.
        Assert.InRange(Assert.IsType<PercentageProcessColorResult>(result).AreaResult.MatchedPercentage, 49, 50);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(150, true)]
    [InlineData(50, false)]
    public void ColorRejection_CountsPixelsInTheColourRange(int maxPixelCount, bool pass)
    {
        var result = Run(ProcessType.ColorRejection, Patch(Blue, Red), new() { ["maxPixelCount"] = maxPixelCount });

        Assert.Equal(100, Assert.IsType<ColorRejectionProcessResult>(result).RangeResult.MatchedPixelCount);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(150, true)]
    [InlineData(50, false)]
    public void BrightnessRejection_CountsBrightPixels(int maxPixelCount, bool pass)
    {
        var result = Run(ProcessType.BrightnessRejection, Patch(Black, White),
            new() { ["minBrightness"] = 200, ["maxBrightness"] = 255, ["maxPixelCount"] = maxPixelCount });

        Assert.Equal(100, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.Equal(pass, result.Judge());
    }

    [Theory]
    [InlineData(true, 100)]
    [InlineData(false, 0)]
    public void PreprocessChain_RunsFirstOnlyWhenApplyPreprocessingIsSet(bool apply, int brightPixels)
    {
        var otsu = PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.BinarizeOTSU);

        var result = Run(ProcessType.BrightnessRejection, Patch(Black, new MCvScalar(150, 150, 150)),
            new() { ["minBrightness"] = 200, ["maxBrightness"] = 255 }, null, apply, otsu);

        Assert.Equal(brightPixels, Assert.IsType<ProcessRangeResult<int>>(result).Value);
    }

    [Fact]
    public void ChessboardTiles_CountsTilesOfADrawnBoard()
    {
        var board = Filled(250, 250, White);
        for (var r = 0; r < 6; r++)
        for (var c = r % 2; c < 6; c += 2)
            CvInvoke.Rectangle(board, new Rectangle(50 + c * 25, 50 + r * 25, 25, 25), Black, -1);

        var result = Run(ProcessType.ChessboardTiles, board, new() { ["rowsExpected"] = 6, ["colsExpected"] = 6 });

        Assert.Equal(36, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(25, result.Objects.Count());
    }

    [Fact]
    public void LineCount_FindsTheFourSidesOfARectangle()
    {
        var image = Filled(200, 200, Black);
        CvInvoke.Rectangle(image, new Rectangle(50, 60, 100, 80), White, -1);

        var result = Run(ProcessType.LineCount, image, new() { ["MinCount"] = 4u, ["MaxCount"] = 4u });

        Assert.Equal(4u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(4, result.Objects.Count());
    }

    [Fact]
    public void ProcessImage_ThrowsForAModelWithNoBitmap()
    {
        var model = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs());
        model.Bitmaps = new ProcessBitmapSet();

        var ex = Assert.Throws<InvalidOperationException>(() => Inspection.ProcessImage(model, null!));
        Assert.Contains("Bitmap", ex.Message);
    }

    [Fact]
    public void ProcessImage_TurnsAnInspectionErrorIntoAFailResult()
    {
        var model = CreateProcessModel(ProcessType.TemplateMatch, ThreeDiscs(), null, null, Rect(0, 0, 50, 50));

        var result = Inspection.ProcessImage(model, null!);

        Assert.False(Assert.IsType<FailProcessResult>(result).Judge());
        Assert.Contains("reference image", result.Details);
    }

    [Fact]
    public void ProcessImage_ThrowsOnAnUninitialisedProcessor()
    {
        Assert.Throws<InvalidOperationException>(() => new ContourBlobCountProcessor().ProcessImage());
    }

    [Fact]
    public void ProcessImage_ThrowsWhenARequiredObjectManagerIsMissing()
    {
        var model = CreateProcessModel(ProcessType.BlobColor, Patch(Blue, Red));

        var ex = Assert.Throws<ArgumentNullException>(() => Inspection.ProcessImage(model, null!, null));
        Assert.Equal("vObjectManager", ex.ParamName);
    }
}
