using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.OCR;
using Emgu.CV.Structure;
using Emgu.CV.Util;

using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Constants;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Exceptions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

// ReSharper disable ArrangeTypeMemberModifiers
// ReSharper disable BuiltInTypeReferenceStyle
// ReSharper disable CheckNamespace

// ReSharper disable ConditionIsAlwaysTrueOrFalse
// ReSharper disable ArrangeThisQualifier
// ReSharper disable InconsistentNaming

namespace GALMEZA.Vision.Core.ImageProcessing
{
    /// <summary>
    /// Class with GALMEZA image processing code.
    /// </summary>
    public static partial class GALMEZAImaging
    {

        /// <summary>
        /// GALMEZA blob locator based on OpenCV contours.
        /// </summary>
        /// <param name="source">The source image. Grayscale or multichannel images supported. The function will always return a 3 channels image.</param>
        /// <param name="contours">Contours detected.</param>
        /// <param name="blobOutline">Blob outline color.</param>
        /// <param name="thickness">Blob outline thickness.</param>
        /// <param name="maxBlobsAllowed">Number of blobs allowed to be detected.</param>
        /// <param name="blobLocations">List of blob locations and parameters detected if found any. Else, an empty list.</param>
        /// <returns>Original image with rotated rectangles where blobs were detected.</returns>
        public static Mat LocateBlobsMinRectArea(this Mat source, out List<VisionObject> blobLocations, out VectorOfVectorOfPoint contours, Color blobOutline, int thickness = 2, int maxBlobsAllowed = 50)
        {
            contours = GetContoursPreProcessed(source, RetrType.External, out var _);
            blobLocations = new List<VisionObject>();
            // Drawing happens on a clone so the caller's source image is left unchanged.
            var ret = source.Clone();
            LocateBlobsInRotatedRectangle(ref ret, contours, ref blobLocations, blobOutline, thickness, maxBlobsAllowed);
            return ret;
        }

        /// <summary>
        /// Locate blobs in minimum rectangle area. It also adds the rotated rectangle outline to the input image.
        /// </summary>
        /// <param name="source">Source image or frame. Grayscale or multichannel allowed. However, it will always return a 3 channel image.</param>
        /// <param name="contours">Detect contours/blobs. It can be retrieved using a function like GetContoursByCannyWithPreProcessing.</param>
        /// <param name="blobLocations">Blob locations as visions objects if blobs were detected.</param>
        /// <param name="color">Blob outline color.</param>
        /// <param name="thickness">Blob outline thickness.</param>
        /// <param name="maxBlobsAllowed">Max number of blobs allowed to be detected.</param>
        private static void LocateBlobsInRotatedRectangle(ref Mat source, VectorOfVectorOfPoint contours, ref List<VisionObject> blobLocations, Color color, int thickness = 2, int maxBlobsAllowed = 50)
        {
            // This replaces whatever list the caller passed in, so blob results never accumulate
            // across calls.
            blobLocations = new List<VisionObject>();

            byte red = color.R, green = color.G, blue = color.B;

            // Blobs beyond maxBlobsAllowed are silently dropped; a value of zero or less yields an
            // empty list.
            for (var i = 0; i < contours.Size && i < maxBlobsAllowed; i++)
            {
                RotatedRect rBlob = CvInvoke.MinAreaRect(contours[i]);
                var blobResult = new VisionObject(i, $"Blob_{i}", new RectangleInfo(rBlob));

                // convert result to pointf
                PointF[] pointsF = rBlob.GetVertices();

                // now, let's convert these pointf's to points
                var points = new List<Point>();
                foreach (var pointF in pointsF)
                {
                    // Vertices are truncated toward zero rather than rounded, so drawn corners can
                    // sit up to one pixel short of the true rectangle.
                    points.Add(new Point
                    {
                        X = (int)pointF.X,
                        Y = (int)pointF.Y
                    });
                }

                //draw lines
                for (var j = 0; j < 4; j++)
                {
                    // Wrapping with % 4 joins the last vertex back to the first, closing the
                    // rectangle.
                    CvInvoke.Line(source, points[j], points[(j + 1) % 4],
                        new MCvScalar(blue, green, red), thickness);
                }

                blobLocations.Add(blobResult);
                // Rounding is applied after the object is added; it still affects the stored entry
                // because the list holds the same instance.
                blobResult.ShapeInfo.ApplyRound();
            }
        }

