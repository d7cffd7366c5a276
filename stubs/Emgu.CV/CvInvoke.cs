// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using OpenCvSharp;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using CvPoint = OpenCvSharp.Point;
using CvSize = OpenCvSharp.Size;
using CvMat = OpenCvSharp.Mat;
using HoughModes = Emgu.CV.CvEnum.HoughModes;
using MorphShapes = Emgu.CV.CvEnum.MorphShapes;
using ReduceDimension = Emgu.CV.CvEnum.ReduceDimension;
using RotateFlags = Emgu.CV.CvEnum.RotateFlags;
using RotatedRect = Emgu.CV.Structure.RotatedRect;

namespace Emgu.CV;

/// <summary>
/// The OpenCV functions, each handed on to OpenCvSharp's Cv2.
/// </summary>
public static class CvInvoke
{
    /// <summary>dst = |src1 - src2|.</summary>
    public static void AbsDiff(IInputArray src1, IInputArray src2, IOutputArray dst)
        => Cv2.Absdiff(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray());

    /// <summary>Thresholds each pixel against a mean or Gaussian-weighted mean of its block minus <paramref name="param1"/>.</summary>
    public static void AdaptiveThreshold(IInputArray src, IOutputArray dst, double maxValue, AdaptiveThresholdType adaptiveType,
        ThresholdType thresholdType, int blockSize, double param1)
        => Cv2.AdaptiveThreshold(src.GetInputArray(), dst.GetOutputArray(), maxValue, (AdaptiveThresholdTypes)adaptiveType,
            (ThresholdTypes)thresholdType, blockSize, param1);

    /// <summary>dst = src1 + src2 (saturated).</summary>
    public static void Add(IInputArray src1, IInputArray src2, IOutputArray dst)
        => Cv2.Add(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray());

    /// <summary>dst = src1 * alpha + src2 * beta + gamma.</summary>
    public static void AddWeighted(IInputArray src1, double alpha, IInputArray src2, double beta, double gamma, IOutputArray dst,
        DepthType dtype = DepthType.Default)
        => Cv2.AddWeighted(src1.GetInputArray(), alpha, src2.GetInputArray(), beta, gamma, dst.GetOutputArray(), (int)dtype);

    /// <summary>Perimeter of a contour or length of a curve.</summary>
    public static double ArcLength(IInputArray curve, bool isClosed) => Cv2.ArcLength(curve.GetInputArray(), isClosed);

    /// <summary>Draws an arrow from <paramref name="pt1"/> to <paramref name="pt2"/>.</summary>
    public static void ArrowedLine(IInputOutputArray img, Point pt1, Point pt2, MCvScalar color, int thickness, LineType lineType,
        int shift, double tipLength)
        => Cv2.ArrowedLine(img.GetInputOutputArray(), ToCv(pt1), ToCv(pt2), color.ToScalar(), thickness, (LineTypes)lineType, shift, tipLength);

    /// <summary>Edge-preserving smoothing.</summary>
    public static void BilateralFilter(IInputArray src, IOutputArray dst, int d, double sigmaColor, double sigmaSpace, BorderType borderType)
        => Cv2.BilateralFilter(src.GetInputArray(), dst.GetOutputArray(), d, sigmaColor, sigmaSpace, (BorderTypes)borderType);

    /// <summary>Bitwise AND of two arrays.</summary>
    public static void BitwiseAnd(IInputArray src1, IInputArray src2, IOutputArray dst)
        => Cv2.BitwiseAnd(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray());

    /// <summary>Bitwise inversion of an array.</summary>
    public static void BitwiseNot(IInputArray src, IOutputArray dst) => Cv2.BitwiseNot(src.GetInputArray(), dst.GetOutputArray());

    /// <summary>Bitwise OR of two arrays.</summary>
    public static void BitwiseOr(IInputArray src1, IInputArray src2, IOutputArray dst)
        => Cv2.BitwiseOr(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray());

    /// <summary>Bitwise XOR of two arrays.</summary>
    public static void BitwiseXor(IInputArray src1, IInputArray src2, IOutputArray dst)
        => Cv2.BitwiseXor(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray());

    /// <summary>Smooths with a normalized box filter.</summary>
    public static void Blur(IInputArray src, IOutputArray dst, Size ksize, Point anchor, BorderType borderType)
        => Cv2.Blur(src.GetInputArray(), dst.GetOutputArray(), ToCv(ksize), ToCv(anchor), (BorderTypes)borderType);

