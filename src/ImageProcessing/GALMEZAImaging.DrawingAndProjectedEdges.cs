/*
 * Provides static imaging helpers on Emgu CV `Mat`s, `Image`s and `Bitmap`s. They draw rectangles,
 * index labels, edge lines and two-headed distance arrows, stitch or concatenate images, build
 * filled masks, remove a blurred background and convert between `Mat` and `Bitmap`. The largest
 * path is projected edge detection: a grayscale image is averaged along one axis into a one-row
 * profile, then correlated with a differential kernel. That result is split into a smoothed
 * magnitude row and a sign row, which go to `ProjectedEdgeDetector`; the edges come back sorted by
 * position, together with the smoothed profile and the threshold used. No state is shared between
 * calls; drawing colors are converted from RGB to OpenCV's BGR channel order at each call site.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Features2D;
using Emgu.CV.Stitching;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Extensions;
using GALMEZA.MVVM;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace GALMEZA.Vision.Core.ImageProcessing
{
    public static partial class GALMEZAImaging
    {
        /// <summary>
        /// Draws a rectangle into a source image
        /// </summary>
        /// <typeparam name="TInputOutputArray"></typeparam>
        /// <param name="source">Image to draw the rectangle into</param>
        /// <param name="rectangle">Dimension of the rectangle to draw</param>
        /// <param name="color">Color of the rectangle</param>
        /// <param name="thickness">Thickness of the rectangle line</param>
        public static void DrawRectangle<TInputOutputArray>(ref TInputOutputArray source, Rectangle rectangle, Color color, int thickness = 2)
            where TInputOutputArray : IInputOutputArray
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            // The scalar is built as blue, green, red because OpenCV images store channels in BGR
            // order, so `Color.Red` (255, 0, 0) becomes the scalar (0, 0, 255); alpha is ignored.
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            // A negative thickness makes OpenCV fill the rectangle instead of outlining it.
            CvInvoke.Rectangle(source, rectangle, new MCvScalar(blue, green, red), thickness, LineType.EightConnected);
        }

        /// <summary>
        /// Draws a closed quadrilateral from four corner points rather than from an axis-aligned
        /// `Rectangle`, so it can show a rotated box.
        /// </summary>
        public static void DrawRotatedRectangle<TInputOutputArray>(ref TInputOutputArray source, List<Point> vertices, Color color,
            int thickness = 2) where TInputOutputArray : IInputOutputArray
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (vertices is null)
                throw new ArgumentNullException(nameof(vertices));
            if (vertices.Count != 4)
                throw new ArgumentException(nameof(vertices.Count), $"Vertices count is different than 4, a rectangle cannot have more/less than 4 vertices. '{vertices.Count}'");

            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            // Each vertex is joined to the next, and `(i + 1) % 4` wraps vertex 3 back to vertex 0
            // to close the shape; the vertices must be listed in order around the perimeter,
            // otherwise the diagonals get drawn instead of the sides.
            for (int i = 0; i < 4; i++)
                CvInvoke.Line(source, vertices[i], vertices[(i + 1) % 4], new MCvScalar(blue, green, red), thickness);
        }

        /// <summary>
        /// Draws objects index into an source image
        /// </summary>
        /// <typeparam name="TInputOutputArray"></typeparam>
        /// <param name="source">image to draw the index sequence into</param>
        /// <param name="visionObjects">Vision objects to draw the index</param>
        /// <param name="font">Font to draw the index</param>
        /// <param name="fontScale">Scale of the font</param>
        /// <param name="colorOdd">Color of odd indexes</param>
        /// <param name="colorEven">Color of even indexes</param>
        /// <param name="thickness">Thickness of the font</param>
        public static void DrawIndexes<TInputOutputArray>(ref TInputOutputArray source, List<VisionObject> visionObjects, FontFace font, double fontScale,
            Color colorOdd, Color colorEven, int thickness = 2) where TInputOutputArray : IInputOutputArray
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            MCvScalar oddColor = new(colorOdd.B, colorOdd.G, colorOdd.R);
            MCvScalar evenColor = new(colorEven.B, colorEven.G, colorEven.R);
            // Labels are numbered from 0 in list order; index 0 counts as even, so the first
            // object gets the even color, the second the odd color, and so on.
            int index = 0;
            foreach (VisionObject visionObject in visionObjects)
            {
                // `Point` is a struct, so offsetting this local copy leaves the object's stored
                // center unchanged.
                Point point = visionObject.ShapeInfo.Center;
                MCvScalar color = index % 2 == 0 ? evenColor : oddColor;
                // `PutText` anchors text at its bottom-left corner, so moving the origin 12 pixels
                // left and 6 down places a short number roughly over the center.
                point.Offset(-12, 6);
                CvInvoke.PutText(source, index++.ToString(), point, font, fontScale, color, thickness);
            }
        }

        /// <summary>
        /// Stitch images from left to right into a single image
        /// </summary>
        /// <param name="images"></param>
        public static Bitmap StitchImages(IEnumerable<Bitmap> images)
        {
            // An empty sequence returns null rather than throwing; the `Mat` overload behaves the
            // same way.
            if (images is null)
                throw new ArgumentNullException(nameof(images));
            if (!images.Any())
                return null;

            // Every bitmap becomes a three-channel BGR `Mat` before stitching, and the stitched
            // result is converted back through `ToBitmap`.
            List<Mat> mats = [];
            foreach (Bitmap bitmap in images)
                mats.Add(ToMat(bitmap));
            return ToBitmap(StitchImages(mats));
        }

        /// <summary>
        /// Stitch images from left to right into a single image
        /// </summary>
        /// <param name="images"></param>
        public static Mat StitchImages(IEnumerable<Mat> images)
        {
            if (images is null)
                throw new ArgumentNullException(nameof(images));
            if (!images.Any())
                return null;

            // Any stitcher status other than `Ok` is turned into an exception that carries the
            // status name, so callers never receive a partial panorama.
            Stitcher.Status status = StitchImageBase(images, out Mat output);
            if (status != Stitcher.Status.Ok)
                throw new InvalidOperationException($"Cannot stitch images. Error: {status}.");
            return output;
        }

        /// <summary>
        /// Runs the stitcher and reports its status; the sequence is enumerated several times
        /// (`Count`, `First`, `foreach`), so a lazily computed sequence is re-evaluated each time.
        /// </summary>
        private static Stitcher.Status StitchImageBase(IEnumerable<Mat> images, out Mat output)
        {
            // A single image skips stitching and is returned as the output, so the caller receives
            // the very same `Mat` instance it passed in.
            if (images.Count() == 1)
            {
                output = images.First();
                return Stitcher.Status.Ok;
            }

            VectorOfMat mats = new();
            foreach (Mat image in images)
                mats.Push(image);

            using AKAZE akaze = new(AKAZE.DescriptorType.Mldb);
            using SphericalWarper warper = new();
            using Stitcher stitcher = new(Stitcher.Mode.Panorama);
            // The AKAZE detector with MLDB descriptors and the spherical warper replace the
            // stitcher's defaults and must be set before `Stitch`; the `using` declarations
            // dispose them only when the method returns, after stitching has finished.
            stitcher.SetFeaturesFinder(akaze);
            stitcher.SetWarper(warper);
            output = new Mat();
            return stitcher.Stitch(mats, output);
        }

        /// <summary>
        /// Concatenate images horizontally
        /// </summary>
        /// <param name="bitmaps"></param>
        /// <returns>The concatenated image</returns>
        public static Bitmap ConcatenateHorizontally(List<Bitmap> bitmaps)
        {
            if (bitmaps is null)
                throw new ArgumentNullException(nameof(bitmaps));
            if (!bitmaps.Any())
                return null;

            // Conversion gives every image three BGR channels, so gray and color bitmaps can be
            // concatenated together.
            List<Mat> mats = ToMats(bitmaps);

            return ToBitmap(ConcatenateHorizontally(mats));
        }

        /// <summary>
        /// Concatenate images horizontally
        /// </summary>
        /// <param name="mats"></param>
        /// <returns>The concatenated image</returns>
        public static Mat ConcatenateHorizontally(List<Mat> mats)
        {
            if (mats is null)
                throw new ArgumentNullException(nameof(mats));
            if (!mats.Any())
                return null;
            // `HConcat` needs equal row counts, so heights are checked first to fail with a clear
            // message; for example, 100×50 and 80×50 images produce a 180×50 result.
            if (!AreAllEqualInHeight(mats))
                throw new InvalidOperationException("Not all images have the same concatenation size length.");
            Mat output = new();
            CvInvoke.HConcat([.. mats], output);
            return output;
        }

        public static bool AreAllEqualInHeight(IEnumerable<Mat> mats)
        {
            // An empty sequence counts as equal heights; otherwise the comparison of the heights
            // is delegated to `HasEqualElements`.
            if (!mats.Any())
                return true;
            return mats.Select(s => s.Height).HasEqualElements();
        }

        /// <summary>
        /// Rotates an image
        /// </summary>
        /// <typeparam name="TColor"></typeparam>
        /// <typeparam name="TDepth"></typeparam>
        /// <param name="source"></param>
        /// <param name="angle"></param>
        /// <param name="scale"></param>
        /// <param name="outlierRedValue"></param>
        /// <param name="outlierGreenValue"></param>
        /// <param name="outlierBlueValue"></param>
        /// <returns></returns>
        public static Image<TColor, TDepth> ImageRotation<TColor, TDepth>(Image<TColor, TDepth> source, double angle,
            double scale = 1, int outlierRedValue = 0, int outlierGreenValue = 0, int outlierBlueValue = 0)
            where TDepth : new() where TColor : struct, IColor =>
                ImageRotation(source.Mat, angle, scale, outlierRedValue, outlierGreenValue, outlierBlueValue).ToImage<TColor, TDepth>();

        /// <summary>
        /// Produces a white ring on black: the outer disk is filled white first and the inner disk
        /// then painted black over it, so swapping the two calls would leave a solid white disk.
        /// </summary>
        public static Image<Gray, byte> CreateDoubleCircle(Size size, Point center, int innerRadius, int outterRadius)
        {
            Image<Gray, byte> result = new(size);
            MCvScalar Color_White = new(255);
            MCvScalar Color_Black = new(0);
            // Thickness -1 fills the circle.
            CvInvoke.Circle(result, center, outterRadius, Color_White, -1);
            CvInvoke.Circle(result, center, innerRadius, Color_Black, -1);
            return result;
        }

        public static Image<Gray, byte> CreateCircle(Size size, Point center, int radius)
        {
            Image<Gray, byte> result = new(size);
            MCvScalar Color_White = new(255);
            CvInvoke.Circle(result, center, radius, Color_White, -1);
            return result;
        }

        public static Image<Gray, byte> CreatePolygon(Size size, IEnumerable<Point> vertices)
        {
            if (vertices is null)
                throw new ArgumentNullException(nameof(vertices));

            // The vertices form one contour in the given order, and the polygon is filled with the
            // scalar's first component (255), because the image has a single channel.
            VectorOfPoint vectorOfPoint = new(vertices.ToArray());
            Image<Gray, byte> polyImage = new(size);
            CvInvoke.FillPoly(polyImage, vectorOfPoint, new MCvScalar(255, 0, 0));
            return polyImage;
        }

        /// <summary>
        /// Removes blurred background
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Mat RemoveBlurredBackground(Mat source, BlurredBackgroundRemovalParameters parameters)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (parameters is null)
                throw new ArgumentNullException(nameof(parameters));
            int dilatationKernelSize = parameters.DilatationKernelSize;
            int medianKernelSize = parameters.MedianKernelSize;

            // The source is dilated and then median-filtered to serve as an estimate of the
            // background; the two kernel sizes come straight from the parameters.
            Mat backgroundEstimate = DenoiseMedianFilterImage(ApplyDilatation(source, dilatationKernelSize), medianKernelSize);

            Mat noBackground = new(source.Size, source.Depth, source.NumberOfChannels);
            // The absolute difference keeps only what departs from the background estimate; it is
            // then inverted and stretched to the full range, so foreground detail stands out
            // against a light background.
            CvInvoke.AbsDiff(source, backgroundEstimate, noBackground);

            return NormalizeToMinMax(BitwiseNOT(noBackground));
        }

        /// <summary>
        /// Converts Mat to Bitmap
        /// </summary>
        /// <param name="mat"></param>
        /// <returns></returns>
        public static Bitmap ToBitmap(Mat mat) => mat.NumberOfChannels == 1 ? mat.ToImage<Gray, byte>().ToBitmap() : mat.ToImage<Bgr, byte>().ToBitmap();

        /// <summary>
        /// Converts Mats to Bitmaps
        /// </summary>
        /// <param name="mats"></param>
        /// <returns></returns>
        public static List<Bitmap> ToBitmaps(List<Mat> mats)
        {
            // Output order matches input order; one-channel mats become gray bitmaps and all
            // others are read as BGR.
            List<Bitmap> result = [];
            foreach (Mat mat in mats)
                result.Add(ToBitmap(mat));
            return result;
        }

        /// <summary>
        /// Converts Bitmap to Mat
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Mat ToMat(Bitmap bmp) => bmp.ToImage<Bgr, byte>().Mat;

        /// <summary>
        /// Converts Bitmaps to Mats
        /// </summary>
        /// <param name="bitmaps"></param>
        /// <returns></returns>
        public static List<Mat> ToMats(List<Bitmap> bitmaps)
        {
            // Each bitmap becomes a three-channel BGR byte `Mat` in the same order.
            List<Mat> result = [];
            foreach (Bitmap bmp in bitmaps)
                result.Add(ToMat(bmp));
            return result;
        }

        public static ProjectedEdgesData ProjectedEdgeDetection(Mat source, IProjectedEdgeDetectionParameters parameters)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (parameters is null)
                throw new ArgumentNullException(nameof(parameters));
            EdgeScanDirection edgeScanDirection = parameters.ScanDirection;
            int filterWidth = parameters.FilterWidth;
            double edgeSensitivity = parameters.EdgeSensitivity;
            double lowerEdgeIntensity = parameters.LowerEdgeIntensity;
            EdgeTransitionDirections transitionDirections = parameters.TransitionDirections;
            int maxEdgesAllowed = parameters.MaxEdgesAllowed;

            // Reducing to grayscale first makes the projected profile a single channel, which the
            // sign and magnitude steps below read as one value per position.
            source = source.GetGrayscaleImage();

            // The scan direction is split into an axis and a sense: `LeftToRight` gives
            // `Horizontal` with `Forward`, and `BottomToTop` gives `Vertical` with `Backward`.
            ImageProjection imageProjection = edgeScanDirection.GetScanProjection();
            EdgeScanSense scanSense = edgeScanDirection.GetScanSense();

            using Mat averageMat = source.GetProjectedAverageImage(imageProjection);
            // For a 640×480 image with a horizontal projection, this gives 240.0, the y coordinate
            // at which the detected edges are placed.
            double complementaryAxisPosition = GetComplementaryAxisPosition(source.Size, imageProjection);
            using Mat diffMat = averageMat.GetDerivativeMat(filterWidth, scanSense);
            using Mat magnitudeMat = diffMat.GetMagnitudeMat();
            using Mat signMat = diffMat.GetSignMat();
            using Mat smoothMat = magnitudeMat.SmoothDerivativeCurves(filterWidth, true);

            // The detector receives the smoothed magnitude row and the signs of the unsmoothed
            // derivative; it returns the valid edges and writes the threshold it used into
            // `edgeThreshold`.
            IEnumerable<DetectedEdge> result = smoothMat.FindEdgesInVector(signMat, imageProjection, edgeSensitivity, lowerEdgeIntensity, scanSense,
                transitionDirections, maxEdgesAllowed, complementaryAxisPosition, out double edgeThreshold);

            // The smoothed profile is copied into a managed array here, because `smoothMat` is
            // disposed when the method returns.
            double[] diff = smoothMat.GetDataList<double>().ToArray();

            // Edges are sorted by ascending `AdjustedPosition` whatever the scan sense, and they
            // are materialized before the mats are disposed.
            return new([.. result.OrderBy(x => x.AdjustedPosition)], diff, edgeThreshold);
        }

        /// <summary>
        /// Returns the midpoint of the axis that the profile does not run along: `Height / 2` for a
        /// horizontal projection and `Width / 2` for a vertical one.
        /// </summary>
        private static double GetComplementaryAxisPosition(Size size, ImageProjection projection)
        {
            return projection switch
            {
                ImageProjection.Horizontal => size.Height / 2.0,
                ImageProjection.Vertical => size.Width / 2.0,
                _ => throw new InvalidOperationException("Projection not supported.")
            };
        }

        /// <summary>
        /// Draws a two-headed arrow across the image center between the first and last edges; when
        /// no arrow can be placed, the same `source` instance is returned rather than a copy.
        /// </summary>
        public static Mat DrawDistanceArrow<TEdgeLineData>(this Mat source, IEnumerable<TEdgeLineData> edges, Color color, int thickness = 1)
    where TEdgeLineData : class, IEdgeLineData
        {
            if (!GetEdgeArrowLinePoints(source, edges, out Point start, out Point end))
                return source;

            double lineLength = GetDistanceBetweenPoints(start, end);
            // `ArrowedLine` takes the tip size as a fraction of the line length, so the absolute
            // tip length is converted into a proportion capped at 1; a 52.5-pixel line gets a
            // 12.5-pixel tip, a proportion of about 0.238.
            double tipLength = GetArrowTipLength(lineLength);
            double tipProportion = Math.Min(1.0, tipLength / lineLength);

            // Drawing goes on a clone, so the caller's `Mat` is left untouched; the image is not
            // converted to BGR here, so on a one-channel image only the blue component of the
            // color is used.
            Mat result = source.Clone();

            CvInvoke.ArrowedLine(
                result,
                start,
                end,
                new MCvScalar(color.B, color.G, color.R),
                thickness,
                LineType.AntiAlias,
                0,
                tipProportion);

            // A second arrow drawn from end to start puts a tip on both ends of the same line.
            CvInvoke.ArrowedLine(
                result,
                end,
                start,
                new MCvScalar(color.B, color.G, color.R),
                thickness,
                LineType.AntiAlias,
                0,
                tipProportion);

            return result;
        }

        /// <summary>
        /// Maps a line length linearly onto a tip length: below 5 gives 0, above 100 gives 25, and
        /// in between, for example, a 24-pixel line gives (24 − 5) / 95 × 25 = 5.
        /// </summary>
        private static double GetArrowTipLength(double lineLength)
        {
            const double minTip = 0.0;
            const double maxTip = 25.0;
            const double minLine = 5.0;
            const double maxLine = 100.0;

            if (lineLength < minLine)
                return minTip;

            if (lineLength > maxLine)
                return maxTip;

            return (Math.Clamp(lineLength, minLine, maxLine) - minLine) / (maxLine - minLine) * (maxTip - minTip) + minTip;
        }
        /// <summary>
        /// Only the first and last edges are used, and middle edges are ignored; `First` throws on
        /// an empty sequence, and both edges must share the same projection.
        /// </summary>
        private static bool GetEdgeArrowLinePoints<TEdgeLineData>(Mat source, IEnumerable<TEdgeLineData> edges,
    out Point firstPoint, out Point secondPoint, double minDrawableLength = 8.0)
    where TEdgeLineData : class, IEdgeLineData
        {
            firstPoint = default;
            secondPoint = default;

            var first = edges.First();
            var second = edges.Last();

            if (first.Projection != second.Projection)
                throw new InvalidOperationException("First and second edges have different projections.");

            int p1 = first.IntegerPosition;
            int p2 = second.IntegerPosition;

            // Edges closer than `minDrawableLength` (8 pixels by default) are not drawn, because
            // the two tips would overlap.
            if (Math.Abs(p1 - p2) < minDrawableLength)
                return false;

            var projection = first.Projection;

            // An image thinner than 5 pixels across the arrow's direction has no room for the
            // tips, so no arrow is drawn.
            if (projection == ImageProjection.Horizontal && source.Height < 5)
                return false;

            if (projection == ImageProjection.Vertical && source.Width < 5)
                return false;

            int centerX = source.Width / 2;
            int centerY = source.Height / 2;

            float lineCenter = (projection == ImageProjection.Horizontal) ? centerY : centerX;

            // With a horizontal projection the positions are x values on the row `Height / 2`, so
            // edges at 100 and 300 in a 640×480 image give (100, 240) and (300, 240); a vertical
            // projection swaps the roles. The order of the two edges does not matter, because both
            // ends get a tip.
            firstPoint = projection == ImageProjection.Horizontal
                ? new Point(p1, (int)lineCenter)
                : new Point((int)lineCenter, p1);

            secondPoint = projection == ImageProjection.Horizontal
                ? new Point(p2, (int)lineCenter)
                : new Point((int)lineCenter, p2);

            return true;
        }

        public static Mat DrawGenericEdges<TEdgeLineData>(this Mat source, IEnumerable<TEdgeLineData> edges, Color color, int thickness, bool isDashedLine = false)
            where TEdgeLineData : class, IEdgeLineData
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (edges is null)
                throw new ArgumentNullException(nameof(edges));

            // A clone is returned even when there are no edges, so the result is always a `Mat`
            // separate from `source`.
            Mat colorMat = source.Clone();
            if (!edges.Any())
                return colorMat;
            // One-channel images are converted to BGR so that the colored lines stay visible.
            if (source.NumberOfChannels == 1)
                CvInvoke.CvtColor(colorMat, colorMat, ColorConversion.Gray2Bgr);
            foreach (TEdgeLineData edge in edges)
            {
                int position = edge.IntegerPosition;
                // Each edge spans the whole image: with a horizontal projection, position 120 in a
                // 640×480 image gives a vertical line from (120, 0) to (120, 480), and with a
                // vertical projection it gives a horizontal line at y = 120.
                int x = edge.Projection == ImageProjection.Horizontal ? position : 0;
                int y = edge.Projection == ImageProjection.Vertical ? position : 0;
                int x2 = edge.Projection == ImageProjection.Horizontal ? position : source.Width;
                int y2 = edge.Projection == ImageProjection.Vertical ? position : source.Height;
                Point first = new(x, y);
                Point second = new(x2, y2);
                if (isDashedLine)
                    DrawDashedLine(ref colorMat, first, second, color, thickness);
                else
                    DrawLine(ref colorMat, first, second, color, thickness);
            }

            return colorMat;
        }

        private static IEnumerable<DetectedEdge> FindEdgesInVector(this Mat diffMat, Mat signMat, ImageProjection projection,
    double edgeSensitivity, double lowerEdgeIntensity, EdgeScanSense sense, EdgeTransitionDirections direction,
    int maxEdgesAllowed, double secondAxisPosition, out double edgeThreshold)
        {
            if (diffMat is null)
                throw new ArgumentNullException(nameof(diffMat));
            if (diffMat.IsEmpty)
                throw new InvalidOperationException("Differential mat is empty.");
            // Both rows are read as doubles; the signs are truncated to the ints -1, 0 and +1 for
            // the detector.
            double[] diff = diffMat.GetDataList<double>().ToArray();
            int[] signs = [.. signMat.GetDataList<double>().Select(s => (int)s)];

            ProjectedEdgeDetector detector = new(diff, signs, edgeSensitivity, lowerEdgeIntensity, projection, sense, direction, maxEdgesAllowed, secondAxisPosition);
            // `EdgeThreshold` and `ValidEdges` are read only after `ProcessEdges` has run.
            detector.ProcessEdges();

            edgeThreshold = detector.EdgeThreshold;
            return detector.ValidEdges;
        }

        private static Mat SmoothDerivativeCurves(this Mat source, int filterWidth, bool normalize)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            // A width of 0 returns the input itself, unsmoothed.
            if (filterWidth == 0)
                return source;
            // The minimum and maximum are taken before smoothing, so the normalization below can
            // restore the curve's original range after the box filter has flattened its peaks.
            double min = source.GetMinValue();
            double max = source.GetMaxValue();

            // The box size is half the filter width, forced odd: a width of 10 gives 5, and a
            // width of 8 gives 4, which becomes 5.
            int kernelSize = filterWidth / 2;
            kernelSize = kernelSize % 2 == 0 ? kernelSize + 1 : kernelSize;
            source = source.DenoiseNormalizedBoxFilterImage(kernelSize);
            if (normalize)
                source = source.NormalizeMinMax(min, max, DepthType.Cv64F);

            return source;
        }

        private static Mat GetProjectedAverageImage(this Mat source, ImageProjection projection)
        {
            Mat averageImage = new();

            ReduceDimension dimension = projection.ToDimensionReduceType();
            // `ReduceAvg` to `Cv64F` averages across the other axis: `SingleRow` yields one value
            // per column (1×width), and `SingleCol` yields one value per row (height×1).
            CvInvoke.Reduce(source, averageImage, dimension, ReduceType.ReduceAvg, DepthType.Cv64F);

            // vertical first needs to be transposed because reduce function returns a 1 x col matrix
            if (projection == ImageProjection.Vertical)
            {
                // After the transpose both projections are a single row, so the 1×N kernel in
                // `GetDerivativeMat` runs along the profile; the old matrix is disposed to release
                // its native buffer.
                Mat transposed = averageImage.T();
                averageImage.Dispose();
                averageImage = transposed;
            }

            return averageImage;
        }

        /// <summary>
        /// Left-to-right and top-to-bottom count as `Forward`; the reverse directions count as
        /// `Backward`.
        /// </summary>
        private static EdgeScanSense GetScanSense(this EdgeScanDirection edgeScanDirection) =>
            edgeScanDirection switch
            {
                EdgeScanDirection.LeftToRight or EdgeScanDirection.TopToBottom => EdgeScanSense.Forward,
                EdgeScanDirection.RightToLeft or EdgeScanDirection.BottomToTop => EdgeScanSense.Backward,
                _ => throw new InvalidOperationException("Could not get direction image type.")
            };

        /// <summary>
        /// Scanning top-to-bottom or bottom-to-top follows y, which maps to `Vertical`;
        /// left-to-right and right-to-left follow x, which maps to `Horizontal`.
        /// </summary>
        public static ImageProjection GetScanProjection(this EdgeScanDirection edgeScanDirection) =>
            edgeScanDirection switch
            {
                EdgeScanDirection.BottomToTop or EdgeScanDirection.TopToBottom => ImageProjection.Vertical,
                EdgeScanDirection.LeftToRight or EdgeScanDirection.RightToLeft => ImageProjection.Horizontal,
                _ => throw new InvalidOperationException("Could not get projected image type.")
            };

        private static ReduceDimension ToDimensionReduceType(this ImageProjection projection) =>
            projection switch
            {
                ImageProjection.Horizontal => ReduceDimension.SingleRow,
                ImageProjection.Vertical => ReduceDimension.SingleCol,
                _ => throw new InvalidOperationException("Could not get projected image type.")
            };

        private static Mat GetDerivativeMat(this Mat source, int filterWidth, EdgeScanSense sense)
        {
            Mat diffMat = new(source.Size, DepthType.Cv64F, source.NumberOfChannels);
            Mat kernel = GetDifferentialKernel(filterWidth, sense);
            // `Filter2D` correlates without flipping the kernel, so the forward kernel [-1, 0, +1]
            // gives next minus previous: a profile of 10, 10, 50 yields +40 at the middle.
            // `Reflect101` mirrors values past the ends (c b | a b c | b a).
            CvInvoke.Filter2D(source, diffMat, kernel, new Point(-1, -1), 0, BorderType.Reflect101);
            return diffMat;
        }

        /// <summary>
        /// Builds a 1×(2n+1) kernel, where n is `filterStrength` plus one; weights grow toward the
        /// center and each side sums to 1. With strength 2, n = 3 and the norm is 6, so the forward
        /// kernel is [-1/6, -2/6, -3/6, 0, 3/6, 2/6, 1/6].
        /// </summary>
        private static Mat GetDifferentialKernel(int filterStrength, EdgeScanSense sense)
        {
            // A zero or negative strength falls back to the three-tap central difference.
            if (filterStrength <= 0) // standard
                return VectorToMat(sense == EdgeScanSense.Forward ? [-1, 0, +1] : [+1, 0, -1]);

            filterStrength += 1; // ensures the center.length = 1
            double[] kernel = new double[(filterStrength * 2) + 1];
            double normValue = filterStrength * (filterStrength + 1) / 2.0;
            double[] values = [.. Enumerable.Range(1, filterStrength).Select(s => s / normValue)];
            bool forwardScan = sense == EdgeScanSense.Forward;
            for (int i = 0; i < kernel.Length; i++)
            {
                if (i < filterStrength)
                {
                    kernel[i] = values[i];
                    kernel[i] = forwardScan ? -kernel[i] : +kernel[i];
                }
                else if (i > filterStrength)
                {
                    // The right half reads `values` in reverse, so the largest weight sits next to
                    // the center on both sides.
                    kernel[i] = values[(filterStrength * 2) - i];
                    kernel[i] = forwardScan ? +kernel[i] : -kernel[i];
                }
                else kernel[i] = 0;
            }

            return VectorToMat(kernel);
        }

        private static Mat VectorToMat(double[] vector)
        {
            // The `Size` is width × height, so this is a single-row, one-channel double matrix,
            // and the array is copied straight into its native buffer.
            Mat result = new(new Size(vector.Length, 1), DepthType.Cv64F, 1);
            Marshal.Copy(vector, 0, result.DataPointer, vector.Length);
            return result;
        }

        public static IEnumerable<T> GetDataList<T>(this Mat source) where T : struct
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            // The elements are cast to `T`, so `T` must match the matrix's element type (double
            // for the `Cv64F` mats here); otherwise the cast throws as the sequence is enumerated.
            return source.GetData(true).Cast<T>();
        }

        public static Mat GetMagnitudeMat(this Mat source)
        {
            Mat magnitudeMat = new(source.Size, source.Depth, source.NumberOfChannels);
            using Mat zerosMat = Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            // The absolute difference from an all-zero matrix of the same shape is the absolute
            // value, so a derivative of -40 becomes 40.
            CvInvoke.AbsDiff(source, zerosMat, magnitudeMat);
            return magnitudeMat;
        }

        private static Mat GetSignMat(this Mat source)
        {
            // Each element becomes -1, 0 or +1; the result is always rebuilt as a single row,
            // which matches the one-row derivative it is given.
            double[] values = source.GetDataList<double>().ToArray();
            for (int i = 0; i < values.Length; i++)
                values[i] = Math.Sign(values[i]);
            return VectorToMat(values);
        }

        private static Mat NormalizeMinMax(this Mat source, double min, double max, DepthType depth)
        {
            Mat result = new();
            // `MinMax` normalization linearly maps the source's smallest value to `min` and its
            // largest to `max`, and writes the output at the given depth.
            CvInvoke.Normalize(source, result, min, max, NormType.MinMax, depth);
            return result;
        }

        private static Mat CreatePointSpreadFunctionMask(Size filterSize, int radius)
        {
            // Builds a normalized disk kernel: a filled circle of 255 at the center of a float
            // zero matrix, scaled by 1 / sum, so the weights add up to 1; a disk covering 13
            // pixels gives each of them 1/13.
            Mat kernel = Mat.Zeros(filterSize.Height, filterSize.Width, DepthType.Cv32F, 1);
            Point center = new(filterSize.Width / 2, filterSize.Height / 2);
            CvInvoke.Circle(kernel, center, radius, new MCvScalar(255), -1);
            MCvScalar sum = CvInvoke.Sum(kernel); // Normalize to sum to 1
            kernel.ConvertTo(kernel, kernel.Depth, 1.0 / sum.V0);
            return kernel;
        }
    }
}
