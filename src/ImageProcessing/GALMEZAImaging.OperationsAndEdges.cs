/*
 * Performs per-pixel arithmetic, bitwise and comparison operations, contour-based blob filtering,
 * and edge and line detection on Emgu CV Mat images, as static members of a partial imaging class.
 * Each public entry point reads an operation enum, usually from a parameter object, and a switch
 * sends it to a private helper. Most helpers return a new Mat and leave the input untouched;
 * FillContours with pasteOver is the exception and draws onto the caller's image. The byte-level
 * operations copy the pixel buffer into a managed array, process each byte in parallel against a
 * per-channel value list, and copy the array back. Contour operations first extract contours,
 * optionally from Canny edges, then mask, fill or draw them, with the dispatcher capping the count
 * at 10,000 for helpers that take a limit.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace GALMEZA.Vision.Core.ImageProcessing
{

    /// <summary>
    /// Class to handle most common image processing.
    /// </summary>
    public static partial class GALMEZAImaging
    {
        /// <summary>
        /// Performs binary operation between two images (in bytes)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="operation"></param>
        /// <param name="secondImage"></param>
        /// <returns></returns>
        public static Mat PerformBitwiseOperation(Mat source, BitwiseOperation operation, Mat? secondImage = null)
        {
            // The output matches the source in size, depth and channel count, so both inputs are
            // expected to share that layout.
            var result = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            // The first switch computes the base operation, and the second switch inverts it for
            // the negated variants. Example for one byte: 204 AND 170 gives 136, and NAND then
            // inverts that to 119.
            switch (operation)
            {
                case BitwiseOperation.AND:
                case BitwiseOperation.NAND:
                    CvInvoke.BitwiseAnd(source, secondImage, result);
                    break;
                case BitwiseOperation.OR:
                case BitwiseOperation.NOR:
                    CvInvoke.BitwiseOr(source, secondImage, result);
                    break;
                case BitwiseOperation.XOR:
                case BitwiseOperation.XNOR:
                    CvInvoke.BitwiseXor(source, secondImage, result);
                    break;
                case BitwiseOperation.LogicalDifference: //Result = (not secondImage) AND source
                    // The inverted second image is written into result, and result is then reused
                    // as the second operand of the AND, so no extra buffer is needed.
                    CvInvoke.BitwiseNot(secondImage, result); //Reverse one
                    CvInvoke.BitwiseAnd(source, result, result);
                    break;
                case BitwiseOperation.NOT: //Result = not source
                    // NOT reads only the source, so secondImage may be null for this case alone.
                    CvInvoke.BitwiseNot(source, result);
                    break;
            }
            switch (operation)
            {
                case BitwiseOperation.NAND:
                case BitwiseOperation.NOR:
                case BitwiseOperation.XNOR:
                    // Inverting in place turns AND, OR and XOR into NAND, NOR and XNOR. Every
                    // other case skips this step.
                    CvInvoke.BitwiseNot(result, result); //Reverse result
                    break;
            }

            return result;
        }

        /// <summary>
        /// Performs comparison operation between an image and a vector of values
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Mat PerformComparisonOperation(Mat source, ComparisonPreprocessParameters parameters)
        {
            var operation = parameters.Operation;
            // Works on a clone, so the caller's image is left unchanged.
            var destination = source.Clone();
            // Total is the element count, and multiplying by the channel count gives the number of
            // bytes. The copy below reads that many bytes from DataPointer as one continuous run,
            // which assumes 8-bit, contiguous data.
            var imageArraySize = destination.Total.ToInt32() * destination.NumberOfChannels;
            var array = new byte[imageArraySize];

            if (destination.Rows * destination.Cols * destination.NumberOfChannels != imageArraySize)
                throw new InvalidOperationException($"Error calculating image array size. Image size in bytes: {destination.Rows * destination.Cols * destination.NumberOfChannels} is different than calc size: {imageArraySize}");

            // The same parameter object supplies the thresholds. The list is built for the
            // source's channel count, and channels are interleaved in the buffer.
            var valueList = GetComparableValueList<byte>(parameters, source.NumberOfChannels);
            var listCount = valueList.Count;
            Marshal.Copy(destination.DataPointer, array, 0, imageArraySize);
            // Each iteration writes only its own index, so the parallel loop needs no locking.
            Parallel.For(0, imageArraySize, index =>
            {
                // When the list holds one value per channel, index % count picks the value for
                // this byte's channel. Example: in a 3-channel image, index 7 gives 7 % 3 = 1, the
                // second channel.
                var channelIndex = index % listCount;
                switch (operation)
                {
                    case ComparisonOperation.Less:
                        // A byte that satisfies the comparison is set to 0, and every other byte
                        // keeps its value. This is a masking operation, not a binary 0/255 output.
                        if (array[index] < valueList[channelIndex])
                            array[index] = 0;
                        break;
                    case ComparisonOperation.LessOrEqual:
                        if (array[index] <= valueList[channelIndex])
                            array[index] = 0;
                        break;
                    case ComparisonOperation.Equal:
                        if (array[index] == valueList[channelIndex])
                            array[index] = 0;
                        break;
                    case ComparisonOperation.GreaterOrEqual:
                        if (array[index] >= valueList[channelIndex])
                            array[index] = 0;
                        break;
                    case ComparisonOperation.Greater:
                        if (array[index] > valueList[channelIndex])
                            array[index] = 0;
                        break;
                    // An operation not listed here leaves the image unchanged.
                    default:
                        break;
                }
            });
            Marshal.Copy(array, 0, destination.DataPointer, imageArraySize);
            return destination;
        }

        /// <summary>
        /// Performs linear, mathematic operation to every pixel in image.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static Mat PerformMathOperation(Mat source, MathOperationParameters parameters)
        {
            Mat destination;
            var operation = parameters.Operation;

            // The comparison is on the enum's underlying numbers, so every power operation must
            // keep its value between Logarithmic and Power1X, or it will be sent to the non-power
            // path and throw there.
            if (operation >= MathOperation.Logarithmic && operation <= MathOperation.Power1X)
                destination = PerformPowerMathOperation(source, parameters);
            else
                destination = PerformNonPowerMathOperation(source, parameters);                

            return destination;
        }

        /// <summary>
        /// Handles the operations that combine each byte with a per-channel constant. It uses the
        /// same copy-out, parallel-loop and copy-back pattern as PerformComparisonOperation.
        /// </summary>
        private static Mat PerformNonPowerMathOperation(Mat source, MathOperationParameters parameters)
        {
            var operation = parameters.Operation;
            var destination = source.Clone();
            var imageArraySize = destination.Total.ToInt32() * destination.NumberOfChannels;
            var imageArray = new byte[imageArraySize];

            if (destination.Rows * destination.Cols * destination.NumberOfChannels != imageArraySize)
                throw new InvalidOperationException($"Error calculating image array size. Image size in bytes: {destination.Rows * destination.Cols * destination.NumberOfChannels} is different than calc size: {imageArraySize}");

            // The values are doubles, so fractional factors such as 0.5 keep their precision until
            // the final clamp.
            var valueList = GetComparableValueList<double>(parameters, destination.NumberOfChannels);
            var listCount = valueList.Count;
            Marshal.Copy(destination.DataPointer, imageArray, 0, imageArraySize);

            Parallel.For(0, imageArraySize, index =>
            {
                // The arithmetic is done in double so that sums above 255 or below 0 are not
                // wrapped before clamping.
                double result;
                var channelIndex = index % listCount;
                var value = valueList[channelIndex];

                switch (operation)
                {
                    case MathOperation.Add:
                        result = imageArray[index] + value;
                        break;
                    case MathOperation.Substract:
                        result = imageArray[index] - value;
                        break;
                    case MathOperation.Average:
                        // Example: a pixel of 50 with a value of 101 gives 75.5, which becomes 75
                        // after the cast below.
                        result = (imageArray[index] + value) / 2;
                        break;
                    case MathOperation.Divide:
                        // Dividing by zero leaves the pixel as it is instead of producing
                        // infinity. Modulo uses the same guard.
                        result = value != 0.0 ? imageArray[index] / value : imageArray[index];
                        break;
                    case MathOperation.Max:
                        result = Math.Max(imageArray[index], value);
                        break;
                    case MathOperation.Min:
                        result = Math.Min(imageArray[index], value);
                        break;
                    case MathOperation.Modulo:
                        result = value != 0.0 ? imageArray[index] % value : imageArray[index];
                        break;
                    case MathOperation.Multiply:
                    // Linear shares the Multiply path, so it only scales and adds no offset.
                    case MathOperation.Linear:
                        result = imageArray[index] * value;
                        break;
                    default:
                        // The power operations reach this branch only if PerformMathOperation's
                        // range test routes them here.
                        throw new InvalidOperationException($"Operation '{operation}' is not a valid non-power math processing.");
                }
                // Clamping to 0..255 saturates the result, and the cast then truncates the
                // fraction. Example: 200 + 100 = 300 becomes 255, and 10 - 30 = -20 becomes 0.
                imageArray[index] = (byte)Math.Clamp(result, 0, 255);
            });
            Marshal.Copy(imageArray, 0, destination.DataPointer, imageArraySize);
            return destination;
        }

        private static Mat PerformPowerMathOperation(Mat source, MathOperationParameters parameters)
        {
            Mat destination;
            var operation = parameters.Operation;

            // PowerX and Power1X use exponents taken from the parameters. The remaining power
            // operations, Square, SquareRoot, Exponential and Logarithmic, need only the operation
            // value.
            if (operation == MathOperation.Power1X || operation == MathOperation.PowerX)
                destination = ImagePowerX(source, parameters);
            else
                destination = PerformConstantPowerMathOperation(source, parameters.Operation);

            return destination;
        }

        private static Mat PerformConstantPowerMathOperation(Mat source, MathOperation operation)
        {
            // Square is sent to the per-channel pow path with a PowerX parameter set built from
            // the values 2, 2, 2. It returns before the depth check below, so it is not limited to
            // 8-bit sources.
            if (operation == MathOperation.Square)
                return ImagePowerX(source, new MathOperationParameters(MathOperation.PowerX, 2, 2, 2));

            // Only 8-bit sources are accepted, because the result is rebuilt as 8-bit after
            // normalizing.
            if (source.Depth != DepthType.Cv8U)
                throw new InvalidOperationException($"Depth should be of type '{DepthType.Cv8U}'.");

            var result = new Mat(source.Size, DepthType.Cv8U, source.NumberOfChannels);
            var tempResult = Mat.Zeros(source.Rows, source.Cols, DepthType.Cv64F, source.NumberOfChannels);
            // The math is done in 64-bit float: exp of a pixel of 255 is about 5.6e110, far
            // outside any integer depth.
            source.ConvertTo(tempResult, DepthType.Cv64F);

            switch (operation)
            {
                case MathOperation.SquareRoot:
                    CvInvoke.Sqrt(tempResult, tempResult);
                    break;
                case MathOperation.Exponential:
                    CvInvoke.Exp(tempResult, tempResult);
                    break;
                case MathOperation.Logarithmic:
                    CvInvoke.Log(tempResult, tempResult);
                    // ln(0) is minus infinity; it is raised to 0, as ln(1), so the range stays finite.
                    CvInvoke.Threshold(tempResult, tempResult, 0, 0, ThresholdType.ToZero);
                    break;
                default:
                    throw new InvalidOperationException($"Operation '{operation}' is not a valid power math processing.");
            }

            //normalize the image (to range 0-255) so visualization is an easier task
            // Min-max stretches the darkest value to 0 and the brightest to 255 while still in
            // 64-bit float; an image with one uniform value gives no usable range.
            CvInvoke.Normalize(tempResult, tempResult, 0, 255, NormType.MinMax, DepthType.Default);
            // After min-max normalizing, every value already lies in 0..255, so this conversion
            // only rounds.
            tempResult.ConvertTo(tempResult, DepthType.Cv8U);
            tempResult.CopyTo(result);

            return result;
        }

        /// <summary>
        /// Raises each channel to its own exponent by splitting the image, applying pow in double
        /// precision, and merging the channels back. The value list must hold at least one entry
        /// per channel, because it is indexed by channel.
        /// </summary>
        private static Mat ImagePowerX(Mat source, MathOperationParameters parameters)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            var values = GetComparableValueList<double>(parameters, source.NumberOfChannels);

            if (parameters.Operation == MathOperation.Power1X)
            {
                // Power1X turns each exponent into its reciprocal. Example: 2 becomes 0.5, a
                // square root. A zero exponent becomes 1.0, which leaves the channel unchanged.
                for (int i = 0; i < values.Count; i++)
                    values[i] = values[i] != 0 ? 1.0 / values[i] : 1.0; //protection against zero division
            }

            var destination = new Mat(source.Size, source.Depth, source.NumberOfChannels); //creates a sized image for result
            var mergeMat = new VectorOfMat();
            Mat[] splitImage = source.Split(); //generate image channel array
            
            for (int i = 0; i < source.NumberOfChannels; i++)
            {
                Mat tempResult = Mat.Zeros(source.Rows, source.Cols, source.Depth, 1);
                // Converting to 64-bit float keeps pow from overflowing the 8-bit range while it
                // computes.
                splitImage[i].ConvertTo(tempResult, DepthType.Cv64F);
                CvInvoke.Pow(tempResult, values[i], tempResult);
                // Results above 255 saturate on conversion back to 8-bit, and fractions are
                // rounded. Example: a pixel of 20 with exponent 2 gives 400, which becomes 255.
                tempResult.ConvertTo(tempResult, DepthType.Cv8U);
                mergeMat.Push(tempResult);
            }
            // The merged channels keep their original order, so exponent i stays tied to channel
            // i.
            CvInvoke.Merge(mergeMat, destination);
            return destination;
        }

        /// <summary>
        /// Applies operations to reject or filter contours/blobs based on size and coordinates inside an image.
        /// </summary>
        /// <param name="source">Image to be applied</param>
        /// <param name="parameters">Advanced morphological operation parameters</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public static Mat ApplyAdvMorphologicalOperation(Mat source, AdvancedMorphologicalParameters parameters)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // Only the two remove-by-area operations use this area limit.
            var areaToJudge = parameters.BlobAreaLimit;
            var operation = parameters.Operation;

            int maxContourCount = 10_000;

            Mat hierarchy;

            // The contour vector is disposed when the method returns. Hierarchy is used only by
            // the border-rejection case.
            using var contours = GetContours(source, parameters, out hierarchy);
            switch (operation)
            {
                case AdvancedMorphoOperation.RejectBorder:
                    return RejectBlobsOnImageBorder(source, contours, hierarchy, maxContourCount);
                case AdvancedMorphoOperation.RemoveSmallObjects:
                    return RemoveObjectsByArea(source, contours, areaToJudge, true, maxContourCount);
                case AdvancedMorphoOperation.RemoveBigObjects:
                    return RemoveObjectsByArea(source, contours, areaToJudge, false, maxContourCount);
                case AdvancedMorphoOperation.FillHoles:
                    // Passing default gives a null fill, which DrawContours turns into white.
                    return FillContours(source, contours, default, maxContourCount);
                case AdvancedMorphoOperation.ConvexHull:
                    return ConvexHull(source, contours, maxContourCount);
                case AdvancedMorphoOperation.TakeBiggestObject:
                    return FilterBiggestObject(source, contours);
                case AdvancedMorphoOperation.FillHolesWithoutContour:
                    return GetContourClosedAreaOnly(source, contours, default, maxContourCount);
                default:
                    throw new NotSupportedException($"Advanced Morphological Operation <{operation}> is not defined.");
            }
        }

        /// <summary>
        /// Builds a mask from every contour that stays inside the image and ANDs it with the
        /// source. Blobs that touch the frame are dropped, and interior blobs keep their original
        /// pixels.
        /// </summary>
        private static Mat RejectBlobsOnImageBorder(Mat source, VectorOfVectorOfPoint contours, Mat hierarchy, int maxContourCount = 10000)
        {
            if (contours == null) throw new ArgumentNullException(nameof(contours));
            if (hierarchy == null) throw new ArgumentNullException(nameof(hierarchy));

            var color = new MCvScalar(255, 255, 255);
            var size = Math.Min(contours.Size, maxContourCount);
            // The mask starts all black, so anything not drawn on it is cleared by the AND.
            var bigMask = Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            
            for (int i = 0; i < size; i++)
            {
                bool onBorder = false;
                for (int j = 0; j < contours[i].Size; j++)
                {
                    // A point counts as on the border when it is in the outermost row or column,
                    // for example X = 0 or X = Width - 1. Any other point is interior and the scan
                    // goes on.
                    if (contours[i][j].X > 0 &&
                        contours[i][j].Y > 0 &&
                        contours[i][j].X < bigMask.Width - 1 &&
                        contours[i][j].Y < bigMask.Height - 1)
                        continue;

                    // in case we already detect a point in the border
                    // it is not necessary to continue to iterate because
                    // in any case the bitwise AND must be performed
                    // on every object
                    // the marker replaces the object ROI with black pixels
                    onBorder = true;
                    break;
                }

                if (!onBorder)
                    CvInvoke.DrawContours(bigMask, contours, i, color, -1, LineType.EightConnected, hierarchy, int.MaxValue);
            }
            var dest = source.Clone();
            // ANDing with the white-and-black mask keeps source pixels under white regions and
            // zeroes everything else.
            CvInvoke.BitwiseAnd(source, bigMask, dest);

            return dest;
        }

        /// <summary>
        /// Paints the chosen blobs in black on a copy of the source, so they disappear from the
        /// result.
        /// </summary>
        private static Mat RemoveObjectsByArea(Mat source, VectorOfVectorOfPoint contours, int areaToJudge, bool rejectSmallObjects, int maxContourCount = 10000)
        {
            var fillThickness = -1;
            var color = new MCvScalar(0);
            var size = Math.Min(contours.Size, maxContourCount);
            var dest = source.Clone();

            // parallelization is not practical here since it requires
            // syncronization and lock overhead are bigger than the
            // linear execution
            // on the other hand it requires that there is no image masking
            // possibility
            // at this point this overhead prohibits final count results
            for (int i = 0; i < size; i++)
            {
                // The contour area comes from the outline polygon, not from a pixel count. With
                // false as the second argument it is always positive.
                var blobArea = CvInvoke.ContourArea(contours[i], false);
                // Both branches include the limit itself. Example: with a limit of 100, a blob of
                // area exactly 100 is removed in both small and big mode.
                if ((blobArea <= areaToJudge) & rejectSmallObjects)
                    CvInvoke.DrawContours(dest, contours, i, color, fillThickness);
                else if ((blobArea >= areaToJudge) && !rejectSmallObjects)
                    CvInvoke.DrawContours(dest, contours, i, color, fillThickness);
            }
            return dest;

        }

        /// <summary>
        /// Fills the contour area and exclude it from image and remove all image details
        /// </summary>
        /// <returns>The contour closed area only.</returns>
        /// <param name="source">Image source.</param>
        /// <param name="contours">Contour.</param>
        /// <param name="fill">Fill value. If not specified fully white color is used.</param>
        /// <param name="maxContourCount">Maximum contour count.</param>
        public static Mat GetContourClosedAreaOnly(Mat source, VectorOfVectorOfPoint contours,
                                                   MCvScalar? fill = null, int maxContourCount = 10000)
        {
            // The source is reduced to one channel first, so the filled canvas and the image it is
            // compared with have the same channel layout.
            source = GetGrayscaleImage(source);

            if (contours == null) throw new ArgumentNullException(nameof(contours));

            // Passes the filled canvas first and the grayscale image second to BitwiseDifference.
            return BitwiseDifference(FillContours(source, contours, fill, maxContourCount), source);
        }

        /// <summary>
        /// Fills the image contours and applies it to the source image changed or not.
        /// </summary>
        /// <returns>The contours.</returns>
        /// <param name="source">Source.</param>
        /// <param name="contours">Contours.</param>
        /// <param name="fill">Fill.</param>
        /// <param name="maxContourCount">Max contour count.</param>
        public static Mat FillContours(Mat source, VectorOfVectorOfPoint contours,
                                       MCvScalar? fill = null, int maxContourCount = 10000, bool pasteOver = false)
        {
            if (contours == null) throw new ArgumentNullException(nameof(contours));

            // With pasteOver the contours are drawn onto the caller's own Mat. Otherwise they are
            // drawn onto a black canvas of the same size, depth and channel count.
            var dest = pasteOver ? 
                source: Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);

            DrawContours(ref dest, contours, fill, -1, maxContourCount);

            return dest;
        }

        /// <summary>
        /// Draws each contour up to the cap onto the given image, filled when thickness is -1. It
        /// modifies the image in place and returns nothing.
        /// </summary>
        private static void DrawContours(ref Mat source, VectorOfVectorOfPoint contours,
                                         MCvScalar? fill = null, int thickness = -1, int maxContourCount = 10000)
        {
            if (contours == null) throw new ArgumentNullException(nameof(contours));

            // A null fill becomes white. On a single-channel image only the first component, 255,
            // is used.
            fill ??= new MCvScalar(255, 255, 255);

            var lineType = LineType.EightConnected;
            var size = Math.Min(contours.Size, maxContourCount);


            for (var i = 0; i < size; i++)
                CvInvoke.DrawContours(source, contours, i, (MCvScalar)fill, thickness, lineType);
        }

        /// <summary>
        /// Indicates possible objects internal defects
        /// </summary>
        /// <param name="source">Processing image</param>
        /// <param name="contours">All detected contours</param>
        /// <returns></returns>
        public static Mat ConvexHull(Mat source, VectorOfVectorOfPoint contours, int maxContourCount = 10000)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            var contourColor = Color.Red;
            var hullColor = Color.Cyan;

            var size = Math.Min(contours.Size, maxContourCount);
            // The vector is created with size empty entries, so ConvexHull can write into hulls[i]
            // by index.
            var hulls = new VectorOfVectorOfPoint(size);

            for (int i = 0; i < size; i++)
            {
                CvInvoke.ConvexHull(contours[i], hulls[i]);
            }
            // Output goes onto a black canvas, so the result shows only outlines and none of the
            // source pixels.
            var dest = Mat.Zeros(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            for (int i = 0; i < size; i++)
            {
                // Color values are reordered as B, G, R because OpenCV stores colors in that
                // order. On a single-channel canvas only the first component is drawn, which is 0
                // for red and 255 for cyan.
                CvInvoke.DrawContours(dest, contours, i, new MCvScalar(contourColor.B, contourColor.G, contourColor.R), 2);
                // The hull is drawn after the contour, so where the two overlap the cyan hull line
                // covers the red contour.
                CvInvoke.DrawContours(dest, hulls, i, new MCvScalar(hullColor.B, hullColor.G, hullColor.R), 2);
            }
            return dest;
        }

        private static VectorOfVectorOfPoint GetContours(Mat source, IContourDetectionParameters parameters, out Mat hierarchy)
        {
            // The integer contour type is cast straight to OpenCV's retrieval mode, so it is
            // checked against the enum's defined values before use.
            var retrievalMode = (RetrType)parameters.ContourType;
            if (!Enum.IsDefined(typeof(RetrType), retrievalMode))
                throw new ArgumentOutOfRangeException($"Value '{parameters.ContourType}' is not a valid contour type.");

            // The Canny path finds contours on detected edges. The other path expects an image
            // that is already binary.
            if (parameters.ApplyCanny)
            {
                var kernelSize = parameters.CannyKernelSize;
                var lowThreshold = parameters.CannyLowerThreshold;
                var upperThreshold = parameters.CannyUpperThreshold;
                var useL2Gradient = parameters.CannyUseL2Gradient;
                return GetContoursCanny(source, retrievalMode, kernelSize, lowThreshold, upperThreshold, useL2Gradient, out hierarchy);
            }
            else
                return GetContoursPreProcessed(source, retrievalMode, out hierarchy);
        }

        private static VectorOfVectorOfPoint GetContoursCanny(Mat source, RetrType retrievalMode, int kernelSize,
                                                              int cannyLowerThreshold, int cannyUpperThreshold, bool useL2Gradient, out Mat hierarchy)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            else if (source.NumberOfChannels > 1)
                source = GetGrayscaleImage(source);

            var edges = new Mat(source.Size, source.Depth, 1);

            // Apply Canny edge detection
            CvInvoke.Canny(source, edges, cannyLowerThreshold, cannyUpperThreshold, kernelSize, useL2Gradient);

            // The edge map goes through ApplyDilatation with the same kernel size and a count of 1
            // before the contour search.
            var dilateImage = ApplyDilatation(edges, kernelSize, 1);

            // Find contours
            var contours = new VectorOfVectorOfPoint();
            hierarchy = new Mat();
            // ChainApproxSimple keeps only the end points of straight horizontal, vertical and
            // diagonal runs, so box-like contours hold few points.
            CvInvoke.FindContours(dilateImage, contours, hierarchy, retrievalMode, ChainApproxMethod.ChainApproxSimple);

            return contours;
        }

        private static VectorOfVectorOfPoint GetContoursPreProcessed(Mat source, RetrType retrievalMode, out Mat hierarchy)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            else if (source.NumberOfChannels > 1)
                source = GetGrayscaleImage(source);

            // Find contours
            var contours = new VectorOfVectorOfPoint();
            hierarchy = new Mat();
            // FindContours treats every non-zero pixel as foreground, so a grayscale image that
            // was not thresholded will outline every non-black region.
            CvInvoke.FindContours(source, contours, hierarchy, retrievalMode, ChainApproxMethod.ChainApproxSimple);

            return contours;
        }

        /// <summary>
        /// Apply preprocessings to detected edges inside an image based on contours
        /// </summary>
        /// <param name="source">Image to be applied</param>
        /// <param name="parameters">Advanced morphological operation parameters</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public static Mat ApplyEdgeDetection(Mat source, EdgeDetectionPreprocessParameters parameters)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            var operation = parameters.Operation;
            var kernelSize = parameters.KernelSize;
            // The iteration count is used only by the line detectors, and the Canny settings only
            // by the Canny case.
            var iterations = parameters.Iterations;
            var cannyLowerThreshold = parameters.CannyLowerThreshold;
            var cannyUpperThreshold = parameters.CannyUpperThreshold;
            var cannyUseL2Gradient = parameters.CannyUseL2Gradient;
            
            switch (operation)
            {
                case EdgeDetectionOperation.HorizontalLines:
                    return DetectHorizontalLines(source, kernelSize, iterations);
                case EdgeDetectionOperation.VerticalLines:
                    return DetectVerticalLines(source, kernelSize, iterations);
                case EdgeDetectionOperation.Sobel:
                    return DetectEdgesSobel(source, kernelSize);
                case EdgeDetectionOperation.Laplacian:
                    return DetectEdgesLaplacian(source, kernelSize);
                case EdgeDetectionOperation.Canny:
                    return DetectEdgesCanny(source, kernelSize, cannyLowerThreshold, cannyUpperThreshold, cannyUseL2Gradient);
                default:
                    throw new InvalidOperationException($"Operation '{operation}' is not a valid edge detection operation.");
            }
        }

        /// <summary>
        /// Detects horizontal edges in image
        /// Tip: Use two pass with canny threshold 15, 34, 3, to enhance edges
        /// </summary>
        /// <param name="source">Image to be processed</param>
        /// <param name="kernelHorizontalSize">Dimension size of the horizontal kernel</param>
        /// <param name="iterations">Number of iterations to be applyed</param>
        /// <returns></returns>
        public static Mat DetectHorizontalLines(Mat source, int kernelHorizontalSize, int iterations)
        {
            return DetectAxisLines(source, kernelHorizontalSize, iterations, true);
        }

        /// <summary>
        /// Detects vertical edges in image
        /// Tip: Use two pass with canny threshold 15, 34, 3, to enhance edges
        /// </summary>
        /// <param name="source">Image to be processed</param>
        /// <param name="kernelverticalSize">Dimension size of the vertical kernel</param>
        /// <param name="iterations">Number of iterations to be applyed</param>
        /// <returns></returns>
        public static Mat DetectVerticalLines(Mat source, int kernelverticalSize, int iterations)
        {
            return DetectAxisLines(source, kernelverticalSize, iterations, false);
        }

        /// <summary>
        /// Erosion followed by dilation with a one-pixel-thick rectangle is a morphological
        /// opening. It keeps only bright runs at least kernelSize long along the chosen axis.
        /// Example: a horizontal kernel of size 15 becomes a 15x1 element, and shorter horizontal
        /// strokes are removed.
        /// </summary>
        private static Mat DetectAxisLines(Mat source, int kernelSize, int iterations, bool horizontalAxis)
        {
            ValidateEdgeDetectionKernelSize(kernelSize);

            var result = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            // An anchor of (-1, -1) places the anchor at the kernel center.
            Point defaultAnchor = new Point(-1, -1);
            MCvScalar defaultScalar = new MCvScalar(0);
            var borderType = BorderType.Reflect101;
            var size = horizontalAxis ? new Size(kernelSize, 1) : new Size(1, kernelSize);

            Mat lineKernel = CvInvoke.GetStructuringElement(MorphShapes.Rectangle, size, defaultAnchor);
            CvInvoke.Erode(source, result, lineKernel, defaultAnchor, iterations, borderType, defaultScalar);
            // Dilating the same number of times as eroding restores the length of the runs that
            // survived, so the kept lines keep their original extent.
            CvInvoke.Dilate(result, result, lineKernel, defaultAnchor, iterations, borderType, defaultScalar);

            return result;
        }


        /// <summary>
        /// Returns border detected image
        /// </summary>
        /// <param name="source">Image to be processed</param>
        /// <returns></returns>
        public static Mat DetectEdgesSobel(Mat source, int kernelSize)
        {
            return DetectEdgesDerivatives(source, kernelSize);
        }

        /// <summary>
        /// Returns border detected image
        /// </summary>
        /// <param name="source">Image to be processed</param>
        /// <returns></returns>
        public static Mat DetectEdgesScharr(Mat source)
        {
            // Scharr is requested with kernel size 3, which passes validation. useScale then
            // replaces it with 1 before the derivative step.
            return DetectEdgesDerivatives(source, 3, true, false);
        }

        private static Mat DetectEdgesDerivatives(Mat source, int kernelSize, bool useScale = false, bool sobel = true)
        {
            ValidateEdgeDetectionKernelSize(kernelSize);

            var result = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            var xSobel = new Mat(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            var ySobel = new Mat(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            var xSobelAbsolute = new Mat(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            var ySobelAbsolute = new Mat(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);

            // With useScale the kernel size becomes 1 after validation, so validation never sees
            // the 1.
            kernelSize = useScale ? 1 : kernelSize;

            ApplyDerivativeOnXandYdimensions(source, kernelSize, xSobel, ySobel, sobel);

            // converting back to visible type
            CvInvoke.ConvertScaleAbs(xSobel, xSobelAbsolute, 1, 0);
            CvInvoke.ConvertScaleAbs(ySobel, ySobelAbsolute, 1, 0);

            // The two directions are averaged with equal weights. Example: |gx| = 200 and |gy| =
            // 100 give 150.
            CvInvoke.AddWeighted(xSobelAbsolute, 0.5, ySobelAbsolute, 0.5, 0, result);
            return result;
        }
    }
}
