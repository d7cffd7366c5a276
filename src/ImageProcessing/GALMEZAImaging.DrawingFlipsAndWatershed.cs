using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Features2D;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Drawing, flips and whole-image rotations, watershed blob location and key point feature
/// matching used by the processors and toolkits.
/// </summary>
public static partial class GALMEZAImaging
{
    /// <summary>
    /// Length of each dash and of each gap of a dashed line, in pixels.
    /// </summary>
    private const int DashLength = 10;

    /// <summary>
    /// Share of its blob's largest distance to the background a pixel must have to be sure
    /// foreground in the watershed.
    /// </summary>
    private const double WatershedForegroundRatio = 0.7;

    /// <summary>
    /// Number of nearest descriptors looked up for each image descriptor in a feature match.
    /// </summary>
    private const int FeatureMatchNeighbours = 2;

    #region Drawing

    /// <summary>
    /// Draws a line from <paramref name="first"/> to <paramref name="second"/>.
    /// </summary>
    public static void DrawLine<TInputOutputArray>(ref TInputOutputArray source, Point first, Point second, Color color, int thickness = 1)
        where TInputOutputArray : IInputOutputArray
    {
        ArgumentNullException.ThrowIfNull(source);
        CvInvoke.Line(source, first, second, ToScalar(color), thickness);
    }

    /// <summary>
    /// Draws a dashed line from <paramref name="first"/> to <paramref name="second"/>: dashes and
    /// gaps of <see cref="DashLength"/> pixels, starting with a dash.
    /// </summary>
    public static void DrawDashedLine<TInputOutputArray>(ref TInputOutputArray source, Point first, Point second, Color color, int thickness = 1)
        where TInputOutputArray : IInputOutputArray
    {
        ArgumentNullException.ThrowIfNull(source);
        double length = GetDistanceBetweenPoints(first, second);
        MCvScalar scalar = ToScalar(color);
        for (double start = 0; start < length; start += 2 * DashLength)
        {
            double end = Math.Min(start + DashLength, length);
            CvInvoke.Line(source, GetPointAlong(first, second, start / length), GetPointAlong(first, second, end / length), scalar, thickness);
        }
    }

    /// <summary>
    /// Draws a circle; a negative thickness fills it.
    /// </summary>
    public static void DrawCircle<TInputOutputArray>(ref TInputOutputArray source, Point center, int radius, Color color, int thickness = 1)
        where TInputOutputArray : IInputOutputArray
    {
        ArgumentNullException.ThrowIfNull(source);
        CvInvoke.Circle(source, center, radius, ToScalar(color), thickness);
    }

    /// <summary>
    /// Draws a circle of the same radius at each centre; a negative thickness fills them.
    /// </summary>
    public static void DrawCircles<TInputOutputArray>(ref TInputOutputArray source, IEnumerable<Point> centers, int radius, Color color, int thickness = 1)
        where TInputOutputArray : IInputOutputArray
    {
        ArgumentNullException.ThrowIfNull(centers);
        foreach (Point center in centers)
            DrawCircle(ref source, center, radius, color, thickness);
    }

    /// <summary>
    /// Draws a whole ellipse with half-axes <paramref name="axes"/>, rotated by
    /// <paramref name="angle"/> degrees about its centre; a negative thickness fills it.
    /// </summary>
    public static void DrawEllipse<TInputOutputArray>(ref TInputOutputArray source, Point referencePoint, Size axes, double angle, Color color, int thickness = 1)
        where TInputOutputArray : IInputOutputArray
    {
        ArgumentNullException.ThrowIfNull(source);
        CvInvoke.Ellipse(source, referencePoint, axes, angle, 0, 360, ToScalar(color), thickness);
    }

    /// <summary>
    /// OpenCV scalars are in BGR order.
    /// </summary>
    private static MCvScalar ToScalar(Color color) => new(color.B, color.G, color.R);

    private static double GetDistanceBetweenPoints(Point first, Point second) =>
        GeometryUtilities.GetDistanceBetweenPoints(first.ToFloatPoint(), second.ToFloatPoint());

    private static Point GetPointAlong(Point first, Point second, double ratio) =>
        new((int)Math.Round(first.X + ((second.X - first.X) * ratio)), (int)Math.Round(first.Y + ((second.Y - first.Y) * ratio)));

    #endregion Drawing

    #region Flips and rotations

    /// <summary>
    /// Mirrors the image left to right (around the vertical axis).
    /// </summary>
    public static Mat ImageFlipHorizontal(this Mat source) => Flip(source, FlipType.Horizontal);

