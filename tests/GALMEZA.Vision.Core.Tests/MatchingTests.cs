/*
 * Template, angled-fiducial and feature matching are checked by drawing the same pattern into a
 * reference image and, moved or turned, into a captured one, then running a model from
 * CreateProcessModel through ProcessImage. The template is either the second rectangle of the dual
 * ROI built by Dual, or, for feature matching, the reference cut by the single ROI. Cases whose
 * capture holds the pattern are paired with ones holding nothing or another seed's pattern, and
 * those must not pass. DrawPatch makes a pattern repeatable from its seed; DrawFiducial draws the
 * two-bar mark the angled match looks for.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Xunit;
using static GALMEZA.Vision.Core.Tests.TestSupport;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Template and feature matching inspections run through <see cref="ImageProcessing.ImageProcessing.ProcessImage"/>:
/// the template is cut from the reference image and looked for in the captured one.
/// </summary>
public class MatchingTests
{
    /// <summary>
    /// Ground of the patch images; patch colours run from 0 to 255, so they fall both darker and
    /// brighter than it.
    /// </summary>
    private static readonly MCvScalar MidGray = new(128, 128, 128);

    [Fact]
    public void TemplateMatch_FindsTheTemplateWhereItWasDrawn()
    {
        var reference = Filled(200, 200, MidGray);
        DrawPatch(reference, new Rectangle(60, 60, 60, 60), 1);
        var captured = Filled(200, 200, MidGray);
        DrawPatch(captured, new Rectangle(90, 80, 60, 60), 1);
        // The template zone covers exactly the reference patch, which is drawn again with the same
        // seed at (90, 80) in the capture, so the match should sit 30 px right and 20 px down.
        var model = CreateProcessModel(ProcessType.TemplateMatch, captured, null, reference,
            Dual(new Rectangle(20, 20, 160, 160), new Rectangle(60, 60, 60, 60)));

        var result = ImageProcessing.ImageProcessing.ProcessImage(model, null!);
        // The same reference and zones against a plain gray capture, where nothing like the
        // template exists.
        var missed = ImageProcessing.ImageProcessing.ProcessImage(CreateProcessModel(ProcessType.TemplateMatch,
            Filled(200, 200, MidGray), null, reference, Dual(new Rectangle(20, 20, 160, 160), new Rectangle(60, 60, 60, 60))), null!);

        var range = Assert.IsType<ProcessRangeResult<double>>(result);
        Assert.True(range.Judge());
        Assert.Equal(80, range.Min);
        // The found object's centre is the moved zone's middle: (90 + 30, 80 + 30) = (120, 110).
        Assert.Equal(new Point(120, 110), Assert.Single(result.Objects).ShapeInfo.Center);
        Assert.False(missed.Judge(), missed.Details);
    }

    [Fact]
    public void PatternMatch_TakesFloatImagesAndRefusesDepthsThatMatchingLacks()
    {
        var drawn = Filled(200, 200, MidGray);
        DrawPatch(drawn, new Rectangle(90, 80, 60, 60), 1);
        using var source = new Mat();
        // The template below is cut from this same float image, so the match at the patch is
        // exact.
        drawn.ConvertTo(source, DepthType.Cv32F);
        using var template = new Mat(source, new Rectangle(90, 80, 60, 60));
        using var doubleSource = new Mat();
        drawn.ConvertTo(doubleSource, DepthType.Cv64F);

        source.FindPatternMatch(template, 0.8, out var match);

        Assert.Equal(new Rectangle(90, 80, 60, 60), match.MatchZone);
        // OpenCV template matching takes only 8-bit and 32-bit float data, and the test expects a
        // 64-bit float source to be refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => doubleSource.FindPatternMatch(doubleSource, 0.8, out _));
    }

    [Fact]
    public void TemplateMatchAngled_FindsTheFiducialShiftedAndRotated()
    {
        var reference = Filled(200, 200, Black);
        DrawFiducial(reference, new PointF(100, 100), 0);
        var captured = Filled(200, 200, Black);
        // The capture's mark is moved by (+12, −7) and turned by −5 degrees; the template zone
        // (65, 70, 70, 60) holds the whole reference mark, whose bars span about x 75 to 125 and y
        // 80 to 120.
        DrawFiducial(captured, new PointF(112, 93), -5);
        var model = CreateProcessModel(ProcessType.TemplateMatchAngled, captured, null, reference,
            Dual(new Rectangle(20, 20, 160, 160), new Rectangle(65, 70, 70, 60)));

        var result = ImageProcessing.ImageProcessing.ProcessImage(model, null!);

        var angled = Assert.IsType<ProcessFiducialAngledResult>(result);
        Assert.True(angled.Judge(), angled.Details);
        Assert.Equal(-5, angled.Rotation);
        // The turned bars are drawn on whole pixels, so the found shift may be a pixel off.
        Assert.InRange(angled.Offset.X, 11, 13);
        Assert.InRange(angled.Offset.Y, -8, -6);
    }

    [Fact]
    public void TemplateMatchAngled_WithoutTheFiducial_IsNotValid()
    {
        var reference = Filled(200, 200, Black);
        DrawFiducial(reference, new PointF(100, 100), 0);
        var model = CreateProcessModel(ProcessType.TemplateMatchAngled, Filled(200, 200, Black), null, reference,
            Dual(new Rectangle(20, 20, 160, 160), new Rectangle(65, 70, 70, 60)));

        var result = ImageProcessing.ImageProcessing.ProcessImage(model, null!);

        var angled = Assert.IsType<ProcessFiducialAngledResult>(result);
        Assert.False(angled.Judge());
        Assert.Equal(Point.Empty, angled.Offset);
    }

    [Theory]
    [InlineData(ProcessType.SIFTFeatureMatch)]
    [InlineData(ProcessType.ORBFeatureMatch)]
    [InlineData(ProcessType.AKAZEFeatureMatch)]
    [InlineData(ProcessType.AKAZEFeatureMatch, AKAZEDescriptorType.Kaze)]
    [InlineData(ProcessType.BriskFeatureMatch)]
    public void FeatureMatch_FindsTheTemplateWhereItWasDrawn(ProcessType type, AKAZEDescriptorType? descriptor = null)
    {
        var reference = Filled(300, 300, MidGray);
        DrawPatch(reference, new Rectangle(50, 50, 120, 120), 2);
        var captured = Filled(300, 300, MidGray);
        DrawPatch(captured, new Rectangle(110, 90, 120, 120), 2);
        var other = Filled(300, 300, MidGray);
        // Same place as the captured patch but seed 3, so its shapes and colours differ and it
        // must not match.
        DrawPatch(other, new Rectangle(110, 90, 120, 120), 3);

        var values = new Dictionary<string, object> { ["minKeyPointsCount"] = 10 };
        if (descriptor != null)
            values["descriptorType"] = descriptor.Value;

        var found = ImageProcessing.ImageProcessing.ProcessImage(
            CreateProcessModel(type, captured, values, reference, Rect(20, 20, 260, 260)), null!);
        var missed = ImageProcessing.ImageProcessing.ProcessImage(
            CreateProcessModel(type, other, values, reference, Rect(20, 20, 260, 260)), null!);

        // The template is the reference cut by the same ROI, so its first corner moves by the shift of the patch.
        Assert.True(found.Judge(), found.Details);
        // ROI corner (20, 20) plus the patch shift (110 − 50, 90 − 50) = (60, 40) gives (80, 60),
        // with 2 px allowed either way.
        var corner = found.Objects.Single(o => o.Name == "Point_0").ShapeInfo.Center;
        Assert.InRange(corner.X, 78, 82);
        Assert.InRange(corner.Y, 58, 62);
        Assert.False(missed.Judge(), missed.Details);
    }

    [Fact]
    public void BriskThresholdDefaultLiesInItsCatalogRange()
    {
        var threshold = ProcessVisionDbCatalog.GetProcessModel(ProcessType.BriskFeatureMatch).ParameterCatalog.Single(p => p.Name == "threshold");
        // All three values go through Convert.ToInt32, so whatever numeric type the catalogue
        // holds compares as an int.
        Assert.InRange(Convert.ToInt32(threshold.DefaultValue), Convert.ToInt32(threshold.MinValue), Convert.ToInt32(threshold.MaxValue));
    }

    /// <summary>Random coloured rectangles and discs inside the area, the same for the same seed.</summary>
    private static void DrawPatch(Mat image, Rectangle area, int seed)
    {
        // A seeded Random repeats its sequence, so seed 1 draws the same patch in reference and
        // capture.
        var random = new Random(seed);
        for (var i = 0; i < 25; i++)
        {
            var (x, y) = (area.X + random.Next(area.Width - 10), area.Y + random.Next(area.Height - 10));
            var colour = new MCvScalar(random.Next(256), random.Next(256), random.Next(256));
            // Even steps draw filled rectangles, odd steps discs of radius 3 to 7. A width of 5 +
            // Next(Right − x − 5) ends by Right − 1: with area (60, 60, 60, 60) and x = 100 it is
            // at most 19, ending by x 119.
            if (i % 2 == 0)
                CvInvoke.Rectangle(image, new Rectangle(x, y, 5 + random.Next(area.Right - x - 5), 5 + random.Next(area.Bottom - y - 5)), colour, -1);
            else
                CvInvoke.Circle(image, new Point(x + 5, y + 5), 3 + random.Next(5), colour, -1);
        }
    }

    /// <summary>Two parallel white bars around the centre, turned clockwise by the angle.</summary>
    private static void DrawFiducial(Mat image, PointF center, float angle)
    {
        var radians = angle * Math.PI / 180;
        foreach (var along in new[] { -14, 14 })
        {
            // Each bar centre lies 14 px from the mark centre along the turned vertical: at angle
            // 0 and centre (100, 100) the 50x12 bars sit at (100, 86) and (100, 114).
            var barCenter = new PointF(center.X - (float)(along * Math.Sin(radians)), center.Y + (float)(along * Math.Cos(radians)));
            // Corners are rounded to whole pixels for FillPoly, so the drawn turn and shift only
            // come close to the asked ones.
            var corners = new RotatedRect(barCenter, new SizeF(50, 12), angle).GetVertices().Select(Point.Round).ToArray();
            using var bar = new VectorOfPoint(corners);
            CvInvoke.FillPoly(image, bar, White);
        }
    }

    /// <summary>A dual ROI as the search zones store it: the search rectangle, then the template rectangle.</summary>
    private static IRoiDefinition Dual(Rectangle search, Rectangle template) =>
        ROIUtilities.GetRoiDefinition(ShapeType.DualRectangle,
        [
            ROIUtilities.ToRectangularCoordinate(new PointD(search.Left, search.Top), new PointD(search.Right, search.Bottom), position: 0),
            ROIUtilities.ToRectangularCoordinate(new PointD(template.Left, template.Top), new PointD(template.Right, template.Bottom), position: 1)
        ], 1);
}