    /// <summary>Upright bounding rectangle of a point set.</summary>
    public static Rectangle BoundingRectangle(IInputArray points)
    {
        var r = Cv2.BoundingRect(points.GetInputArray());
        return new Rectangle(r.X, r.Y, r.Width, r.Height);
    }

    /// <summary>
    /// Finds the camera matrix and distortion coefficients from views of a known pattern; returns the RMS reprojection error.
    /// </summary>
    public static double CalibrateCamera(MCvPoint3D32f[][] objectPoints, PointF[][] imagePoints, Size imageSize,
        IInputOutputArray cameraMatrix, IInputOutputArray distortionCoeffs, CalibType calibrationType, MCvTermCriteria termCriteria,
        out Mat[] rotationVectors, out Mat[] translationVectors)
    {
        var objectMats = objectPoints.Select(v => CvMat.FromArray(v.Select(p => new Point3f(p.X, p.Y, p.Z)).ToArray())).ToList();
        var imageMats = imagePoints.Select(v => CvMat.FromArray(v.Select(p => new Point2f(p.X, p.Y)).ToArray())).ToList();
        double error = Cv2.CalibrateCamera(objectMats, imageMats, ToCv(imageSize), cameraMatrix.GetInputOutputArray(),
            distortionCoeffs.GetInputOutputArray(), out CvMat[] rvecs, out CvMat[] tvecs, (CalibrationFlags)calibrationType,
            termCriteria.ToTermCriteria());
        objectMats.ForEach(m => m.Dispose());
        imageMats.ForEach(m => m.Dispose());
        rotationVectors = rvecs.Select(m => new Mat(m)).ToArray();
        translationVectors = tvecs.Select(m => new Mat(m)).ToArray();
        return error;
    }

    /// <summary>Canny edge detection.</summary>
    public static void Canny(IInputArray image, IOutputArray edges, double threshold1, double threshold2, int apertureSize, bool l2Gradient)
        => Cv2.Canny(image.GetInputArray(), edges.GetOutputArray(), threshold1, threshold2, apertureSize, l2Gradient);

    /// <summary>
    /// Histogram of the images over the given channels; <paramref name="ranges"/> holds a lower and an upper bound per dimension.
    /// </summary>
    public static void CalcHist(IInputArrayOfArrays images, int[] channels, IInputArray mask, IOutputArray hist, int[] histSize, float[] ranges,
        bool accumulate)
        => Cv2.CalcHist(CvMats(images).ToArray(), channels, mask?.GetInputArray(), hist.GetOutputArray(), histSize.Length, histSize,
            Enumerable.Range(0, histSize.Length).Select(i => new Rangef(ranges[2 * i], ranges[2 * i + 1])).ToArray(), true, accumulate);

    /// <summary>Draws a circle (filled when <paramref name="thickness"/> is negative).</summary>
    public static void Circle(IInputOutputArray img, Point center, int radius, MCvScalar color, int thickness,
        LineType lineType = LineType.EightConnected)
        => Cv2.Circle(img.GetInputOutputArray(), ToCv(center), radius, color.ToScalar(), thickness, (LineTypes)lineType);

    /// <summary>Contrast Limited Adaptive Histogram Equalization with the clip limit and the grid of tiles.</summary>
    public static void CLAHE(IInputArray src, double clipLimit, Size tileGridSize, IOutputArray dst)
    {
        using var clahe = Cv2.CreateCLAHE(clipLimit, ToCv(tileGridSize));
        clahe.Apply(src.GetInputArray(), dst.GetOutputArray());
    }

    /// <summary>Labels the 8-connected blobs of a binary image (0 the background) as 32-bit integers; returns the label count.</summary>
    public static int ConnectedComponents(IInputArray image, IOutputArray labels)
        => Cv2.ConnectedComponents(image.GetInputArray(), labels.GetOutputArray());

    /// <summary>Area enclosed by a contour.</summary>
    public static double ContourArea(IInputArray contour, bool oriented = false) => Cv2.ContourArea(contour.GetInputArray(), oriented);

    /// <summary>dst = |src * scale + shift| as 8-bit.</summary>
    public static void ConvertScaleAbs(IInputArray src, IOutputArray dst, double scale, double shift)
        => Cv2.ConvertScaleAbs(src.GetInputArray(), dst.GetOutputArray(), scale, shift);

    /// <summary>Convex hull (as points) of a point set.</summary>
    public static void ConvexHull(IInputArray points, IOutputArray hull)
        => Cv2.ConvexHull(points.GetInputArray(), hull.GetOutputArray());

