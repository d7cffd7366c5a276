/*
 * Runs single inspections by process type on small synthetic images through
 * ImageProcessing.ProcessImage and checks values, judgements and reported objects. Images are
 * built from filled shapes at known coordinates, so expected counts, areas and centres can be
 * worked out from the drawing. Some tests build the model with CreateProcessModel to set ROIs,
 * preprocessing or the object manager; others use the Inspect shortcut. The last tests cover the
 * refusals that throw and the inspection errors that become fail results.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.ImageProcessing;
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
    /// <summary>
    /// Colours are BGR, so (0, 0, 255) is red and (255, 0, 0) is blue.
    /// </summary>
    private static readonly MCvScalar Red = new(0, 0, 255), Blue = new(255, 0, 0);

    /// <summary>
    /// Three separate white discs of radius 20 centred at x = 40, 100 and 160 on y = 100; the gaps
    /// between them are 20 px.
    /// </summary>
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
        // The patch is 10 x 10 = 100 pixels, the count the rejection tests expect.
        CvInvoke.Rectangle(mat, new Rectangle(20, 20, 10, 10), patch, -1);
        return mat;
    }

    [Fact]
    public void BlobCount_CountsDiscsJudgesAndRegistersUnderTheStep()
    {
        // Three discs lie inside the 2 to 4 range, so the result passes.
        var model = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs(), new() { ["MinCount"] = 2u, ["MaxCount"] = 4u },
            null, Rect(0, 0, 200, 200));
        var manager = new VisionObjectManager();

        // Passing the manager makes the objects register under step 1, which the asserts below
        // read back.
        var result = Inspection.ProcessImage(model, null!, manager);

        Assert.Equal(3u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(3, result.Objects.Count());
        Assert.Equal(3, manager.GetRegisteredObjects(1)!.Count);
        Assert.True(manager.GetRegisteredResult(1));
        // The judgement is also written to the running step.
        Assert.True(((Vstep)model.RunningStep).IsPassed);
    }

    [Fact]
    public void BlobCount_MinAreaRectOfATurnedSquareSpansItsCorners()
    {
        var image = Filled(200, 200, Black);
        // A square turned 45 degrees whose corners lie 45 px from the centre (100, 100).
        using var square = new Emgu.CV.Util.VectorOfPoint([new(100, 55), new(145, 100), new(100, 145), new(55, 100)]);
        CvInvoke.FillPoly(image, square, White);

        var result = Inspect(ProcessType.BlobCount, image, new() { ["getMinAreaRect"] = true });

        var rectangle = Assert.IsType<RectangleInfo>(Assert.Single(result.Objects).ShapeInfo);
        // Its corners lie about 3 px out of the drawn ones: (52,100), (100,52), (148,100), (100,148).
        Assert.Equal((new Point(52, 52), new Size(96, 96)), (rectangle.TopLeft, rectangle.Size));
    }

    [Fact]
    public void WatershedBlobCount_SplitsTouchingDiscsAndKeepsASmallerSeparateOne()
    {
        var image = Filled(240, 200, Black);
        // Centres 55 px apart with radius 30 overlap, so plain thresholding sees one blob. The
        // disc at 200 is 75 px from its neighbour, more than 30 + 20, so it stays separate.
        foreach (var x in new[] { 70, 125 }) CvInvoke.Circle(image, new Point(x, 100), 30, White, -1);
        CvInvoke.Circle(image, new Point(200, 100), 20, White, -1);

        var watershed = Inspect(ProcessType.WatershedBlobCount, image, new() { ["MinCount"] = 3u, ["MaxCount"] = 3u });

        Assert.Equal(3u, Assert.IsType<ProcessRangeResult<uint>>(watershed).Value);
        Assert.True(watershed.Judge());
        // Without the watershed split, the touching pair counts as one, giving 2.
        Assert.Equal(2u, Assert.IsType<ProcessRangeResult<uint>>(Inspect(ProcessType.BlobCount, image)).Value);
    }

    [Fact]
    public void BlobCount_MergesRoisAndPlacesObjectsInImageCoordinates()
    {
        var model = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs(), null, null,
            Rect(0, 0, 70, 200, 1), Rect(130, 0, 70, 200, 2));

        var result = Inspection.ProcessImage(model, null!);

        Assert.Equal(2u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        var centres = result.Objects.Select(o => o.ShapeInfo.Center.X).Order().ToList();
        // Centres near 40 and 160 show that ROI-local positions are moved back into image
        // coordinates.
        Assert.InRange(centres[0], 38, 42);
        Assert.InRange(centres[1], 158, 162);
    }

    [Fact]
    public void BlobInfo_ReportsOneObjectPerDisc()
    {
        var result = Inspect(ProcessType.BlobInfo, ThreeDiscs());

        Assert.True(result.Judge());
        Assert.Equal(3, result.Objects.Count());
    }

    [Fact]
    public void BlobIntensity_JudgesMeanIntensity()
    {
        var result = Inspect(ProcessType.BlobIntensity, Filled(100, 100, new MCvScalar(120, 120, 120)),
            new() { ["Min"] = 130.0, ["Max"] = 140.0 });

        // The uniform 120 is below the 130 minimum, so the judgement fails.
        Assert.Equal(120, Assert.IsType<ProcessRangeResult<double>>(result).Value, 0);
        Assert.False(result.Judge());
    }

    [Fact]
    public void BlobColor_JudgesTheShareOfTheColourRange()
    {
        var image = Filled(100, 100, Blue);
        // Paints the left half red over the blue background.
        CvInvoke.Rectangle(image, new Rectangle(0, 0, 50, 100), Red, -1);

        var result = Inspect(ProcessType.BlobColor, image, new() { ["areaPercentage"] = 40.0 });

        // The ROI crop leaves out its top row and left column (RoiMaskManager), so red is 49 of 99 columns.
        Assert.InRange(Assert.IsType<PercentageProcessColorResult>(result).AreaResult.MatchedPercentage, 49, 50);
        Assert.True(result.Judge());
    }

    [Fact]
    public void ColorRejection_CountsPixelsInTheColourRange()
    {
        // 100 red pixels exceed the limit of 50, so the inspection fails.
        var result = Inspect(ProcessType.ColorRejection, Patch(Blue, Red), new() { ["maxPixelCount"] = 50 });

        Assert.Equal(100, Assert.IsType<ColorRejectionProcessResult>(result).RangeResult.MatchedPixelCount);
        Assert.False(result.Judge());
    }

    [Fact]
    public void BrightnessRejection_CountsBrightPixels()
    {
        var result = Inspect(ProcessType.BrightnessRejection, Patch(Black, White),
            new() { ["minBrightness"] = 200, ["maxBrightness"] = 255, ["maxPixelCount"] = 50 });

        // All 100 white patch pixels fall in 200 to 255, which exceeds the limit of 50.
        Assert.Equal(100, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.False(result.Judge());
    }

    [Theory]
    [InlineData(true, 100)]
    [InlineData(false, 0)]
    public void PreprocessChain_RunsFirstOnlyWhenApplyPreprocessingIsSet(bool apply, int brightPixels)
    {
        // The grey 150 patch is below minBrightness 200, so it counts only after OTSU binarisation
        // raises it.
        var model = CreateProcessModel(ProcessType.BrightnessRejection, Patch(Black, new MCvScalar(150, 150, 150)),
            new() { ["minBrightness"] = 200, ["maxBrightness"] = 255 }, null, Rect(0, 0, 100, 100));
        model.ApplyPreprocessing = apply;
        model.Preprocesses = [PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.BinarizeOTSU)];

        var result = Inspection.ProcessImage(model, null!, new VisionObjectManager());

        Assert.Equal(brightPixels, Assert.IsType<ProcessRangeResult<int>>(result).Value);
    }

    [Fact]
    public void ChessboardTiles_CountsTilesOfADrawnBoard()
    {
        var board = Filled(250, 250, White);
        // Rows and columns start at 50 with 25 px tiles; c starts at r % 2 and steps by 2, so 18
        // black tiles are drawn on the white background.
        for (var r = 0; r < 6; r++)
        for (var c = r % 2; c < 6; c += 2)
            CvInvoke.Rectangle(board, new Rectangle(50 + c * 25, 50 + r * 25, 25, 25), Black, -1);

        var result = Inspect(ProcessType.ChessboardTiles, board, new() { ["rowsExpected"] = 6, ["colsExpected"] = 6 });

        Assert.Equal(36, Assert.IsType<ProcessRangeResult<int>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(25, result.Objects.Count());
    }

    [Fact]
    public void LineCount_FindsTheFourSidesOfARectangle()
    {
        var image = Filled(200, 200, Black);
        CvInvoke.Rectangle(image, new Rectangle(50, 60, 100, 80), White, -1);

        // The filled 100 x 80 rectangle gives exactly four straight sides.
        var result = Inspect(ProcessType.LineCount, image, new() { ["MinCount"] = 4u, ["MaxCount"] = 4u });

        Assert.Equal(4u, Assert.IsType<ProcessRangeResult<uint>>(result).Value);
        Assert.True(result.Judge());
        Assert.Equal(4, result.Objects.Count());
    }

    [Fact]
    public void ProcessImage_RefusesWhatItCannotRun()
    {
        var noBitmap = CreateProcessModel(ProcessType.BlobCount, ThreeDiscs());
        noBitmap.Bitmaps = new ProcessBitmapSet();
        // An empty bitmap set throws rather than returning a fail result.
        Assert.Contains("Bitmap", Assert.Throws<InvalidOperationException>(() => Inspection.ProcessImage(noBitmap, null!)).Message);

        // A processor created with no model refuses to run.
        Assert.Throws<InvalidOperationException>(() => new ContourBlobCountProcessor().ProcessImage());

        var noManager = CreateProcessModel(ProcessType.BlobColor, Patch(Blue, Red));
        // BlobColor needs an object manager; a null one is reported by its parameter name.
        Assert.Equal("vObjectManager", Assert.Throws<ArgumentNullException>(() => Inspection.ProcessImage(noManager, null!, null)).ParamName);
    }

    [Fact]
    public void ProcessImage_TurnsAnInspectionErrorIntoAFailResult()
    {
        // TemplateMatch without a reference image fails inside the inspection, and ProcessImage
        // turns that error into a failed result instead of throwing.
        var model = CreateProcessModel(ProcessType.TemplateMatch, ThreeDiscs(), null, null, Rect(0, 0, 50, 50));

        var result = Inspection.ProcessImage(model, null!);

        Assert.False(Assert.IsType<FailProcessResult>(result).Judge());
        Assert.Contains("reference image", result.Details);
    }
}