    /// <summary>
    /// Mirrors the image top to bottom (around the horizontal axis).
    /// </summary>
    public static Mat ImageFlipVertical(this Mat source) => Flip(source, FlipType.Vertical);

    /// <summary>
    /// Mirrors the image around both axes, which turns it by 180 degrees.
    /// </summary>
    public static Mat ImageFlipHorizontalVertical(Mat source) => Flip(source, FlipType.Both);

    /// <summary>
    /// Mirrors the image as the flip type says; None returns the source itself.
    /// </summary>
    public static Mat ImageFlipByType(Mat source, ImageFlipType flipType) => flipType switch
    {
        ImageFlipType.None => source,
        ImageFlipType.Horizontal => ImageFlipHorizontal(source),
        ImageFlipType.Vertical => ImageFlipVertical(source),
        ImageFlipType.Both => ImageFlipHorizontalVertical(source),
        _ => throw new NotSupportedException($"Flip type '{flipType}' is not supported.")
    };

    private static Mat Flip(Mat source, FlipType flipType)
    {
        ArgumentNullException.ThrowIfNull(source);
        Mat result = new();
        CvInvoke.Flip(source, result, flipType);
        return result;
    }

    /// <summary>
    /// Turns the whole image by a multiple of 90 degrees, so no pixel is lost (width and height
    /// swap for a quarter turn); None returns the source itself.
    /// </summary>
    public static Mat FullImageRotation(Mat source, ImageRotationType rotationType)
    {
        ArgumentNullException.ThrowIfNull(source);
        if (rotationType == ImageRotationType.None)
            return source;
        RotateFlags rotateFlag = rotationType switch
        {
            ImageRotationType.Rotate90Clockwise => RotateFlags.Rotate90Clockwise,
            ImageRotationType.Rotate180 => RotateFlags.Rotate180,
            ImageRotationType.Rotate90CounterClockwise => RotateFlags.Rotate90CounterClockwise,
            _ => throw new NotSupportedException($"Rotation type '{rotationType}' is not supported.")
        };
        Mat result = new();
        CvInvoke.Rotate(source, result, rotateFlag);
        return result;
    }

    #endregion Flips and rotations

    #region Projected edge helpers

    private static double GetMinValue(this Mat source) => GetMinMaxValues(source).Min;

    private static double GetMaxValue(this Mat source) => GetMinMaxValues(source).Max;

    private static (double Min, double Max) GetMinMaxValues(Mat source)
    {
        double min = 0, max = 0;
        Point minLocation = default, maxLocation = default;
        CvInvoke.MinMaxLoc(source, ref min, ref max, ref minLocation, ref maxLocation);
        return (min, max);
    }

    #endregion Projected edge helpers

    #region Watershed