    /// <summary>Refines corner positions (held as float points in <paramref name="corners"/>) to sub-pixel accuracy, in place.</summary>
    public static void CornerSubPix(IInputArray image, IInputOutputArray corners, Size win, Size zeroZone, MCvTermCriteria criteria)
    {
        var cornersMat = corners.GetInputOutputArray().GetMat()!;
        cornersMat.GetArray(out Point2f[] points);
        var refined = Cv2.CornerSubPix(image.GetInputArray(), points, ToCv(win), ToCv(zeroZone), criteria.ToTermCriteria());
        cornersMat.SetArray(refined);
    }

    /// <summary>Number of non-zero elements.</summary>
    public static int CountNonZero(IInputArray arr) => Cv2.CountNonZero(arr.GetInputArray());

    /// <summary>Converts between colour spaces.</summary>
    public static void CvtColor(IInputArray src, IOutputArray dst, ColorConversion code)
        => Cv2.CvtColor(src.GetInputArray(), dst.GetOutputArray(), (ColorConversionCodes)code);

    /// <summary>Dilates with the structuring element.</summary>
    public static void Dilate(IInputArray src, IOutputArray dst, IInputArray element, Point anchor, int iterations, BorderType borderType,
        MCvScalar borderValue)
        => Cv2.Dilate(src.GetInputArray(), dst.GetOutputArray(), element.GetInputArray(), ToCv(anchor), iterations,
            (BorderTypes)borderType, borderValue.ToScalar());

    /// <summary>
    /// Distance of each non-zero pixel to the nearest zero pixel, as 32-bit floats, with a <paramref name="maskSize"/> mask
    /// (3, 5, or 0 for the precise distance); <paramref name="labels"/>, if given, receives the label of the nearest zero component.
    /// </summary>
    public static void DistanceTransform(IInputArray src, IOutputArray dst, IOutputArray labels, DistType distanceType, int maskSize)
    {
        if (labels is null)
            Cv2.DistanceTransform(src.GetInputArray(), dst.GetOutputArray(), (DistanceTypes)distanceType, (DistanceTransformMasks)maskSize);
        else
            Cv2.DistanceTransformWithLabels(src.GetInputArray(), dst.GetOutputArray(), labels.GetOutputArray(), (DistanceTypes)distanceType,
                (DistanceTransformMasks)maskSize, DistanceTransformLabelTypes.CComp);
    }

    /// <summary>Draws the detected chessboard corners.</summary>
    public static void DrawChessboardCorners(IInputOutputArray image, Size patternSize, IInputArray corners, bool patternWasFound)
        => Cv2.DrawChessboardCorners(image.GetInputOutputArray(), ToCv(patternSize), corners.GetInputArray(), patternWasFound);

    /// <summary>
    /// Draws contour <paramref name="contourIdx"/> (all when negative), filled when <paramref name="thickness"/> is negative. OpenCvSharp
    /// refuses a hierarchy Mat, so the hierarchy as <see cref="FindContours"/> stores it (one Vec4i per contour) goes as HierarchyIndex.
    /// </summary>
    public static void DrawContours(IInputOutputArray image, IInputArrayOfArrays contours, int contourIdx, MCvScalar color, int thickness,
        LineType lineType = LineType.EightConnected, IInputArray hierarchy = null, int maxLevel = int.MaxValue)
    {
        CvMat links = hierarchy?.GetInputArray().GetMat();
        Vec4i[] linkArray = null;
        if (links is not null && !links.Empty())
            links.GetArray(out linkArray);
        Cv2.DrawContours(image.GetInputOutputArray(), CvMats(contours).Select(m => { m.GetArray(out CvPoint[] points); return points; }),
            contourIdx, color.ToScalar(), thickness, (LineTypes)lineType, linkArray?.Select(HierarchyIndex.FromVec4i), maxLevel);
    }

    /// <summary>
    /// Draws the arc of an ellipse with half-axes <paramref name="axes"/>, rotated by <paramref name="angle"/> degrees, from
    /// <paramref name="startAngle"/> to <paramref name="endAngle"/> degrees (filled when <paramref name="thickness"/> is negative).
    /// </summary>
    public static void Ellipse(IInputOutputArray img, Point center, Size axes, double angle, double startAngle, double endAngle, MCvScalar color,
        int thickness, LineType lineType = LineType.EightConnected)
        => Cv2.Ellipse(img.GetInputOutputArray(), ToCv(center), ToCv(axes), angle, startAngle, endAngle, color.ToScalar(), thickness, (LineTypes)lineType);