        /// <summary>
        /// Locate and quantify blobs by intensity values.
        /// </summary>
        /// <param name="source">The source image. Blob indices are drawn on it if requested.</param>
        /// <param name="applyCanny">Indicates if contours are found through Canny edge detection or through the pre processed image.</param>
        /// <param name="kernelSize">Canny kernel size.</param>
        /// <param name="lowerCannyThreshold">Lower Canny threshold.</param>
        /// <param name="upperCannyThreshold">Upper Canny threshold.</param>
        /// <param name="useL2Gradient">Indicates if the L2 gradient is used by Canny.</param>
        /// <param name="addIndices">Indicates if each blob index is drawn at its center.</param>
        /// <returns>List of blobs found. Empty list otherwise.</returns>
        public static List<VisionObject> GetBlobDetectedInfo(ref Mat source, bool applyCanny = true, int kernelSize = 3, int lowerCannyThreshold = 50, int upperCannyThreshold = 100, bool useL2Gradient = false, bool addIndices = true)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            VectorOfVectorOfPoint contours;

            if (applyCanny)
            {
                contours = GetContoursCanny(source, RetrType.External, kernelSize, lowerCannyThreshold, upperCannyThreshold, useL2Gradient, out var _);
            }
            else
            {
                contours = GetContoursPreProcessed(source, RetrType.External, out var _);
            }

            var results = new List<VisionObject>(); // list of blobs

            for (var i = 0; i < contours.Size; i++) // iterate through each contour.
            {
                // A fresh single-channel mask per contour is needed so that the mean below covers
                // only the pixels of contour i; reusing one mask would accumulate earlier blobs.
                Mat contourMask = Mat.Zeros(source.Height, source.Width, DepthType.Cv8U, 1);

                // Thickness -1 fills the contour interior, so the mean intensity covers the whole
                // blob area and not just its outline.
                CvInvoke.DrawContours(contourMask, contours, i, new MCvScalar(255.0), -1);

                // V0 is the first channel only; on a multichannel source this is the blue channel
                // mean, not a brightness value.
                MCvScalar intensity = CvInvoke.Mean(source, contourMask);

                Moments moment = CvInvoke.Moments(contours[i], true);
                // The 1e-5 term keeps the division finite when a contour has zero area (M00 = 0);
                // the centre then collapses to 0 instead of throwing or producing NaN.
                int xCenter = (int)(moment.M10 / (moment.M00 + 1e-5));
                int yCenter = (int)(moment.M01 / (moment.M00 + 1e-5));

                int index = i;
                double area = CvInvoke.ContourArea(contours[i]);
                double retArcLength = CvInvoke.ArcLength(contours[i], true);
                Point resultLocation = new Point(xCenter, yCenter);
                double intensityValue = intensity.V0;

                if (addIndices)
                {
                    // The index text is drawn onto the caller's image before later contours are
                    // measured, so later intensity means can include the red digits already drawn.
                    CvInvoke.PutText(source, $"{i}", resultLocation, FontFace.HersheySimplex, 1,
                        new MCvScalar(0, 0, 255), 2);
                }

                results.Add(new VisionObject(index, $"Blob_{i}", new IrregularShapeInfo(area, retArcLength, resultLocation, intensityValue)));
                // Indexing by i matches the entry just added because exactly one item is appended
                // per loop iteration, starting from an empty list.
                results[i].ShapeInfo.ApplyRound();
            }

            return results;
        }