    /// <summary>
    /// Locates blobs with the watershed transform, which splits blobs that touch. The gray image
    /// is binarized with Otsu (or only inverted, when not binarizing) so that blobs are white,
    /// opened to remove noise, and the pixels far enough from the background
    /// (<see cref="WatershedForegroundRatio"/> of their own blob's largest distance, so a small blob
    /// apart from a large one is still seeded) seed one region per blob;
    /// the watershed then grows the seeds over the uncertain band around them.
    /// </summary>
    /// <param name="source">The image; gray or BGR.</param>
    /// <param name="detectedBlobs">One object per region, as a bounding or minimum-area rectangle.</param>
    /// <param name="kernelSize">Kernel size of the noise opening and of the background dilation.</param>
    /// <param name="applyThreshold">True to binarize with Otsu; otherwise the image must already be binary.</param>
    /// <param name="invertValues">True when the blobs are dark on a bright background.</param>
    /// <param name="getMinAreaRectangle">True to report minimum-area (rotated) rectangles.</param>
    /// <param name="maxBlobCount">Maximum number of blobs reported.</param>
    /// <returns>A BGR copy of the image with the blobs outlined.</returns>
    public static Mat Watershed(this Mat source, out List<VisionObject> detectedBlobs, int kernelSize, bool applyThreshold,
        bool invertValues, bool getMinAreaRectangle, int maxBlobCount)
    {
        ArgumentNullException.ThrowIfNull(source);
        using Mat gray = source.GetGrayscaleImage().Clone();
        using Mat binary = applyThreshold ? BinarizeOtsu(gray, invertValues, out _) : invertValues ? BitwiseNOT(gray) : gray.Clone();
        using Mat opening = ApplyWhiteNoiseRemoval(binary, kernelSize, 2);
        using Mat sureBackground = ApplyDilatation(opening, kernelSize, 3);

        using Mat distance = new();
        CvInvoke.DistanceTransform(opening, distance, null, DistType.L2, 5);
        using Mat labels = new();
        int labelCount = CvInvoke.ConnectedComponents(opening, labels);
        using Mat sureForeground = Mat.Zeros(distance.Rows, distance.Cols, DepthType.Cv32F, 1);
        for (int label = 1; label < labelCount; label++)
        {
            using Mat blob = new(), blobDistance = Mat.Zeros(distance.Rows, distance.Cols, DepthType.Cv32F, 1), blobSeed = new();
            using var labelValue = new ScalarArray(new MCvScalar(label));
            CvInvoke.InRange(labels, labelValue, labelValue, blob);
            distance.CopyTo(blobDistance, blob);
            CvInvoke.Threshold(blobDistance, blobSeed, WatershedForegroundRatio * blobDistance.GetMaxValue(), 255, ThresholdType.Binary);
            blobSeed.CopyTo(sureForeground, blob);
        }
        sureForeground.ConvertTo(sureForeground, DepthType.Cv8U);

        // Markers: 1 on the sure background, 2, 3... on each sure foreground seed, 0 on the
        // uncertain band the watershed decides.
        using Mat markers = new();
        using Mat background = BitwiseNOT(sureBackground);
        background.ConvertTo(markers, DepthType.Cv32S, 1.0 / 255);
        using var seeds = new VectorOfVectorOfPoint();
        using (Mat seedHierarchy = new())
            CvInvoke.FindContours(sureForeground, seeds, seedHierarchy, RetrType.External, ChainApproxMethod.ChainApproxSimple);
        for (int i = 0; i < seeds.Size; i++)
            CvInvoke.DrawContours(markers, seeds, i, new MCvScalar(i + 2), -1);

        Mat result = new();
        CvInvoke.CvtColor(gray, result, ColorConversion.Gray2Bgr);
        CvInvoke.Watershed(result, markers);

        // Each region keeps its largest outer contour.
        List<VectorOfPoint> regions = [];
        for (int label = 2; label < seeds.Size + 2; label++)
        {
            using Mat region = new();
            using var labelValue = new ScalarArray(new MCvScalar(label));
            CvInvoke.InRange(markers, labelValue, labelValue, region);
            using var regionContours = new VectorOfVectorOfPoint();
            using Mat regionHierarchy = new();
            CvInvoke.FindContours(region, regionContours, regionHierarchy, RetrType.External, ChainApproxMethod.ChainApproxSimple);
            if (regionContours.Size > 0)
            {
                int largest = Enumerable.Range(0, regionContours.Size).MaxBy(i => CvInvoke.ContourArea(regionContours[i]));
                regions.Add(new VectorOfPoint(regionContours[largest].ToArray()));
            }
        }
        using var contours = new VectorOfVectorOfPoint([.. regions]);

        detectedBlobs = [];
        if (getMinAreaRectangle)
            LocateBlobsInRotatedRectangle(ref result, contours, ref detectedBlobs, Color.Red, 2, maxBlobCount);
        else
            LocateBlobsInRectangle(ref result, contours, ref detectedBlobs, Color.Red, 2, maxBlobCount);
        return result;
    }

    #endregion Watershed

    #region Feature match

    /// <summary>
    /// Finds the template in the image by key points: both are described with the detector the
    /// parameters name, each image descriptor is matched to its two nearest template descriptors,
    /// and the matches pass a uniqueness vote, then a size and orientation vote; with at least
    /// MinValidKeyPoints matches left, a RANSAC homography places the template corners in the
    /// image.
    /// </summary>
    /// <param name="source">The image to search.</param>
    /// <param name="template">The template to find.</param>
    /// <param name="parameters">The detector and the matching thresholds.</param>
    /// <param name="matchResult">Whether the template was placed, how many matches were kept and where its corners fall.</param>
    /// <returns>A BGR copy of the image with the template outline drawn when it was placed.</returns>
    public static Mat LocateFeatureMatch(Mat source, Mat template, FeatureMatchParametersBase parameters, out FeatureMatchResult matchResult)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(template);
        ArgumentNullException.ThrowIfNull(parameters);