    /// <summary>Erodes with the structuring element.</summary>
    public static void Erode(IInputArray src, IOutputArray dst, IInputArray element, Point anchor, int iterations, BorderType borderType,
        MCvScalar borderValue)
        => Cv2.Erode(src.GetInputArray(), dst.GetOutputArray(), element.GetInputArray(), ToCv(anchor), iterations,
            (BorderTypes)borderType, borderValue.ToScalar());

    /// <summary>Histogram equalization of an 8-bit single-channel image.</summary>
    public static void EqualizeHist(IInputArray src, IOutputArray dst) => Cv2.EqualizeHist(src.GetInputArray(), dst.GetOutputArray());

    /// <summary>dst = exp(src).</summary>
    public static void Exp(IInputArray src, IOutputArray dst) => Cv2.Exp(src.GetInputArray(), dst.GetOutputArray());

    /// <summary>Copies channel <paramref name="coi"/> into a single-channel array.</summary>
    public static void ExtractChannel(IInputArray src, IOutputArray dst, int coi)
        => Cv2.ExtractChannel(src.GetInputArray(), dst.GetOutputArray(), coi);

    /// <summary>Non-local means denoising of a gray image.</summary>
    public static void FastNlMeansDenoising(IInputArray src, IOutputArray dst, float h, int templateWindowSize, int searchWindowSize)
        => Cv2.FastNlMeansDenoising(src.GetInputArray(), dst.GetOutputArray(), h, templateWindowSize, searchWindowSize);

    /// <summary>Non-local means denoising of a colour image.</summary>
    public static void FastNlMeansDenoisingColored(IInputArray src, IOutputArray dst, float h, float hColor, int templateWindowSize,
        int searchWindowSize)
        => Cv2.FastNlMeansDenoisingColored(src.GetInputArray(), dst.GetOutputArray(), h, hColor, templateWindowSize, searchWindowSize);

    /// <summary>Fills the polygon(s) given by <paramref name="points"/>.</summary>
    public static void FillPoly(IInputOutputArray img, IInputArray points, MCvScalar color)
        => Cv2.FillPoly(img.GetInputOutputArray(), points.GetInputArray(), color.ToScalar());

    /// <summary>Mirrors the array around the axis that <paramref name="flipType"/> names.</summary>
    public static void Flip(IInputArray src, IOutputArray dst, FlipType flipType)
        => Cv2.Flip(src.GetInputArray(), dst.GetOutputArray(), (FlipMode)flipType);

    /// <summary>Convolves with <paramref name="kernel"/>; the result has the depth of the source.</summary>
    public static void Filter2D(IInputArray src, IOutputArray dst, IInputArray kernel, Point anchor, double delta, BorderType borderType)
        => Cv2.Filter2D(src.GetInputArray(), dst.GetOutputArray(), -1, kernel.GetInputArray(), ToCv(anchor), delta, (BorderTypes)borderType);

    /// <summary>Finds the inner corners of a chessboard; true when all were found.</summary>
    public static bool FindChessboardCorners(IInputArray image, Size patternSize, IOutputArray corners, CalibCbType flags)
        => Cv2.FindChessboardCorners(image.GetInputArray(), ToCv(patternSize), corners.GetOutputArray(), (ChessboardFlags)flags);

    /// <summary>Finds the contours of a binary image, with their hierarchy.</summary>
    public static void FindContours(IInputOutputArray image, IOutputArrayOfArrays contours, IOutputArray hierarchy, RetrType mode,
        ChainApproxMethod method)
    {
        Cv2.FindContours(image.GetInputArray(), out CvMat[] found, hierarchy.GetOutputArray(), (RetrievalModes)mode,
            (ContourApproximationModes)method);
        var vector = (VectorOfVectorOfPoint)contours;
        vector.CvMats.ForEach(m => m.Dispose());
        vector.CvMats.Clear();
        vector.CvMats.AddRange(found);
    }

    /// <summary>Locations of the non-zero pixels.</summary>
    public static void FindNonZero(IInputArray src, IOutputArray idx) => Cv2.FindNonZero(src.GetInputArray(), idx.GetOutputArray());