        /// <summary>
        /// The fastline-detector processes images and extracts lines that pass given parameters criteria.
        /// </summary>
        /// <param name="source">The source image. Grayscale and multichannel images allowed.</param>
        /// <param name="lineColor">Color of the lines drawn.</param>
        /// <param name="parameters">Parameters object instance.</param>
        /// <param name="results">Line segment results. Not to be modified by user.</param>
        /// <returns>Detected lines drawn over the original image or over a black background.</returns>
        public static Mat FastLineDetection(Mat source, Color lineColor, IFastLineDetectionParameters parameters, out List<VisionObject> results)
        {
            // The line detector works on a single-channel image; converting here also means the
            // returned drawing is based on the grayscale image.
            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            var lengthThreshold = parameters.LengthThreshold;
            var distanceThreshold = parameters.DistanceThreshold;
            var mergeLines = parameters.MergeLines;
            var lineThickness = parameters.LineThickness;
            var maxLinesAllowed = parameters.MaxLinesAllowed;
            var useOriginalBackground = parameters.UseOriginalBackground;
            int cannyKernelSize = parameters.CannyKernelSize;
            int lowerCannyThreshold = parameters.CannyLowerThreshold;
            int upperCannyThreshold = parameters.CannyUpperThreshold;

            using var fld = new Emgu.CV.XImgproc.FastLineDetector(lengthThreshold, (float)distanceThreshold, lowerCannyThreshold, upperCannyThreshold, cannyKernelSize, mergeLines);

            var lines = fld.Detect(source);

            using Mat background = useOriginalBackground ? source.Clone() : Mat.Zeros(source.Rows, source.Cols, source.Depth, 1);

            Mat results3Channels = new Mat(background.Rows, background.Cols, background.Depth, 3);

            // The background is always single-channel at this point, so Gray2Bgr is valid and the
            // output always has 3 channels for coloured lines.
            CvInvoke.CvtColor(background, results3Channels, ColorConversion.Gray2Bgr);

            // OpenCV scalars are in BGR order, hence blue first.
            var drawingColor = new MCvScalar(lineColor.B, lineColor.G, lineColor.R);

            results = new List<VisionObject>();

            // Taking the minimum keeps the index inside the detected array when fewer lines are
            // found than allowed.
            var resultsMax = Math.Min(maxLinesAllowed, lines.Length); // lines filtered by maxLinesAllowed.
            for (var i = 0; i < resultsMax; i++)
            {
                var line = lines[i];

                var fromF = line.P1;
                var toF = line.P2;
                // Endpoints are rounded to the nearest pixel, e.g. 10.6 becomes 11, so drawn lines
                // and reported segments agree.
                var fromXInt = (int)Math.Round(fromF.X);
                var fromYInt = (int)Math.Round(fromF.Y);
                var from = new Point(fromXInt, fromYInt);
                var toXInt = (int)Math.Round(toF.X);
                var toYInt = (int)Math.Round(toF.Y);
                var to = new Point(toXInt, toYInt);
                var vsLine = new LineSegment2D(from, to);

                CvInvoke.Line(results3Channels, from, to, drawingColor, lineThickness);


                var lineInfo = new LineInfo(vsLine);
                var resultsLine = new VisionObject(i, $"Line_{i}", lineInfo);

                results.Add(resultsLine);
            }

            return results3Channels;
        }


