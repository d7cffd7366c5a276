/*
 * Runs the centre line, pointer angle and text recognition inspections end to end on images drawn
 * in memory. Each model comes from CreateProcessModel and goes through ProcessImage. The pointer
 * angle test needs two steps in order. First a centre line is read over the upward needle and
 * stored in a VisionObjectManager under id 1. Then a pointer angle model names that id in its
 * step-id parameter. With no stored result, that step comes back as a FailProcessResult.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Xunit;
using static GALMEZA.Vision.Core.ImageProcessing.ImageProcessing;
using static GALMEZA.Vision.Core.Tests.TestSupport;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// The centre line, pointer angle and text recognition inspections, run through <c>ImageProcessing.ProcessImage</c> on
/// needles and text drawn in the test. Needle angles are in image coordinates (y down), measured from the right.
/// </summary>
public class PointerAndTextTests
{
    /// <summary>
    /// Shared centre of every drawn needle and of each annulus ROI.
    /// </summary>
    private static readonly Point Hub = new(100, 100);

    /// <summary>Hough settings for needles about 70 px long inside the annulus.</summary>
    private static Dictionary<string, object> Hough() =>
        new() { ["L_intersectionsThreshold"] = 30, ["L_minLineLength"] = 30, ["L_maxGapsBetweenLines"] = 5 };

    /// <summary>
    /// A 200x200 black dial: a filled needle pointing up (the earlier position), an outlined needle 16 px wide at
    /// <paramref name="degrees"/> (the current one, read without Canny) and the chaplet dot to the right of the hub.
    /// </summary>
    private static Mat Dial(double degrees)
    {
        var dial = Filled(200, 200, Black);
        CvInvoke.Line(dial, Hub, new Point(100, 10), White, 16);
        // c and s form the unit direction of the current needle.
        double a = degrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
        foreach (var side in new[] { -8, 8 })
        {
            // Goes r px along the needle and side px across it, so the two edges lie 16 px apart.
            // For 60 degrees, r 90 and side 8, this gives (138, 182).
            Point At(double r) => new((int)Math.Round(100 + r * c - side * s), (int)Math.Round(100 + r * s + side * c));
            CvInvoke.Line(dial, At(0), At(90), White, 1);
        }
        // The dot sits 70 px right of the hub, where the circle ROI of PointerAngleModel looks for
        // it.
        CvInvoke.Circle(dial, new Point(170, 100), 8, White, -1);
        return dial;
    }

    /// <summary>An annulus ROI around the hub; its thetas turn counter-clockwise on screen.</summary>
    private static AnnulusRoiDefinition Annulus(double thetaStart, double thetaEnd) =>
        new(new PointD { X = Hub.X, Y = Hub.Y }, 20, 95, thetaStart, thetaEnd);

    private static ProcessModel PointerAngleModel(Mat dial, int earlierStepId)
    {
        var values = Hough();
        // A window of 3 degrees either side of the expected 60.
        values["MinAngle"] = 57.0;
        values["MaxAngle"] = 63.0;
        // Counter-clockwise on screen, 270 to 330 is the lower-right sector. It holds the needle
        // at 60 image degrees, which is 300 on screen. The 20 px circle encloses the 8 px dot.
        var model = CreateProcessModel(ProcessType.GetPointerAngle, dial, values, rois:
            [Annulus(270, 330), new CircleRoiDefinition(new PointD { X = 170, Y = 100 }, 20)]);
        // Points the model at the stored result that the manager keeps under this id.
        model.ProcessParamValues[PointerAngleParameters.StepIdPosition].VstepResultId = earlierStepId;
        return model;
    }

    [Fact]
    public void GetCenterLine_FindsTheAxisOfANeedleAt60Degrees()
    {
        var image = Filled(200, 200, Black);
        // An offset of (45, 78) from the hub gives atan(78/45), about 60 degrees.
        CvInvoke.Line(image, Hub, new Point(145, 178), White, 12);
        var model = CreateProcessModel(ProcessType.GetCenterLine, image, Hough(), rois: Annulus(0, 359));

        var result = Assert.IsType<ProcessLineResult>(ProcessImage(model, null));

        Assert.True(result.Judge());
        var line = result.Value;
        // The angle is reduced modulo 180 so that it describes the line rather than the segment's
        // direction.
        Assert.InRange(Math.Atan2(line.P2.Y - line.P1.Y, line.P2.X - line.P1.X) * 180 / Math.PI % 180, 59, 61);
        // P1 must lie within 2 px of the 60 degree line through the hub, where y - 100 = (x -
        // 100)·√3.
        Assert.InRange(line.P1.Y - 100 - (line.P1.X - 100) * Math.Sqrt(3), -2, 2);
    }

    [Fact]
    public void GetPointerAngle_ReadsTheNeedleAgainstTheLineOfAnEarlierStep()
    {
        var dial = Dial(60);
        var manager = new VisionObjectManager();
        // The sector from 60 to 120 brackets the upward filled needle (90 on screen), so step 1
        // stores the earlier position.
        var earlier = CreateProcessModel(ProcessType.GetCenterLine, dial, Hough(), rois: Annulus(60, 120));
        manager.AddOrReplace(1, ProcessImage(earlier, null));

        var result = Assert.IsType<ProcessRangeResult<double>>(ProcessImage(PointerAngleModel(dial, 1), null, manager));

        // The range 58 to 62 lies inside the 57 to 63 limits, so Judge must also pass.
        Assert.InRange(result.Value, 58, 62);
        Assert.True(result.Judge());
    }

    [Fact]
    public void GetPointerAngle_FailsWithoutAResultOfTheEarlierStep()
    {
        var result = ProcessImage(PointerAngleModel(Dial(60), 1), null, new VisionObjectManager());

        Assert.IsType<FailProcessResult>(result);
        Assert.Contains("step id '1'", result.Details);
    }

    /// <summary>
    /// In the second case, DigitsOnly drops the A, so "1234" is read and fails against "A1234".
    /// </summary>
    [Theory]
    [InlineData("HELLO", ImageCharacterWhiteListType.WholeSet, "HELLO", "HELLO", true)]
    [InlineData("A1234", ImageCharacterWhiteListType.DigitsOnly, "A1234", "1234", false)]
    public void TextRecognition_ReadsDrawnTextAndComparesItWithTheExpectedText(string drawn,
        ImageCharacterWhiteListType whiteList, string expected, string read, bool passes)
    {
        var result = Assert.IsType<ProcessTextRecognitionResult>(ProcessImage(TextModel(drawn, new()
        {
            ["ExpectedText"] = expected,
            ["WhiteListType"] = whiteList
        }), null));

        Assert.Equal(read, result.Value);
        Assert.Equal(passes, result.Judge());
    }

    [Fact]
    public void TextRecognition_FailsWithAnOrdinaryErrorWhenTheLanguageDataIsMissing()
    {
        // Missing language data must come back as a FailProcessResult whose details name the file,
        // not as a thrown exception.
        var result = ProcessImage(TextModel("HELLO", new() { ["ExpectedText"] = "HELLO", ["Language"] = OcrLanguage.OCRA }), null);

        Assert.IsType<FailProcessResult>(result);
        Assert.Contains("ocr.traineddata", result.Details);
    }

    private static ProcessModel TextModel(string text, Dictionary<string, object> values)
    {
        var image = Filled(300, 100, White);
        // The text starts at x 20 on a baseline at y 70, and the ROI covers the whole image.
        CvInvoke.PutText(image, text, new Point(20, 70), FontFace.HersheySimplex, 2, Black, 4);
        return CreateProcessModel(ProcessType.TextRecognition, image, values, rois: Rect(0, 0, 300, 100));
    }
}