    /// <summary>Gaussian smoothing.</summary>
    public static void GaussianBlur(IInputArray src, IOutputArray dst, Size ksize, double sigmaX, double sigmaY = 0,
        BorderType borderType = BorderType.Default)
        => Cv2.GaussianBlur(src.GetInputArray(), dst.GetOutputArray(), ToCv(ksize), sigmaX, sigmaY, (BorderTypes)borderType);

    /// <summary>New camera matrix for undistortion; <paramref name="validPixROI"/> receives the all-valid-pixels rectangle.</summary>
    public static Mat GetOptimalNewCameraMatrix(IInputArray cameraMatrix, IInputArray distCoeffs, Size imageSize, double alpha,
        Size newImgSize, ref Rectangle validPixROI)
    {
        var matrix = Cv2.GetOptimalNewCameraMatrix(cameraMatrix.GetInputArray(), distCoeffs.GetInputArray(), ToCv(imageSize), alpha,
            ToCv(newImgSize), out Rect roi);
        validPixROI = new Rectangle(roi.X, roi.Y, roi.Width, roi.Height);
        return new Mat(matrix);
    }

    /// <summary>Affine matrix (2 x 3) of a rotation by <paramref name="angle"/> degrees (counter-clockwise) about <paramref name="center"/>, scaled.</summary>
    public static void GetRotationMatrix2D(PointF center, double angle, double scale, IOutputArray mapMatrix)
    {
        using var matrix = Cv2.GetRotationMatrix2D(new Point2f(center.X, center.Y), angle, scale);
        matrix.CopyTo(mapMatrix.GetOutputArray());
    }

    /// <summary>Structuring element of the given shape and size.</summary>
    public static Mat GetStructuringElement(MorphShapes shape, Size ksize, Point anchor)
        => new(Cv2.GetStructuringElement((OpenCvSharp.MorphShapes)shape, ToCv(ksize), ToCv(anchor)));

    /// <summary>Joins the Mats side by side.</summary>
    public static void HConcat(Mat[] srcs, IOutputArray dst) => Cv2.HConcat(srcs.Select(m => m.CvMat), dst.GetOutputArray());

    /// <summary>Finds circles with the Hough transform.</summary>
    public static CircleF[] HoughCircles(IInputArray image, HoughModes method, double dp, double minDist, double param1, double param2,
        int minRadius, int maxRadius)
        => Cv2.HoughCircles(image.GetInputArray(), (OpenCvSharp.HoughModes)method, dp, minDist, param1, param2, minRadius, maxRadius)
            .Select(c => new CircleF(new PointF(c.Center.X, c.Center.Y), c.Radius)).ToArray();

    /// <summary>Finds lines (rho, theta) with the standard Hough transform, keeping angles in [minTheta, maxTheta].</summary>
    public static void HoughLines(IInputArray image, IOutputArray lines, double rho, double theta, int threshold, double srn, double stn,
        double minTheta, double maxTheta)
    {
        var found = Cv2.HoughLines(image.GetInputArray(), rho, theta, threshold, srn, stn)
            .Where(l => l.Theta >= minTheta && l.Theta <= maxTheta)
            .Select(l => new Point2f(l.Rho, l.Theta)).ToArray();
        using var result = found.Length == 0 ? new CvMat() : CvMat.FromArray(found);
        result.CopyTo(lines.GetOutputArray());
    }

    /// <summary>Finds line segments with the probabilistic Hough transform.</summary>
    public static LineSegment2D[] HoughLinesP(IInputArray image, double rho, double theta, int threshold, double minLineLength, double maxGap)
        => Cv2.HoughLinesP(image.GetInputArray(), rho, theta, threshold, minLineLength, maxGap)
            .Select(l => new LineSegment2D(new Point(l.P1.X, l.P1.Y), new Point(l.P2.X, l.P2.Y))).ToArray();

    /// <summary>Writes the image to a file whose extension names the format.</summary>
    public static bool Imwrite(string filename, IInputArray image)
    {
        using var mat = image.GetInputArray().GetMat()!;
        return Cv2.ImWrite(filename, mat);
    }

    /// <summary>255 where lower &lt;= src &lt;= upper (every channel), else 0.</summary>
    public static void InRange(IInputArray src, IInputArray lower, IInputArray upper, IOutputArray dst)
        => Cv2.InRange(src.GetInputArray(), lower.GetInputArray(), upper.GetInputArray(), dst.GetOutputArray());