        /// <summary>
        /// Contour detection using OpenCV based on HSV Color filtering.
        /// </summary>
        /// <param name="source">The source image. Multichannel images only.</param>
        /// <param name="ranges">The color range to be used as filtering mask.</param>
        /// <param name="type">Indicates if only pixels that lie inside the range will be masked or only the ones that lie outside.</param>
        /// <param name="rangeToExclude">Optional range to exclude all color values that lie inside it.</param>
        /// <param name="hsvDetectionResult">Info about how many pixels were found with the range mask.</param>
        /// <returns>Contours deteceted matrix.</returns>
        public static Mat FilterImageByColor(this Mat source, HSVRange ranges, out HSVDetectionResult hsvDetectionResult, ColorValidRangeType type = ColorValidRangeType.InsideRange, HSVRange? rangeToExclude = null)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.NumberOfChannels != 3)
            {
                throw new InvalidOperationException($"Image number of channels must be 3. Actual: {source.NumberOfChannels}.");
            }

            // With OutsideRange this mask selects pixels outside the HSV range; the counts and
            // copied pixels below follow that choice.
            using var grayscaleColorMask = GetSingleChannelColorFilterMask(source, ranges, type);

            var pixelsCountNotToBeIncluded = 0;

            if (rangeToExclude != null)
            {
                using var exclusionMask = GetSingleChannelColorFilterMask(source, rangeToExclude);
                // Inverting the inclusion mask and ANDing with the exclusion mask counts only
                // excluded-range pixels that were not already selected, so no pixel is counted
                // twice.
                using var reverseInclusionMask = BitwiseNOT(grayscaleColorMask);

                using Mat removeFromExclusionMask = new Mat(source.Size, source.Depth, 1);

                CvInvoke.BitwiseAnd(reverseInclusionMask, exclusionMask, removeFromExclusionMask);

                pixelsCountNotToBeIncluded = CvInvoke.CountNonZero(removeFromExclusionMask);
            }

            hsvDetectionResult = new HSVDetectionResult(CvInvoke.CountNonZero(grayscaleColorMask), pixelsCountNotToBeIncluded);

            // Pixels outside the mask remain black because the output starts zeroed and only
            // masked pixels are copied in.
            var detectionResults = Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);

            // CopyTo needs a mask matching the source layout here, so the single-channel mask is
            // expanded to three channels.
            using var multiChannelFilter = grayscaleColorMask.ToBgrImage();

            source.CopyTo(detectionResults, multiChannelFilter);

            return detectionResults;
        }

        /// <summary>
        /// Generates a color mask based on HSV Color filtering.
        /// </summary>
        /// <param name="source">The source image source. Multichannel (with 3 channels) images only.</param>
        /// <param name="ranges">The color range to be used as filtering mask.</param>
        /// <returns>Color mask generated.</returns>
        public static Mat GenerateColorFilterMask(Mat source, HSVRange ranges)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.NumberOfChannels != 3)
            {
                throw new InvalidOperationException($"Image number of channels must be 3. Actual: {source.NumberOfChannels}.");
            }

            using var mask = GetSingleChannelColorFilterMask(source, ranges);

            return mask.ToBgrImage();
        }

        /// <summary>
        /// Generates a color mask based on HSV Color filtering. Used by ColorFilterMask and FilterImageByColor methods.
        /// </summary>
        /// <param name="source">The source image. Multichannel (with 3 channels) images only.</param>
        /// <param name="ranges">The color range to be used as filtering mask.</param>
        /// <param name="type">Indicates if only pixels that lie inside the range will be masked or only the ones that lie outside.</param>
        /// <returns>Single channel color mask.</returns>
        private static Mat GetSingleChannelColorFilterMask(Mat source, HSVRange ranges, ColorValidRangeType type = ColorValidRangeType.InsideRange)
        {
            using Mat normalizedMat = new Mat(source.Size, DepthType.Cv32F, source.NumberOfChannels);

            // Converting to 32-bit float before the HSV conversion makes OpenCV produce hue in
            // degrees (0-360) instead of the 0-180 range used for 8-bit images, so the computation
            // ranges must follow that scale.
            source.ConvertTo(normalizedMat, normalizedMat.Depth);

            using Mat hsvMat = new Mat(source.Size, DepthType.Cv32F, source.NumberOfChannels);

            CvInvoke.CvtColor(normalizedMat, hsvMat, ColorConversion.Bgr2Hsv);

            return hsvMat.GetObjectColorMask(ranges, type);
        }





        /// <summary>
        /// Converts a single mat gray channel mat into a BGR mat.
        /// </summary>
        /// <param name="grayMat">The mat to be converted to its multichannel counterpart (BGR).</param>
        /// <returns>Multichannel matrix (BGR).</returns>
        private static Mat ToBgrImage(this Mat grayMat)
        {
            Mat multiChannelMask = new Mat(grayMat.Size, grayMat.Depth, 3);

            CvInvoke.CvtColor(grayMat, multiChannelMask, ColorConversion.Gray2Bgr);

            return multiChannelMask;
        }

        /// <summary>
        /// Creates a mask that represents all pixels of an image lying inside or outside of the given hsv ranges.
        /// </summary>
        /// <param name="hsvMat">The hsv mat matrix instance required by the function to retrieve the mask.</param>
        /// <param name="ranges">The HSV ranges to be used as mask.</param>
        /// <param name="type">Indicates if only pixels that lie inside the range will be masked or only the ones that lie outside.</param>
        /// <returns>Object color mask for the given image.</returns>
        private static Mat GetObjectColorMask(this Mat hsvMat, HSVRange ranges, ColorValidRangeType type)
        {
            Mat colorMask = Mat.Zeros(hsvMat.Rows, hsvMat.Cols, DepthType.Cv8U, 1);

            // The ranges are converted into the scale used by the computed HSV image before
            // thresholding.
            ranges = ranges.GetComputationRanges();

            var (hues, saturationRange, valueRange) = (ranges.HueRanges, ranges.SaturationRange, ranges.ValueRange);

            // Iterate each hue range if multiple were set.
            foreach (var range in hues.ToRangeList())
            {
                using Mat partialHue = Mat.Zeros(hsvMat.Rows, hsvMat.Cols, DepthType.Cv8U, 1);

                ScalarArray minHSV = new ScalarArray(new MCvScalar(range.Min, saturationRange.Min, valueRange.Min));
                ScalarArray maxHSV = new ScalarArray(new MCvScalar(range.Max, saturationRange.Max, valueRange.Max));

                CvInvoke.InRange(hsvMat, minHSV, maxHSV, partialHue);

                CvInvoke.BitwiseOr(colorMask, partialHue, colorMask);
            }

            switch (type)
            {
                case ColorValidRangeType.InsideRange:
                    return colorMask;
                case ColorValidRangeType.OutsideRange:
                    // Inverting after all hue ranges are merged gives the complement of the union,
                    // not of each range alone.
                    CvInvoke.BitwiseNot(colorMask, colorMask);
                    return colorMask;
                default:
                    // Any unlisted enum value is rejected rather than treated as inside or
                    // outside.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }





        /// <summary>
        /// Converts an expected color object into HSV representation (Hue ranges from 0-360°, Saturation from 0 to 100% and Value from 0 to 100%)
        /// </summary>
        /// <param name="expectedColor">Expected color instance. It can be found globally, at the recipe level or below based on the TestDetectionType enum value.</param>
        /// <returns>Expected color as RGB in HSV format.</returns>
        internal static HSV ToComputableHsv(Color expectedColor)
        {
            return ToHSVBase(expectedColor.R, expectedColor.G, expectedColor.B, false);
        }

        /// <summary>
        /// Converts an RGB value into HSV representation (Hue ranges from 0-360°, Saturation from 0 to 100% and Value from 0 to 100%)
        /// </summary>
        /// <param name="red">Red color component. Vary from 0 to 255.</param>
        /// <param name="green">Green color component. Vary from 0 to 255.</param>
        /// <param name="blue">Blue color component. Vary from 0 to 255.</param>
        /// <returns>HSV representation using all components as percentage for a more user friendly conception.</returns>
        public static HSV ToHSV(byte red, byte green, byte blue)
        {
            return ToHSVBase(red, green, blue, true);
        }

        /// <summary>
        /// Converts an RGB value into HSV.
        /// </summary>
        /// <param name="red">Red color component. Vary from 0 to 255.</param>
        /// <param name="green">Green color component. Vary from 0 to 255.</param>
        /// <param name="blue">Blue color component. Vary from 0 to 255.</param>
        /// <param name="usePercentage">Indicates if the returned value should ranges from 0 to 360 degrees for Hue and 0-100 for saturation and value or if it should be computed in generic ranges for its later use by imaging functions (from 0 to 180 for HOG and from 0 to 255 for Saturation and Value).</param>
        /// <returns>HSV representation based on the parameters set.</returns>
        private static HSV ToHSVBase(byte red, byte green, byte blue, bool usePercentage)
        {
            // A 1x1 float image is used so OpenCV performs the single-pixel conversion with the
            // same scaling as the float image filters.
            using var bgrImage = new Image<Bgr, float>(1, 1);

            bgrImage[0, 0] = new Bgr(blue, green, red);

            using var hsvImage = new Image<Hsv, float>(1, 1);

            CvInvoke.CvtColor(bgrImage, hsvImage, ColorConversion.Bgr2Hsv);

            var hsvPixel = hsvImage[0, 0];
            var hsvResults = new HSV(hsvPixel.Hue, hsvPixel.Satuation, hsvPixel.Value, false);

            hsvResults.ApplyRound();

            // The false flag passed to the HSV constructor marks the raw computed scale; the
            // percentage form is only produced on request.
            return usePercentage ? hsvResults.ToPercentageHSV() : hsvResults;
        }

        /// <summary>
        /// Converts an HSV instance to RGB value.
        /// </summary>
        /// <param name="hsv">HSV ranges as percentage bounded instance. Ranges from 0-360° for Hue.</param>
        /// <returns>RGB ranges from 0 to 180 for Hue and from 0 to 255 for Saturation and Value.</returns>
        public static Color ToRGB(HSV hsv)
        {
            // The percentage-based input must be brought to the computational scale before OpenCV
            // converts it back to BGR.
            hsv = hsv.ToComputableHSV(); // Convert these percentage ranges into 0-180 for Hue and 0-255 for Saturation and Value.

            using var hsvImage = new Image<Hsv, float>(1, 1);

            hsvImage[0, 0] = new Hsv(hsv.Hue, hsv.Saturation, hsv.Value);

            using var bgrImage = new Image<Bgr, float>(1, 1);

            CvInvoke.CvtColor(hsvImage, bgrImage, ColorConversion.Hsv2Bgr);

            var bgrPixel = bgrImage[0, 0];

            // The float channels are rounded before the byte cast, e.g. 127.6 becomes 128 instead
            // of 127.
            byte red = (byte)Math.Round(bgrPixel.Red);
            byte green = (byte)Math.Round(bgrPixel.Green);
            byte blue = (byte)Math.Round(bgrPixel.Blue);

            return Color.FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// Gets an image intensity values.
        /// </summary>
        /// <param name="source">The source image or frame.</param>
        /// <param name="min">The min intensity to be check. Can range from 0 to 255.</param>
        /// <param name="max">The max intensity to be check. Can range from 0 to 255.</param>
        /// <returns>Image intensity detected.</returns>
        public static double GetImageIntensityOG(this Mat source, double min, double max)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (min < 0 || min > 255)
            {
                throw new ArgumentException("Min value must be between 0 and 255.");
            }
            if (max < 0 || max > 255)
            {
                throw new ArgumentException("Max value must be between 0 and 255.");
            }
            // Equal bounds are rejected, so the range always spans at least two intensity levels.
            if (max <= min)
            {
                throw new ArgumentException("Max value must be greater than min value.");
            }

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            Mat mask = Mat.Zeros(source.Rows, source.Cols, DepthType.Cv8U, 1);

            ScalarArray minimum = new ScalarArray(new MCvScalar(min));
            ScalarArray maximum = new ScalarArray(new MCvScalar(max));

            // InRange bounds are inclusive, so pixels exactly at min or max count toward the mean.
            CvInvoke.InRange(source, minimum, maximum, mask);

            // If no pixel falls in the range the mask is empty and the mean is 0.
            return Math.Round(CvInvoke.Mean(source, mask).V0, 2);
        }

        /// <summary>
        /// Computes the full input image intensity (averaging all pixels).
        /// </summary>
        /// <param name="source">The input source image. It can be grayscale or multichannel.</param>
        /// <returns>Image intensity computed.</returns>
        public static double GetBlobImageIntensity(this Mat source)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            var contours = GetContoursPreProcessed(source, RetrType.External, out var _);
            // The filled contour image is used as the mask, so only pixels inside detected blobs
            // contribute to the average.
            Mat drawing = FillContours(source, contours, new MCvScalar(255, 255, 255), 10000);

            return Math.Round(CvInvoke.Mean(source, drawing).V0, 2);
        }

        /// <summary>
        /// Creates an image mask where all pixels with intensity values not lying into the input range are masked.
        /// </summary>
        /// <param name="source">Original source image.</param>
        /// <param name="minIntensity">Min threshold value.</param>
        /// <param name="maxIntensity">Max threshold value.</param>
        /// <param name="intensityResult">Intensity info result.</param>
        /// <returns>Mask with pixels detected as image resulting.</returns>
        public static Mat FilterByIntensity(this Mat source, int minIntensity, int maxIntensity, out ImageIntensityResult intensityResult)
        {
            // The conversion is applied unconditionally, so callers should pass a multichannel
            // image here.
            source = GetGrayscaleImage(source);

            Mat mask = Mat.Zeros(source.Rows, source.Cols, DepthType.Cv8U, 1);

            ScalarArray minimum = new ScalarArray(new MCvScalar(minIntensity));
            ScalarArray maximum = new ScalarArray(new MCvScalar(maxIntensity));

            CvInvoke.InRange(source, minimum, maximum, mask);

            Mat results = Mat.Zeros(source.Rows, source.Cols, DepthType.Cv8U, 1);
            source.CopyTo(results, mask);

            // The count is of mask pixels, so in-range pixels whose value is 0 are counted even
            // though they look black in the result.
            intensityResult = new ImageIntensityResult(CvInvoke.CountNonZero(mask));

            return results;
        }

        /// <summary>
        /// Detects lines via standard Hough's Transformation.
        /// </summary>
        /// <param name="source">Original source grayscale image.</param>
        /// <param name="rhoResolution">The resolution of the voting array in distance, specified in pixel distance. Must be comprehended by the bounds [0, image.width()+image.height()].</param>
        /// <param name="thetaResolution">The resolution of the voting array in angle, specified in radians. Must be comprehended by the bounds [0, PI].</param>
        /// <param name="threshold">The minimun number of votes given for each line to be considered a finding.</param>
        /// <returns>Source image with lines found added.</returns>
        public static Mat DetectLinesStandard(Mat source, Color lineColor, double rhoResolution, double thetaResolution, int threshold)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }
            VectorOfPointF lines = new VectorOfPointF();

            // The zero srn and stn select the classic Hough transform, and the angle is limited to
            // the interval 0 to PI.
            CvInvoke.HoughLines(source, lines, rhoResolution, thetaResolution, threshold,
                0.0, 0.0, 0.0, Math.PI);

            Mat results = source.Clone();
            for (int i = 0; i < lines.Size; i++)
            {
                Point P1;
                Point P2;
                P1 = new Point();
                P2 = new Point();

                float rho = lines[i].X;
                float theta = lines[i].Y;

                // A line in polar form is normal to (cos theta, sin theta); (-b, a) is its
                // direction, so points are taken along it from the foot (x0, y0).
                double a = Math.Cos(theta);
                double b = Math.Sin(theta);
                double x0 = rho * Math.Cos(theta);
                double y0 = rho * Math.Sin(theta);

                // Extending by the sum of the image width and height pushes both endpoints far enough out
                // that the drawn line crosses the whole image; OpenCV clips off-image parts.
                P1.X = (int)Math.Round(x0 + (source.Width + source.Height) * (-b));
                P1.Y = (int)Math.Round(y0 + (source.Width + source.Height) * (a));
                P2.X = (int)Math.Round(x0 - (source.Width + source.Height) * (-b));
                P2.Y = (int)Math.Round(y0 - (source.Width + source.Height) * (a));

                DrawLine(ref results, P1, P2, lineColor, 2);
            }

            return results;
        }

        /// <summary>
        /// Detects lines via probabilisitic Hough's Transformation.
        /// </summary>
        /// <param name="source">Original source grayscale image.</param>
        /// <param name="minLineLength">Min line to be accepted as a line search distrance. Must be between 10 and 50.</param>
        /// <param name="maxGap">Max gap between lines to be considered a single line.</param>
        /// <param name="lineThickness">Line ticket. Must be between 1 and 10.</param>
        /// <param name="rhoResolution">The distance resolution in pixel related units. The zero value is not allowed.</param>
        /// <param name="thetaResolutionDegrees">Theta resolution in pixel degrees.</param>
        /// <param name="threshold">The intersections, this is how many pixels in a line on the accumulator must reach to be accepted.</param>
        /// <returns>Source image with lines found added.</returns>
        public static Mat DetectLinesProbabilistic(Mat source,
            Color lineColor,
            out List<VisionObject> results,
            double rhoResolution = 1,
            double thetaResolutionDegrees = 1,
            int threshold = 150,
            int minLineLength = 0,
            int maxGap = 5,
            int lineThickness = 2,
            int maxResultsAllowed = 50)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            // HoughLinesP takes radians, so the degree setting is converted here; e.g. 1 degree
            // becomes about 0.01745.
            double thetaResolutionRadians = thetaResolutionDegrees * Math.PI / 180.0;
            var lines = CvInvoke.HoughLinesP(source, rhoResolution, thetaResolutionRadians, threshold, minLineLength, maxGap).ToList();

            MCvScalar drawingColor = new MCvScalar(lineColor.B, lineColor.G, lineColor.R);

            // The clone is single-channel when a grayscale image was used, so only the first
            // colour component affects the drawn lines.
            Mat resultImage = source.Clone();

            results = new List<VisionObject>();

            for (var i = 0; i < lines.Count && i < maxResultsAllowed; i++)
            {
                Point from = lines[i].P1;
                Point to = lines[i].P2;
                var line2d = new LineSegment2D(from, to);

                CvInvoke.Line(resultImage, from, to, drawingColor, lineThickness);

                var lineInfo = new LineInfo(line2d);
                var resultsLine = new VisionObject(i, $"Line_{i}", lineInfo);

                results.Add(resultsLine);
                // Indexing by i is valid because one entry is appended per iteration from an empty
                // list.
                results[i].ShapeInfo.ApplyRound();
            }

            return resultImage;
        }



        /// <summary>
        /// Detects all circles from the source image (mark them as blobs).
        /// </summary>
        /// <param name="source">The original grayscale image source.</param>
        /// <param name="houghMode">Hough's detection algorithm (Gradient, Standard or Alt).</param>
        /// <param name="minRadius">The minimum radius of blobs to be considered only. Values below zero will discard this filter.</param>
        /// <param name="maxRadius">The maximum radius of blobs to be considered only.</param>
        /// <param name="minDistance">The min circle distance to be considered as eligible blobs.</param>
        /// <param name="dp">The inverse ratio of the accumulator resolution to the image resolution (i.e. if the value is 2, the accumulator will have half the width and height of image).</param>
        /// <param name="upperThreshold">Upper threshold for Canny edge detection.</param>
        /// <param name="centerThreshold">Center threshold for accumulator methods (circle detection methods).</param>
        /// <returns>Source image with circles detected added as blobs.</returns>
        public static Mat DetectCircles(
            Mat source,
            Color circleColor,
            out List<VisionObject> resultsDetected,
            int minRadius,
            int maxRadius,
            double minDistance,
            HoughMode houghMode = HoughMode.Gradient,
            double dp = 2.0,
            int upperThreshold = 100,
            double centerThreshold = 50,
            int maxResultsAllowed = 50)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Zero is accepted as a minimum radius; only negative values are rejected.
            if (minRadius < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(minRadius), minRadius, $"Min Radius must be greater or equal to zero.");
            }

            if (maxRadius < minRadius)
            {
                throw new ArgumentException("Max Radius must be greater or equal to min radius.");
            }

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            var circles = CvInvoke.HoughCircles(source, (HoughModes)houghMode, dp, minDistance, upperThreshold, centerThreshold, minRadius, maxRadius).ToList();

            Mat results = source.Clone();

            resultsDetected = new List<VisionObject>();
            for (var i = 0; i < circles.Count && i < maxResultsAllowed; i++)
            {
                // Centre and radius are truncated toward zero for drawing; the reported circle
                // keeps the detector's float values.
                var centerX = (int)circles[i].Center.X;
                var centerY = (int)circles[i].Center.Y;
                Point centerPoint = new Point(centerX, centerY);
                int radius = (int)circles[i].Radius;

                // Only circles lying entirely inside the image are drawn, but every detected
                // circle, up to the limit, is still reported.
                if ((centerPoint.X + radius) <= results.Width &&
                    (centerPoint.X - radius) >= 0 &&
                    (centerPoint.Y + radius) <= results.Height &&
                    (centerPoint.Y - radius) >= 0)
                {
                    DrawCircle(ref results, centerPoint, radius, circleColor, 2);
                }

                var circleInfo = new CircleInfo(new CircleInfo(circles[i]));
                var resultsCircle = new VisionObject(i, $"Circle_{i}", circleInfo);

                resultsDetected.Add(resultsCircle);
            }

            return results;
        }

        /// <summary>
        /// Retrieves the text in an image using OCR.
        /// </summary>
        /// <param name="source">The source image from where the text will be retrieved.</param>
        /// <param name="whileListData">Optional exclusively allowed/whitelisted characters to be checked for. If sent as null or empty, it will be ignored.</param>
        /// <param name="engineMode">Engine operation mode to be used.</param>
        /// <param name="langMode">Language to be configured in Tesseract for text to be found.</param>
        /// <param name="pageSegMode">Tesseract Page segmentation mode. Use PSM_SINGLE_LINE for sinlge line of text.</param>
        /// <returns>Text read from OCR.</returns>
        public static string OCR(Mat source, ImageCharWhiteListData whileListData, OcrMode engineMode = OcrMode.LstmOnly, OcrLanguage langMode = OcrLanguage.English, PageSegMode pageSegMode = PageSegMode.SingleLine)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var instance = TesseractSingleton.Instance;

            var tesseract = instance.Tesseract; // access Tesseract.

            // The OcrMode value is cast to OcrEngineMode, so only values that exist in that enum
            // are accepted.
            if (!Enum.IsDefined(typeof(OcrEngineMode), (OcrEngineMode)engineMode))
            {
                throw new InvalidOperationException($"Engine mode '{engineMode}' is not valid.");
            }

            // Tesseract language code.
            var language = langMode switch
            {
                OcrLanguage.Spanish => "spa",
                OcrLanguage.English => "eng",
                OcrLanguage.OCRA => "ocr",
                OcrLanguage.MCR => "mcr",
                _ => throw new InvalidOperationException($"Language mode '{langMode}' is not a valid mode."),
            };

            // Initialize Tesseract Singleton.
            instance.Initialize(language, (OcrEngineMode)engineMode, whileListData, pageSegMode);

            // The engine is shared through the singleton, so overlapping calls would each set
            // their own image and settings on the same instance.
            tesseract.SetImage(source); // Set the image from which OCR will be performed.

            return tesseract.GetUTF8Text(); // get the result in UTF8 format.
        }

        /// <summary>
        /// Finds a chessboard pattern corners.
        /// </summary>
        /// <param name="source">The original image. It could be a grayscale or multichannel one.</param>
        /// <param name="patternSize">Desired number of rows and columns inside the pattern (number of cells for rows and columns that are defined when the pattern is created, 1 less than the chess pattern struct to valid return results).</param>
        /// <param name="success">Indicates if there was a success running the function.</param>
        /// <param name="corners">Corners detected and saved into a Point list if found successful (Empty list otherwise).</param>
        /// <param name="circleRadius">Heat map circles radius to be shown on the corner points if detected.</param>
        /// <returns>The source image with heat-map drawings on the detected corners if found successful.</returns>
        public static Mat FindChessboardCorners(this Mat source, Size patternSize, out bool success, out List<Point> corners, int circleRadius = 20)
        {
            Mat results = source.Clone();

            corners = GetChessboardCorners(source, patternSize, out success).ToList();

            // A thickness of -1 draws filled circles; with no corners found nothing is drawn and
            // the clone is returned as is.
            DrawCircles(ref results, corners, circleRadius, Color.Red, -1);

            return results;
        }

        /// <summary>
        /// Gets a chesboard pattern corners.
        /// </summary>
        /// <param name="source">The original image. It could be a grayscale or multichannel one.</param>
        /// <param name="patternSize">Desired number of rows and columns inside the pattern (number of cells for rows and columns that are defined when the pattern is created, 1 less than the chess pattern struct to valid return results).</param>
        /// <param name="success">Indicates if there was a success running the function.</param>
        /// <returns>Corners detected as enumerable of points if any found. Empty enumerable otherwise.</returns>
        public static IEnumerable<Point> GetChessboardCorners(Mat source, Size patternSize, out bool success)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var outCornersPoints = new VectorOfPointF();

            // FilterQuads discards quads that do not fit the expected shape during detection; when
            // nothing is found, success is false.
            success = CvInvoke.FindChessboardCorners(source, patternSize, outCornersPoints,
                          CalibCbType.FilterQuads);

            // Corners are returned as integer points, so subpixel positions from the detector are
            // not kept.
            return outCornersPoints.ToArray().Select(Point.Round).ToArray();
        }
    }
}
