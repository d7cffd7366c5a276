/*
 * Every registered preprocess type runs on a small image that Draw makes from a name, and its
 * result is checked at chosen pixels. Type_does_its_operation turns each row's name and value
 * pairs into a dictionary, writes the source to a temporary PNG when a value asks for a file, and
 * runs the type through Run. Pixel then reads the channels, which are compared within 4 levels.
 * The facts check the catalogue's names and descriptions, the histogram and threshold that
 * BinarizeOTSU sends to a visualizer, and the exceptions for unknown types and null arguments.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using Xunit;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Runs every preprocess type the registry offers as a caller does (model from the catalogue, preprocessor from the
/// registry, PreprocessImage, ResultMat) on images drawn here, and checks the registry's answers and error paths.
/// </summary>
public class PreprocessRegistryTests
{
    /// <summary>
    /// Each row: the type, the image it runs on, the expected pixels ("x,y=gray" for a one-channel result,
    /// "x,y=b/g/r" for a colour one, each within 4 levels) and the parameter values given by name.
    /// </summary>
    [Theory]
    [InlineData(PreprocessType.ExtractPlane, "scene", "47,47=50 25,25=220 70,25=255 72,72=200 25,72=255")]
    [InlineData(PreprocessType.ExtractPlane, "scene", "47,47=50 25,25=220 70,25=0 72,72=200 25,72=0", "ep_plane", BackplaneType.Green)]
    [InlineData(PreprocessType.GrayScale, "scene", "47,47=50 25,25=220 70,25=76 72,72=117 25,72=29")]
    [InlineData(PreprocessType.BinarizeOTSU, "scene", "47,47=0 25,25=255 70,25=0 72,72=0 25,72=0")]
    [InlineData(PreprocessType.BinarizeOTSU, "scene", "47,47=255 25,25=0 70,25=255 72,72=0 25,72=255",
        "useOptimalThreshold", false, "threshold", 100, "invert", true)]
    [InlineData(PreprocessType.ColorThreshold, "scene", "47,47=255/0/0 25,25=0/255/255 70,25=255/0/255 72,72=255/255/0 25,72=0/0/0",
        "RedLower", 200, "RedUpper", 255, "GreenLower", 150, "GreenUpper", 255, "BlueLower", 0, "BlueUpper", 100)]
    [InlineData(PreprocessType.GrayThreshold, "scene", "47,47=0 25,25=0 70,25=255 72,72=255 25,72=0",
        "LowerThreshold", 60, "UpperThreshold", 120)]
    [InlineData(PreprocessType.VarianceThreshold, "scene", "10,25=255 25,25=0 47,47=0")]
    [InlineData(PreprocessType.HysteresisTreshold, "bars", "15,50=255 25,50=255 65,50=0 45,50=0")]
    [InlineData(PreprocessType.AdaptiveTreshold, "gradient", "20,50=255 60,20=0 20,20=0", "blockSize", 51)]
    [InlineData(PreprocessType.Denoise, "salt", "25,25=100/100/100 20,20=100/100/100")]
    [InlineData(PreprocessType.AdaptiveDenoise, "salt", "25,25=100/100/100 20,20=100/100/100")]
    [InlineData(PreprocessType.BilateralDenoise, "salt", "25,25=106/106/106 20,20=100/100/100")]
    [InlineData(PreprocessType.DCTDenoise, "salt", "25,25=100/100/100 20,20=100/100/100")]
    [InlineData(PreprocessType.Sharpen, "steps", "20,50=100/100/100 49,50=50/50/50 50,50=200/200/200 80,50=150/150/150")]
    [InlineData(PreprocessType.UnsharpMask, "steps", "20,50=100/100/100 49,50=84/84/84 50,50=166/166/166 80,50=150/150/150")]
    [InlineData(PreprocessType.BlurredBackgroundRemoval, "line", "10,10=255/255/255 50,50=0/0/0")]
    [InlineData(PreprocessType.Bitwise, "scene", "47,47=205/205/205 25,25=35/35/35 70,25=255/255/0")]
    [InlineData(PreprocessType.Bitwise, "scene", "47,47=50/0/50 25,25=220/0/220 70,25=0/0/255 72,72=0/0/0",
        "operation", BitwiseOperation.AND, "Red", 255, "Green", 0, "Blue", 255)]
    [InlineData(PreprocessType.Bitwise, "scene", "47,47=0/0/0 25,25=0/0/0 70,25=0/0/0",
        "operation", BitwiseOperation.XOR, "UsePixelValue", false, "bitmap2", "file")]
    [InlineData(PreprocessType.Bitwise, "grey", "47,47=50 25,25=220 70,25=76",
        "operation", BitwiseOperation.AND, "UsePixelValue", false, "bitmap2", "file")]
    [InlineData(PreprocessType.Comparison, "scene", "47,47=0/50/50 25,25=220/220/220 70,25=0/0/255 72,72=0/200/0",
        "operation", ComparisonOperation.Less, "Red", 40, "Green", 40, "Blue", 60)]
    [InlineData(PreprocessType.MathOperation, "scene", "47,47=80/70/60 25,25=250/240/230 25,72=255/20/10",
        "operation", MathOperation.Add, "Red", 10, "Green", 20, "Blue", 30)]
    [InlineData(PreprocessType.MathOperation, "scene", "47,47=180/180/180 25,25=248/248/248 70,25=0/0/255",
        "operation", MathOperation.Logarithmic)]
    [InlineData(PreprocessType.Morphological, "shapes", "59,25=255/255/255 57,25=0/0/0 75,25=255/255/255")]
    [InlineData(PreprocessType.AdvancedMorphological, "shapes", "50,90=0/0/0 75,25=255/255/255")]
    [InlineData(PreprocessType.AdvancedMorphological, "border", "10,10=0/0/0 60,60=255/255/255", "operation", AdvancedMorphoOperation.RejectBorder)]
    [InlineData(PreprocessType.ImageTransform, "scene", "74,25=220/220/220 29,25=0/0/255", "flipHorizontal", true)]
    [InlineData(PreprocessType.Thinning, "shapes", "50,60=0 50,69=0 50,64=255")]
    [InlineData(PreprocessType.SkewCorrection, "tilted", "45,100=255 155,100=255 45,80=0 155,120=0")]
    [InlineData(PreprocessType.EdgeDetection, "steps", "49,50=255 20,50=0 80,50=0")]
    [InlineData(PreprocessType.StatisticalCanny, "steps", "49,50=255 20,50=0 80,50=0")]
    [InlineData(PreprocessType.BCG, "steps", "20,50=160/160/160 80,50=235/235/235", "contrast", 1.5, "brightness", 10)]
    [InlineData(PreprocessType.BCGperChannel, "steps", "20,50=50/100/255", "redBrightness", 40, "redContrast", 30, "blueContrast", 0.5)]
    [InlineData(PreprocessType.BrightnessAndContrastCorrection, "steps", "20,50=96/96/96 80,50=171/171/171", "contrast", 1.5, "brightness", 10)]
    [InlineData(PreprocessType.BrightnessAndContrastCorrectionPerChannel, "steps", "20,50=114/100/0 80,50=139/150/255", "redBrightness", 40, "redContrast", 30, "blueContrast", 0.5)]
    [InlineData(PreprocessType.BrightnessAndContrastCorrectionPerChannel, "grey", "47,47=21 70,25=60",
        "redContrast", 1.5, "greenContrast", 1.5, "blueContrast", 1.5, "redBrightness", 10, "greenBrightness", 10, "blueBrightness", 10)]
    [InlineData(PreprocessType.ColorFilteredBCG, "scene", "47,47=50/50/50 70,25=30/30/255 72,72=0/200/0",
        "HUELimits", "(0, 30, 50, 100, 50, 100)", "brightness", 30, "contrast", 30)]
    [InlineData(PreprocessType.Kmeans, "levels", "20,50=0/0/0 60,50=248/248/248 90,50=248/248/248")]
    [InlineData(PreprocessType.ColorRange, "scene", "70,25=0/0/255 72,72=0/0/0 25,72=0/0/0")]
    [InlineData(PreprocessType.RoundnessFilter, "shapes", "25,25=255 75,25=0 50,65=0")]
    [InlineData(PreprocessType.ShapeFilter, "shapes", "50,65=255 108,80=0 75,25=0 25,25=0")]
    [InlineData(PreprocessType.HistogramEqualization, "steps", "20,50=0/0/0 80,50=255/255/255")]
    [InlineData(PreprocessType.AdaptiveHistogramEqualization, "steps", "20,50=192/192/192 80,50=255/255/255")]
    [InlineData(PreprocessType.Normalization, "steps", "20,50=0/0/0 80,50=255/255/255")]
    public void Type_does_its_operation(PreprocessType type, string image, string expected, params object[] values)
    {
        using var source = Draw(image);
        // A new Guid keeps the temporary file name apart from other rows running at the same time.
        var file = Path.Combine(Path.GetTempPath(), $"preprocess-second-{Guid.NewGuid():N}.png");
        var named = new Dictionary<string, object>();
        // Row values alternate name and value. The word "file" becomes the path of the temporary
        // PNG, which the Bitwise rows use for their second bitmap.
        for (var i = 0; i < values.Length; i += 2)
            named[(string)values[i]] = values[i + 1] is "file" ? file : values[i + 1];
        // The PNG is written only when some value points at it, and it holds the source itself: an
        // XOR with it gives black, and an AND gives the source back.
        if (named.ContainsValue(file)) CvInvoke.Imwrite(file, source);

        try
        {
            // Run goes the caller's way: a model from the catalogue with these values, a
            // preprocessor from the registry, PreprocessImage, then ResultMat.
            using var result = Run(type, source, named);

            var actual = new List<string>();
            var wrong = false;
            // Each point reads "x,y=values": "70,25=255/0/255" gives x 70, y 25 and wanted
            // channels [255, 0, 255] in BGR order.
            foreach (var point in expected.Split(' '))
            {
                var (x, y) = (int.Parse(point.Split('=')[0].Split(',')[0]), int.Parse(point.Split('=')[0].Split(',')[1]));
                var want = point.Split('=')[1].Split('/').Select(int.Parse).ToArray();
                var got = Pixel(result, x, y);
                actual.Add($"{x},{y}={string.Join('/', got)}");
                // A differing channel count fails too, so a one-channel expectation against a
                // colour result is caught. Otherwise each channel may be off by at most 4.
                wrong |= want.Length != got.Length || want.Zip(got).Any(p => Math.Abs(p.First - p.Second) > 4);
            }
            // Every checked pixel's actual values go into the message in the row's own format, so
            // a failing row shows what came out.
            Assert.False(wrong, $"{type}: expected {expected}, got {string.Join(' ', actual)}");
            // Every type must also keep the source size.
            Assert.Equal(source.Size, result.Size);
        }
        finally
        {
            // File.Delete does not throw when the file was never written, so this runs for every
            // row.
            File.Delete(file);
        }
    }

    [Fact]
    public void Every_registered_type_has_a_name_and_a_description()
    {
        // Every key of the static catalogue is checked, so a newly added type also needs a
        // presentable name and description.
        foreach (var type in PreprocessVisionDbCatalog.MethodParamCatalogStatic.Keys)
        {
            Assert.False(string.IsNullOrWhiteSpace(PreprocessVisionDbCatalog.GetPresentableProcessName(type)), $"{type}");
            Assert.False(string.IsNullOrWhiteSpace(PreprocessVisionDbCatalog.GetPresentableProcessDescription(type)), $"{type}");
        }
    }

    [Fact]
    public void BinarizeOTSU_with_a_container_reports_the_histogram_and_the_threshold()
    {
        using var source = Draw("scene");
        var visualizer = new RecordingVisualizer();
        var model = PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.BinarizeOTSU);
        // The preprocessor gets the visualizer and a 50x50 ROI with ID 7. The recorded set is
        // keyed by that ID and by the name "Binarize".
        var preprocessor = PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(
            source, model, visualizer, TestSupport.Rect(0, 0, 50, 50, id: 7));
        preprocessor.PreprocessImage();

        var (roiId, processName, set) = Assert.Single(visualizer.Sets);
        Assert.Equal((7, "Binarize"), (roiId, processName));
        // The histogram sums to 100 × 100 = 10000 counts, the whole image and not only the 50x50
        // ROI.
        Assert.Equal(100 * 100, set.Values.Sum());
        // Bin 220 holds the 30x30 square: 900 pixels of gray 220.
        Assert.Equal(30 * 30, set.Values[220]);
        // The scene's gray levels are 29, 50, 76, 117 and 220, so any threshold from 117 to 219
        // parts the square from the rest.
        Assert.InRange(Assert.Single(set.Constants).Value, 117, 219);
    }

    [Fact]
    public void Unregistered_types_and_missing_arguments_are_refused()
    {
        using var source = Draw("scene");
        // Undefined and a value outside the enum are both refused when the model is built.
        Assert.Throws<ArgumentException>(() => PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.Undefined));
        Assert.Throws<ArgumentException>(() => PreprocessVisionDbCatalog.GeneratePreprocessModel((PreprocessType)999));
        // A hand-made Undefined model gets past model building; the registry refuses it with
        // InvalidOperationException when asked for a preprocessor.
        Assert.Throws<InvalidOperationException>(() => PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(
            source, new PreprocessSingleModel(PreprocessType.Undefined, []), null!));
        var model = PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.GrayScale);
        // A null source and a null model are each refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(null!, model, null!));
        Assert.Throws<ArgumentNullException>(() => PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(source, null!, null!));
    }

    private static Mat Run(PreprocessType type, Mat source, Dictionary<string, object> values)
    {
        var model = PreprocessVisionDbCatalog.GeneratePreprocessModel(type, values);
        // No visualizer is given; null is passed for it.
        var preprocessor = PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(source, model, null!);
        preprocessor.PreprocessImage();
        return preprocessor.ResultMat;
    }

    /// <summary>The channel values of one pixel.</summary>
    private static int[] Pixel(Mat mat, int x, int y)
    {
        var data = mat.GetData();
        // A rank-2 array is read as one channel; otherwise the array is indexed [y, x, channel].
        // Convert.ToInt32 reads any element type as an int.
        return data.Rank == 2
            ? [Convert.ToInt32(data.GetValue(y, x))]
            : Enumerable.Range(0, mat.NumberOfChannels).Select(c => Convert.ToInt32(data.GetValue(y, x, c))).ToArray();
    }

    /// <summary>The BGR test images, 100x100 unless said otherwise.</summary>
    private static Mat Draw(string image)
    {
        switch (image)
        {
            case "scene": // gray 50 ground; white square, red disk, green and blue rectangles
            {
                // The checked points 47,47, 25,25, 70,25, 72,72 and 25,72 fall one in each region:
                // the gray 50 ground, the 220 square at 10–39, the pure red disk, the green 200
                // block from (55, 55) and the blue 255 block from (10, 55).
                var mat = TestSupport.Filled(100, 100, new MCvScalar(50, 50, 50));
                CvInvoke.Rectangle(mat, new Rectangle(10, 10, 30, 30), new MCvScalar(220, 220, 220), -1);
                CvInvoke.Circle(mat, new Point(70, 25), 15, new MCvScalar(0, 0, 255), -1);
                CvInvoke.Rectangle(mat, new Rectangle(55, 55, 35, 35), new MCvScalar(0, 200, 0), -1);
                CvInvoke.Rectangle(mat, new Rectangle(10, 55, 30, 35), new MCvScalar(255, 0, 0), -1);
                return mat;
            }
            case "grey": // the scene in one channel
            {
                var mat = new Mat();
                // The usual BGR-to-gray weights give red 255 × 0.299 = 76, green 200 × 0.587 = 117
                // and blue 255 × 0.114 = 29, the values the GrayScale row expects.
                CvInvoke.CvtColor(Draw("scene"), mat, ColorConversion.Bgr2Gray);
                return mat;
            }
            case "steps": // 100 on the left half, 150 on the right
            {
                var mat = TestSupport.Filled(100, 100, new MCvScalar(100, 100, 100));
                // Column 49 is the last at 100 and column 50 the first at 150, so the rows probe
                // the step itself, where Sharpen is expected to give 50 and 200.
                CvInvoke.Rectangle(mat, new Rectangle(50, 0, 50, 100), new MCvScalar(150, 150, 150), -1);
                return mat;
            }
            case "levels": // 0, 240 and 255 side by side
            {
                var mat = TestSupport.Filled(100, 100, TestSupport.Black);
                // Columns 0–49 stay 0, 50–74 become 240 and 75–99 become 255. The 248 the Kmeans
                // row expects for both bright parts is close to their mean, 247.5.
                CvInvoke.Rectangle(mat, new Rectangle(50, 0, 25, 100), new MCvScalar(240, 240, 240), -1);
                CvInvoke.Rectangle(mat, new Rectangle(75, 0, 25, 100), TestSupport.White, -1);
                return mat;
            }
            case "salt": // gray 100 with single 160 pixels every 10
            {
                var mat = TestSupport.Filled(100, 100, new MCvScalar(100, 100, 100));
                // Salt pixels sit at 5, 15, …, 95 on both axes, so 25,25 lands on one and 20,20
                // between them.
                for (var y = 5; y < 100; y += 10)
                for (var x = 5; x < 100; x += 10)
                    CvInvoke.Rectangle(mat, new Rectangle(x, y, 1, 1), new MCvScalar(160, 160, 160), -1);
                return mat;
            }
            case "bars": // strong bar, weak bar touching it, lone weak bar
            {
                var mat = TestSupport.Filled(100, 100, TestSupport.Black);
                // The strong 250 bar covers x 10–19, a weak 150 bar covers 20–29 touching it, and
                // a lone weak bar covers 60–69. The hysteresis row expects x 25 kept and x 65
                // dropped.
                CvInvoke.Rectangle(mat, new Rectangle(10, 0, 10, 100), new MCvScalar(250, 250, 250), -1);
                CvInvoke.Rectangle(mat, new Rectangle(20, 0, 10, 100), new MCvScalar(150, 150, 150), -1);
                CvInvoke.Rectangle(mat, new Rectangle(60, 0, 10, 100), new MCvScalar(150, 150, 150), -1);
                return mat;
            }
            case "gradient": // ground 40 + x, with a square 40 brighter than the ground around it
            {
                var mat = TestSupport.Filled(100, 100, TestSupport.Black);
                for (var x = 0; x < 100; x++)
                {
                    // Only columns 10–29 carry the bright square, and only on rows 40–59.
                    var bright = x is >= 10 and < 30 ? 40 : 0;
                    // Each column is a one-pixel line of 40 + x, and the square rows are redrawn
                    // at 80 + x. At (20, 50) that gives 100 against a ground of 60 in the same
                    // column.
                    CvInvoke.Line(mat, new Point(x, 0), new Point(x, 99), new MCvScalar(40 + x, 40 + x, 40 + x), 1, LineType.EightConnected);
                    if (bright > 0)
                        CvInvoke.Line(mat, new Point(x, 40), new Point(x, 59), new MCvScalar(80 + x, 80 + x, 80 + x), 1, LineType.EightConnected);
                }
                return mat;
            }
            case "line": // bright ground 200 with a dark 3-pixel line
            {
                var mat = TestSupport.Filled(100, 100, new MCvScalar(200, 200, 200));
                // Rows 49–51 are dark from x 10 to 89; 50,50 lies on the line and 10,10 on the
                // ground.
                CvInvoke.Rectangle(mat, new Rectangle(10, 49, 80, 3), new MCvScalar(50, 50, 50), -1);
                return mat;
            }
            case "shapes": // 120x120 black: disk, square, long horizontal bar, vertical bar, 2x2 dot
            {
                // The image is 120x120 because the vertical bar reaches x 112 and y 110.
                var mat = TestSupport.Filled(120, 120, TestSupport.Black);
                CvInvoke.Circle(mat, new Point(25, 25), 15, TestSupport.White, -1);
                CvInvoke.Rectangle(mat, new Rectangle(60, 10, 30, 30), TestSupport.White, -1);
                // The horizontal bar covers rows 60–69; the Thinning row expects row 64 to stay
                // lit and rows 60 and 69 to go dark.
                CvInvoke.Rectangle(mat, new Rectangle(10, 60, 80, 10), TestSupport.White, -1);
                CvInvoke.Rectangle(mat, new Rectangle(105, 50, 8, 61), TestSupport.White, -1);
                CvInvoke.Rectangle(mat, new Rectangle(50, 90, 2, 2), TestSupport.White, -1);
                return mat;
            }
            case "border": // black: a square on the top left corner, a disk inside
            {
                var mat = TestSupport.Filled(100, 100, TestSupport.Black);
                // The square touches the top and left edges, and the disk centred at (60, 60)
                // touches neither. The RejectBorder row expects 10,10 dark and 60,60 lit.
                CvInvoke.Rectangle(mat, new Rectangle(0, 0, 20, 20), TestSupport.White, -1);
                CvInvoke.Circle(mat, new Point(60, 60), 15, TestSupport.White, -1);
                return mat;
            }
            case "tilted": // 200x200 black with a 120x30 bar turned 10 degrees about the centre
            {
                var mat = TestSupport.Filled(200, 200, TestSupport.Black);
                var t = 10 * Math.PI / 180;
                // Turns about (100, 100) by 10 degrees, clockwise on screen since y points down.
                // Corner (60, −15) lands at (161.69, 95.65), rounded to (162, 96).
                Point Turn(double x, double y) => new((int)Math.Round(100 + x * Math.Cos(t) - y * Math.Sin(t)), (int)Math.Round(100 + x * Math.Sin(t) + y * Math.Cos(t)));
                using var bar = new VectorOfPoint([Turn(-60, -15), Turn(60, -15), Turn(60, 15), Turn(-60, 15)]);
                CvInvoke.FillPoly(mat, bar, TestSupport.White);
                return mat;
            }
            default:
                // An unknown image name throws, so a mistyped name in a row fails at once.
                throw new ArgumentOutOfRangeException(nameof(image), image, null);
        }
    }
}