    /// <summary>Clusters the rows of <paramref name="data"/> into <paramref name="k"/> groups; returns the compactness.</summary>
    public static double Kmeans(IInputArray data, int k, IInputOutputArray bestLabels, MCvTermCriteria termcrit, int attempts,
        KMeansInitType flags, IOutputArray centers)
        => Cv2.Kmeans(data.GetInputArray(), k, bestLabels.GetInputOutputArray(), termcrit.ToTermCriteria(), attempts, (KMeansFlags)flags,
            centers.GetOutputArray());

    /// <summary>Laplacian of the image with the given result depth and aperture.</summary>
    public static void Laplacian(IInputArray src, IOutputArray dst, DepthType ddepth, int ksize)
        => Cv2.Laplacian(src.GetInputArray(), dst.GetOutputArray(), (int)ddepth, ksize);

    /// <summary>Maps every value through the look-up table.</summary>
    public static void LUT(IInputArray src, IInputArray lut, IOutputArray dst) => Cv2.LUT(src.GetInputArray(), lut.GetInputArray(), dst.GetOutputArray());

    /// <summary>Draws a line segment.</summary>
    public static void Line(IInputOutputArray img, Point pt1, Point pt2, MCvScalar color, int thickness,
        LineType lineType = LineType.EightConnected)
        => Cv2.Line(img.GetInputOutputArray(), ToCv(pt1), ToCv(pt2), color.ToScalar(), thickness, (LineTypes)lineType);

    /// <summary>dst = ln(src).</summary>
    public static void Log(IInputArray src, IOutputArray dst) => Cv2.Log(src.GetInputArray(), dst.GetOutputArray());

    /// <summary>Compares the template against every position of the image.</summary>
    public static void MatchTemplate(IInputArray image, IInputArray templ, IOutputArray result, TemplateMatchingType method)
        => Cv2.MatchTemplate(image.GetInputArray(), templ.GetInputArray(), result.GetOutputArray(), (TemplateMatchModes)method);

    /// <summary>Per-channel mean of the pixels where <paramref name="mask"/> is non-zero.</summary>
    public static MCvScalar Mean(IInputArray arr, IInputArray mask) => MCvScalar.FromScalar(Cv2.Mean(arr.GetInputArray(), mask.GetInputArray()));

    /// <summary>Median smoothing.</summary>
    public static void MedianBlur(IInputArray src, IOutputArray dst, int ksize) => Cv2.MedianBlur(src.GetInputArray(), dst.GetOutputArray(), ksize);

    /// <summary>Joins single-channel arrays into one multi-channel array.</summary>
    public static void Merge(IInputArrayOfArrays mv, IOutputArray dst)
    {
        using var merged = new CvMat();
        Cv2.Merge(CvMats(mv).ToArray(), merged);
        merged.CopyTo(dst.GetOutputArray());
    }

    /// <summary>
    /// Rotated rectangle of minimum area enclosing the points, with the angle in (0, 90] as Emgu.CV gives it
    /// (this OpenCV gives [-90, 0): the same box a quarter turn on, with its sides swapped).
    /// </summary>
    public static RotatedRect MinAreaRect(IInputArray points)
    {
        var r = Cv2.MinAreaRect(points.GetInputArray());
        var center = new PointF(r.Center.X, r.Center.Y);
        return r.Angle <= -90
            ? new RotatedRect(center, new SizeF(r.Size.Width, r.Size.Height), r.Angle + 180)
            : new RotatedRect(center, new SizeF(r.Size.Height, r.Size.Width), r.Angle + 90);
    }

    /// <summary>Smallest circle enclosing the points.</summary>
    public static CircleF MinEnclosingCircle(IInputArray points)
    {
        Cv2.MinEnclosingCircle(points.GetInputArray(), out Point2f center, out float radius);
        return new CircleF(new PointF(center.X, center.Y), radius);
    }

    /// <summary>Smallest and largest value and their locations.</summary>
    public static void MinMaxLoc(IInputArray arr, ref double minVal, ref double maxVal, ref Point minLoc, ref Point maxLoc)
    {
        Cv2.MinMaxLoc(arr.GetInputArray(), out minVal, out maxVal, out CvPoint min, out CvPoint max);
        minLoc = new Point(min.X, min.Y);
        maxLoc = new Point(max.X, max.Y);
    }

    /// <summary>Spatial moments of a contour or raster (non-zero pixels count as 1 when <paramref name="binaryImage"/>).</summary>
    public static Moments Moments(IInputArray arr, bool binaryImage)
    {
        var m = Cv2.Moments(arr.GetInputArray(), binaryImage);
        return new Moments { M00 = m.M00, M10 = m.M10, M01 = m.M01 };
    }