        using Feature2D detector = CreateFeatureDetector(parameters);
        using var templateKeyPoints = new VectorOfKeyPoint();
        using var sourceKeyPoints = new VectorOfKeyPoint();
        using Mat templateDescriptors = new();
        using Mat sourceDescriptors = new();
        using Mat graySource = source.GetGrayscaleImage().Clone();
        using Mat grayTemplate = template.GetGrayscaleImage().Clone();
        detector.DetectAndCompute(grayTemplate, null, templateKeyPoints, templateDescriptors, false);
        detector.DetectAndCompute(graySource, null, sourceKeyPoints, sourceDescriptors, false);

        Mat result = new();
        CvInvoke.CvtColor(graySource, result, ColorConversion.Gray2Bgr);
        if (templateKeyPoints.Size == 0 || sourceKeyPoints.Size == 0)
        {
            matchResult = new FeatureMatchResult(false, 0, [], "No key points found.");
            return result;
        }

        using var matches = new VectorOfVectorOfDMatch();
        using (var matcher = new BFMatcher(parameters.MatcherDistanceType))
        {
            matcher.Add(templateDescriptors);
            matcher.KnnMatch(sourceDescriptors, matches, FeatureMatchNeighbours, null);
        }

        using Mat mask = new(matches.Size, 1, DepthType.Cv8U, 1);
        mask.SetTo(new MCvScalar(255));
        Features2DToolbox.VoteForUniqueness(matches, parameters.UniquenessThreshold, mask);
        int keyPointsCount = CvInvoke.CountNonZero(mask);
        if (keyPointsCount >= parameters.MinValidKeyPoints)
            keyPointsCount = Features2DToolbox.VoteForSizeAndOrientation(templateKeyPoints, sourceKeyPoints, matches, mask,
                parameters.ScaleIncrement, parameters.RotationBins);
        if (keyPointsCount < parameters.MinValidKeyPoints)
        {
            matchResult = new FeatureMatchResult(false, keyPointsCount, [], $"Matching points found: {keyPointsCount}.");
            return result;
        }

        using Mat homography = Features2DToolbox.GetHomographyMatrixFromMatchedFeatures(templateKeyPoints, sourceKeyPoints, matches, mask,
            parameters.RansacThreshold);
        if (homography is null)
        {
            matchResult = new FeatureMatchResult(false, keyPointsCount, [], "Could not place the template in the image.");
            return result;
        }

        PointF[] corners = [new(0, 0), new(template.Width, 0), new(template.Width, template.Height), new(0, template.Height)];
        List<Point> enclosingPoints = [.. CvInvoke.PerspectiveTransform(corners, homography).Select(Point.Round)];
        using (var outline = new VectorOfVectorOfPoint(new VectorOfPoint([.. enclosingPoints])))
            CvInvoke.Polylines(result, outline, true, new MCvScalar(0, 255, 0), 2, LineType.EightConnected);
        matchResult = new FeatureMatchResult(true, keyPointsCount, enclosingPoints, $"Matching points found: {keyPointsCount}.");
        return result;
    }

    /// <summary>
    /// The detector named by <see cref="FeatureMatchParametersBase.FeatureDetectorType"/>, set up with the
    /// detector values of the parameters.
    /// </summary>
    private static Feature2D CreateFeatureDetector(FeatureMatchParametersBase parameters) => parameters.FeatureDetectorType switch
    {
        FeatureDetectorType.SIFT when parameters is SIFTFeatureMatchParameters sift =>
            new SIFT(sift.NumberOfFeatures, sift.Octaves, sift.ContrastThreshold, sift.EdgeThreshold, sift.Sigma),
        FeatureDetectorType.ORB when parameters is ORBFeatureMatchParameters orb =>
            new ORB(orb.NumberOfFeatures, (float)orb.ScaleFactor, orb.Levels, orb.EdgeThreshold, orb.FirstLevel, orb.WTKA,
                (ORB.ScoreType)orb.ScoreType, orb.PatchSize, orb.FastThreshold),
        FeatureDetectorType.AKAZE when parameters is AKAZEFeatureMatchParameters akaze =>
            new AKAZE((AKAZE.DescriptorType)akaze.DescriptorType, akaze.DescriptorSize, akaze.DescriptorChannels, (float)akaze.Threshold,
                akaze.Octaves, akaze.OctaveLayers, (KAZE.Diffusivity)akaze.Diffusivity),
        FeatureDetectorType.Brisk when parameters is BriskFeatureMatchParameters brisk =>
            new Brisk(brisk.Threshold, brisk.Octaves, brisk.PatternScale),
        _ => throw new NotSupportedException($"Feature detector '{parameters.FeatureDetectorType}' is not supported by {parameters.GetType().Name}.")
    };

    #endregion Feature match
}