    /// <summary>Advanced morphological transformation.</summary>
    public static void MorphologyEx(IInputArray src, IOutputArray dst, MorphOp operation, IInputArray kernel, Point anchor, int iterations,
        BorderType borderType, MCvScalar borderValue)
        => Cv2.MorphologyEx(src.GetInputArray(), dst.GetOutputArray(), (MorphTypes)operation, kernel.GetInputArray(), ToCv(anchor), iterations,
            (BorderTypes)borderType, borderValue.ToScalar());

    /// <summary>Norm of the difference of two arrays.</summary>
    public static double Norm(IInputArray arr1, IInputArray arr2, NormType normType)
        => Cv2.Norm(arr1.GetInputArray(), arr2.GetInputArray(), (NormTypes)normType);

    /// <summary>Scales the values into [alpha, beta] (MinMax) or to the norm alpha.</summary>
    public static void Normalize(IInputArray src, IOutputArray dst, double alpha, double beta, NormType normType, DepthType dType)
    {
        using var normalized = new CvMat();
        Cv2.Normalize(src.GetInputArray(), normalized, alpha, beta, (NormTypes)normType, (int)dType);
        normalized.CopyTo(dst.GetOutputArray());
    }

    /// <summary>Draws polygonal curves.</summary>
    public static void Polylines(IInputOutputArray img, IInputArrayOfArrays pts, bool isClosed, MCvScalar color, int thickness, LineType lineType)
    {
        foreach (var curve in CvMats(pts))
            Cv2.Polylines(img.GetInputOutputArray(), curve, isClosed, color.ToScalar(), thickness, (LineTypes)lineType);
    }

    /// <summary>dst = src ^ power.</summary>
    public static void Pow(IInputArray src, double power, IOutputArray dst) => Cv2.Pow(src.GetInputArray(), power, dst.GetOutputArray());

    /// <summary>Maps the points through the perspective transformation <paramref name="mat"/> (3 x 3, e.g. a homography).</summary>
    public static PointF[] PerspectiveTransform(PointF[] src, IInputArray mat)
    {
        using var matrix = mat.GetInputArray().GetMat()!;
        return Cv2.PerspectiveTransform(src.Select(p => new Point2f(p.X, p.Y)), matrix).Select(p => new PointF(p.X, p.Y)).ToArray();
    }

    /// <summary>Projects 3D points onto the image plane.</summary>
    public static PointF[] ProjectPoints(MCvPoint3D32f[] objectPoints, IInputArray rvec, IInputArray tvec, IInputArray cameraMatrix,
        IInputArray distCoeffs)
    {
        using var objects = CvMat.FromArray(objectPoints.Select(p => new Point3f(p.X, p.Y, p.Z)).ToArray());
        using var projected = new CvMat();
        Cv2.ProjectPoints(objects, rvec.GetInputArray(), tvec.GetInputArray(), cameraMatrix.GetInputArray(), distCoeffs.GetInputArray(), projected);
        projected.GetArray(out Point2f[] points);
        return points.Select(p => new PointF(p.X, p.Y)).ToArray();
    }

    /// <summary>Draws text with its bottom-left corner at <paramref name="org"/>.</summary>
    public static void PutText(IInputOutputArray img, string text, Point org, FontFace fontFace, double fontScale, MCvScalar color,
        int thickness, LineType lineType = LineType.EightConnected)
        => Cv2.PutText(img.GetInputOutputArray(), text, ToCv(org), (HersheyFonts)fontFace, fontScale, color.ToScalar(), thickness, (LineTypes)lineType);

    /// <summary>Draws a rectangle (filled when <paramref name="thickness"/> is negative).</summary>
    public static void Rectangle(IInputOutputArray img, Rectangle rect, MCvScalar color, int thickness,
        LineType lineType = LineType.EightConnected)
        => Cv2.Rectangle(img.GetInputOutputArray(), new Rect(rect.X, rect.Y, rect.Width, rect.Height), color.ToScalar(), thickness, (LineTypes)lineType);

    /// <summary>Reduces a matrix to a single row or column.</summary>
    public static void Reduce(IInputArray src, IOutputArray dst, ReduceDimension dim, ReduceType type, DepthType dtype)
        => Cv2.Reduce(src.GetInputArray(), dst.GetOutputArray(), (OpenCvSharp.ReduceDimension)dim, (ReduceTypes)type, (int)dtype);

    /// <summary>Turns the array by a multiple of 90 degrees.</summary>
    public static void Rotate(IInputArray src, IOutputArray dst, RotateFlags rotateCode)
        => Cv2.Rotate(src.GetInputArray(), dst.GetOutputArray(), (OpenCvSharp.RotateFlags)rotateCode);

    /// <summary>Scharr derivative of order (<paramref name="dx"/>, <paramref name="dy"/>) with the given result depth.</summary>
    public static void Scharr(IInputArray src, IOutputArray dst, DepthType ddepth, int dx, int dy)
        => Cv2.Scharr(src.GetInputArray(), dst.GetOutputArray(), (int)ddepth, dx, dy);

    /// <summary>Sobel derivative of order (<paramref name="xorder"/>, <paramref name="yorder"/>) with the given result depth and aperture.</summary>
    public static void Sobel(IInputArray src, IOutputArray dst, DepthType ddepth, int xorder, int yorder, int kSize)
        => Cv2.Sobel(src.GetInputArray(), dst.GetOutputArray(), (int)ddepth, xorder, yorder, kSize);

    /// <summary>Splits a multi-channel array into single-channel ones.</summary>
    public static void Split(IInputArray src, VectorOfMat mv)
    {
        using var source = src.GetInputArray().GetMat()!;
        mv.CvMats.ForEach(m => m.Dispose());
        mv.CvMats.Clear();
        mv.CvMats.AddRange(Cv2.Split(source));
    }

    /// <summary>dst = sqrt(src).</summary>
    public static void Sqrt(IInputArray src, IOutputArray dst) => Cv2.Sqrt(src.GetInputArray(), dst.GetOutputArray());

    /// <summary>dst = src1 - src2, with the given result depth.</summary>
    public static void Subtract(IInputArray src1, IInputArray src2, IOutputArray dst, IInputArray mask, DepthType dtype)
        => Cv2.Subtract(src1.GetInputArray(), src2.GetInputArray(), dst.GetOutputArray(), mask?.GetInputArray(), (int)dtype);

    /// <summary>Per-channel sum.</summary>
    public static MCvScalar Sum(IInputArray src) => MCvScalar.FromScalar(Cv2.Sum(src.GetInputArray()));

    /// <summary>Fixed-level threshold; returns the threshold used (computed with Otsu).</summary>
    public static double Threshold(IInputArray src, IOutputArray dst, double threshold, double maxValue, ThresholdType thresholdType)
        => Cv2.Threshold(src.GetInputArray(), dst.GetOutputArray(), threshold, maxValue, (ThresholdTypes)thresholdType);

    /// <summary>Removes lens distortion.</summary>
    public static void Undistort(IInputArray src, IOutputArray dst, IInputArray cameraMatrix, IInputArray distortionCoeffs,
        IInputArray newCameraMatrix = null)
        => Cv2.Undistort(src.GetInputArray(), dst.GetOutputArray(), cameraMatrix.GetInputArray(), distortionCoeffs.GetInputArray(),
            newCameraMatrix?.GetInputArray());

    /// <summary>Applies the affine transformation <paramref name="mapMatrix"/> (2 x 3) to the image.</summary>
    public static void WarpAffine(IInputArray src, IOutputArray dst, IInputArray mapMatrix, Size dsize, Inter interpMethod, Warp warpMethod,
        BorderType borderMode, MCvScalar borderValue)
        => Cv2.WarpAffine(src.GetInputArray(), dst.GetOutputArray(), mapMatrix.GetInputArray(), ToCv(dsize),
            (InterpolationFlags)((int)interpMethod | (int)warpMethod), (BorderTypes)borderMode, borderValue.ToScalar());

    /// <summary>
    /// Marker-based watershed segmentation of an 8-bit 3-channel image: grows the positive labels of <paramref name="markers"/>
    /// (32-bit) over its zero pixels and sets the boundaries between regions to -1.
    /// </summary>
    public static void Watershed(IInputArray image, IInputOutputArray markers)
        => Cv2.Watershed(image.GetInputArray(), markers.GetInputOutputArray());

    /// <summary>The OpenCvSharp Mats of a vector of Mats or of point vectors.</summary>
    private static List<CvMat> CvMats(IInputArrayOfArrays arrays) => arrays is VectorOfMat mats ? mats.CvMats : ((VectorOfVectorOfPoint)arrays).CvMats;

    private static CvPoint ToCv(Point p) => new(p.X, p.Y);

    private static CvSize ToCv(Size s) => new(s.Width, s.Height);
}
