/*
 * Groups static Emgu CV image operations: Niblack, adaptive and hysteresis thresholding, min-max
 * normalization, skew correction, unsharp masking, three denoisers, k-means colour quantization,
 * template matching and blob location. Most public methods validate their inputs, reduce colour
 * input to grayscale when the operation needs one channel, and return a newly allocated Mat.
 * Hysteresis thresholding sweeps four clones of the image in parallel, each in a different scan
 * direction, and merges them with AddImages. K-means flattens the pixels into samples, clusters
 * them, then repaints each label region with its centroid colour. The blob locators collect
 * external contours, draw bounding boxes on a clone and fill a list of VisionObject records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;

using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.CV.XImgproc;
using Emgu.CV.XPhoto;

using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Interfaces;
using GALMEZA.Vision.Models;


namespace GALMEZA.Vision.Core.ImageProcessing
{
    public static partial class GALMEZAImaging
    {
        /// <summary>
        /// Binarizes with the XImgproc Niblack threshold. Each pixel's threshold comes from the
        /// mean and standard deviation of its kernelSize neighbourhood, with the deviation scaled
        /// by delta. Pixels that pass take maxValue according to the chosen operation.
        /// </summary>
        public static Mat LocalVarianceThreshold(Mat source, LocalVarianceThresholdParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var operation = parameters.Operation;
            var kernelSize = parameters.KernelSize;
            var maxValue = parameters.MaxValue;
            var delta = parameters.Delta;

            // A colour source is swapped for its grayscale version here, so the destination below
            // always has a single channel and the source's depth.
            if (source.NumberOfChannels > 1) { source = GetGrayscaleImage(source); }

            Mat destination = new Mat(source.Size, source.Depth, 1);
            // NiBlackThreshold takes the block size before delta (the k factor), so the two local
            // variables are passed in a different order from how they were read.
            XImgprocInvoke.NiBlackThreshold(source, destination, maxValue, operation, kernelSize, delta);
            return destination;
        }

        #region Public Methods

        /// <summary>
        /// Stretches each channel on its own to the full 0..255 range and merges the channels back.
        /// Because each channel gets its own minimum and maximum, colour balance can shift.
        /// </summary>
        public static Mat NormalizeToMinMax(Mat source)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }

            using (var splittedMat = new VectorOfMat())
            using (var mergedMat = new VectorOfMat())
            {
                // Split into channels.
                CvInvoke.Split(source, splittedMat);

                // Min Max normalize each channel.
                for (var channelIndex = 0; channelIndex < source.NumberOfChannels; channelIndex++)
                {
                    var currentMat = splittedMat[channelIndex];
                    var modifiedMat = new Mat(source.Size, currentMat.Depth, 1);
                    // For a channel whose values run from 40 to 140, 40 maps to 0, 140 maps to 255
                    // and 90 maps to 127.5, which an 8-bit result stores as 128.
                    CvInvoke.Normalize(currentMat, modifiedMat, 0, 255, NormType.MinMax, source.Depth);
                    mergedMat.Push(modifiedMat);
                }

                // Merge all channels.
                var destination = new Mat(source.Size, source.Depth, source.NumberOfChannels);
                CvInvoke.Merge(mergedMat, destination);

                // Success results.
                return destination;
            }
        }

        /// <summary>
        /// Two-threshold binarization. A pixel above upperThreshold becomes 255, one below
        /// lowerThreshold becomes 0, and a pixel in between becomes 255 only when it touches a
        /// bright pixel. Each of four clones is swept in a different direction so brightness can
        /// spread along chains in any direction, and the four results are ORed.
        /// </summary>
        public static Mat HysteresisThreshold(Mat source, HysterisisThresholdParameters parameters)
        {
            var lowerThreshold = parameters.LowerThreshold;
            var upperThreshold = parameters.UpperThreshold;
            
            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            // Each sweep rewrites its image in place, so every direction needs its own copy of the
            // grayscale source for the parallel sweeps to stay independent.
            var hysteresisMats = new Mat[4];
            for (var i = 0; i < hysteresisMats.Length; i++)
            {
                hysteresisMats[i] = source.Clone();
            }

            // Index pairs select the sweeps: 0 starts at right-bottom, 1 at right-top, 2 at
            // left-bottom and 3 at left-top.
            var leftToRightSweeps = new bool[] { false, false, true, true };
            var topToBottomSweeps = new bool[] { false, true, false, true };
            _ = Parallel.For(0, hysteresisMats.Length, (i) =>
            {
                GetHysteresisImage(hysteresisMats[i], lowerThreshold, upperThreshold, leftToRightSweeps[i], topToBottomSweeps[i]);
            });
            // A pixel is 255 in the result if any of the four sweeps promoted it. The clones are
            // disposed only after the OR has produced its own Mat.
            var destination = AddImages(hysteresisMats);

            foreach (var mat in hysteresisMats)
            {
                mat.Dispose();
            }

            return destination;
        }

        #region Private Methods

        /// <summary>
        /// Copies the pixels into a managed byte array, runs the sweep chosen by the two flags,
        /// then writes the array back over the Mat's data. It assumes one byte per pixel and rows
        /// packed without padding, since Total bytes are copied from DataPointer.
        /// </summary>
        private static void GetHysteresisImage(Mat source, int lowerThreshold, int upperThreshold, bool leftToRight, bool topToBottom)
        {
            var total = source.Total.ToInt32();
            var byteData = new byte[total];
            Marshal.Copy(source.DataPointer, byteData, 0, total);

            if (leftToRight && topToBottom)
            {
                SweepHysteresisLeftTopStart(byteData, source.Size, lowerThreshold, upperThreshold);
            }
            else if (leftToRight && !topToBottom)
            {
                SweepHysteresisImageLeftBottomStart(byteData, source.Size, lowerThreshold, upperThreshold);
            }
            else if (!leftToRight && topToBottom)
            {
                SweepHysteresisImageRightTopStart(byteData, source.Size, lowerThreshold, upperThreshold);
            }
            else if (!leftToRight && !topToBottom)
            {
                SweepHysteresisImageRightBottomStart(byteData, source.Size, lowerThreshold, upperThreshold);
            }

            Marshal.Copy(byteData, 0, source.DataPointer, total);
        }

        /// <summary>
        /// The outer loop walks columns (x) and the inner loop walks rows (y), so the scan goes
        /// down each column before moving to the next. The other three sweeps differ only in loop
        /// direction.
        /// </summary>
        private static void SweepHysteresisLeftTopStart(byte[] pData, Size size, int lowThreshold, int highThreshold)
        {
            for (var x = 0; x < size.Width; x++)
            {
                for (var y = 0; y < size.Height; y++)
                {
                    SetNewBinarizedValue(pData, size, lowThreshold, highThreshold, x, y);
                }
            }
        }

        // left to right, from bottom to top
        private static void SweepHysteresisImageLeftBottomStart(byte[] pData, Size size, int lowerThreshold, int upperThreshold)
        {
            for (var x = 0; x < size.Width; x++)
            {
                for (var y = size.Height - 1; y >= 0; y--)
                {
                    SetNewBinarizedValue(pData, size, lowerThreshold, upperThreshold, x, y);
                }
            }
        }

        // from right to left, from top to bottom
        private static void SweepHysteresisImageRightTopStart(byte[] pData, Size size, int lowerThreshold, int upperThreshold)
        {
            for (var x = size.Width - 1; x >= 0; x--)
            {
                for (var y = 0; y < size.Height; y++)
                {
                    SetNewBinarizedValue(pData, size, lowerThreshold, upperThreshold, x, y);
                }
            }
        }

        // from right to left, from bottom to top
        private static void SweepHysteresisImageRightBottomStart(byte[] pData, Size size, int lowerThreshold, int upperThreshold)
        {
            for (var x = size.Width - 1; x >= 0; x--)
            {
                for (var y = size.Height - 1; y >= 0; y--)
                {
                    SetNewBinarizedValue(pData, size, lowerThreshold, upperThreshold, x, y);
                }
            }
        }
        // Sets pixel value.
        private static void SetNewBinarizedValue(byte[] pData, Size imageSize, int lowerThreshold, int upperThreshold, int x, int y)
        {
            // Row-major offset: with width 640, pixel (x=3, y=2) sits at 3 + 2*640 = 1283.
            var index = x + y * imageSize.Width;
            // Example with lower 50 and upper 100: 120 becomes 255 and 30 becomes 0. Values from
            // 50 to 100 inclusive, such as 70, fall through to the neighbour test, because both
            // comparisons are strict.
            var value = pData[index];

            // non-ambiguous cases
            if (value > upperThreshold)
            {
                pData[index] = byte.MaxValue;
                return;
            }
            else if (value < lowerThreshold)
            {
                pData[index] = byte.MinValue;
                return;
            }

            // ambiguous cases - we check if we have bright value near
            var xLimitMax = (x < imageSize.Width - 1) ? 1 : 0;
            var yLimitMax = (y < imageSize.Height - 1) ? 1 : 0;
            var xLimitMin = (x == 0) ? 0 : -1;
            var yLimitMin = (y == 0) ? 0 : -1;
            // Scans the 3x3 neighbourhood, clipped at image edges through the limits above. At x =
            // 0 the left column is skipped, and at the last column the right one is.
            for (var xi = xLimitMin; xi <= xLimitMax; xi++)
            {
                for (var yi = yLimitMin; yi <= yLimitMax; yi++)
                {
                    if (xi == 0 && yi == 0) { continue; }
                    // Neighbours already visited in this sweep hold 0 or 255, while unvisited ones
                    // still hold raw values. A promoted pixel therefore lets the next pixel along
                    // the sweep be promoted as well, which is how bright regions grow through
                    // ambiguous chains.
                    var newIndex = index + xi + yi * imageSize.Width;
                    if (pData[newIndex] > upperThreshold)
                    {
                        pData[index] = byte.MaxValue;
                        return;
                    }
                }
            }
            // No neighbour is above upperThreshold, so the ambiguous pixel is cleared.
            pData[index] = byte.MinValue;
        }

        /// <summary>
        /// Bitwise ORs every Mat into a clone of the first, so the inputs are left unchanged. An
        /// empty collection throws, a single Mat yields a plain copy, and all Mats must share size
        /// and type for BitwiseOr.
        /// </summary>
        public static Mat AddImages(IEnumerable<Mat> matCollection)
        {
            if (matCollection == null) { throw new ArgumentNullException(nameof(matCollection)); }
            var baseMat = matCollection.FirstOrDefault() ?? throw new InvalidOperationException("Collection is not properly filled.");
            var destination = baseMat.Clone();
            foreach (var mat in matCollection.Skip(1))
            {
                CvInvoke.BitwiseOr(destination, mat, destination);
            }
            return destination;
        }

        /// <summary>
        /// Runs OpenCV adaptive thresholding on an 8-bit grayscale image. The threshold of each
        /// pixel is a mean or weighted mean of its blockSize neighbourhood minus compensationValue,
        /// and pixels above it become 255.
        /// </summary>
        public static Mat AdaptiveThreshold(Mat source, AdaptiveThresholdParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var thresholdType = parameters.ThresholdType;
            // Rejects numeric values outside the parameter enum before they are cast to the Emgu
            // enum below.
            if (!Enum.IsDefined(thresholdType)) { throw new InvalidOperationException($"Adaptive threshold type is not valid."); }

            var blockSize = parameters.BlockSize;
            var compensationValue = parameters.CompensationValue;

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            // Conversion writes back into source. When the input already had one channel, that is
            // the caller's Mat.
            source.ConvertTo(source, DepthType.Cv8U);
            var destination = new Mat(source.Size, source.Depth, 1);
            // The cast relies on matching underlying values between the parameter's ThresholdType
            // enum and Emgu's AdaptiveThresholdType.
            CvInvoke.AdaptiveThreshold(source, destination, 255, (Emgu.CV.CvEnum.AdaptiveThresholdType)thresholdType, ThresholdType.Binary, blockSize, compensationValue);
            return destination;
        }

        /// <summary>
        /// Estimates a skew angle from the minimum-area rectangle around all foreground pixels,
        /// then rotates the grayscale image by that angle. The angle is also returned through the
        /// out parameter.
        /// </summary>
        public static Mat ApplySkewCorrection(Mat source, SkewCorrectionParameters parameters, out double angle)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var dilatationSize = parameters.DilatationSize;
            var applyDilatation = parameters.ApplyDilatation;
            var invert = parameters.Invert;

            if (source.NumberOfChannels > 1)
            {
                source = GetGrayscaleImage(source);
            }

            // A null size tells GetAngleToCompensate to skip dilatation.
            int? appliedDilatationSize = (applyDilatation) ? dilatationSize : null;
            angle = GetAngleToCompensate(source, invert, appliedDilatationSize);
            // With inversion the foreground is dark, so the background is bright. Corners
            // uncovered by the rotation are then filled with 255 rather than 0, and the value goes
            // into all three fill arguments.
            int emptyValue = (invert) ? byte.MaxValue : byte.MinValue;

            return ImageRotation(source, angle, 1, emptyValue, emptyValue, emptyValue);
        }

        /// <summary>
        /// Takes a single-channel image, optionally inverts and dilates it, fits a minimum-area
        /// rectangle around all non-zero pixels and returns its angle folded to 45 degrees or less,
        /// rounded to four decimals.
        /// </summary>
        private static double GetAngleToCompensate(Mat source, bool needsInversion, int? dilatationSize = default)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (source.NumberOfChannels > 1) { throw new InvalidOperationException("Image must contain only one channel."); }

            // Inverts image if requested
            if (needsInversion)
            {
                // FindNonZero collects only non-zero pixels, so dark content on a light background
                // must be inverted to count as foreground.
                source = BitwiseNOT(source);
            }

            // Applies noise removal if requested.
            if (dilatationSize != null)
            {
                source = ApplyDilatation(source, dilatationSize.Value);
            }

            // get positive elements
            var nonZeroCoordinates = new VectorOfPoint();
            // Every non-zero pixel becomes a point, and the rectangle below encloses them all, so
            // isolated noise pixels can enlarge it. The optional dilatation step above works on
            // these pixels before they are collected.
            CvInvoke.FindNonZero(source, nonZeroCoordinates);

            // min area rect angle calculation from nonzero coordinates
            var rectangleData = CvInvoke.MinAreaRect(nonZeroCoordinates);
            double angleToCompensate = rectangleData.Angle;
            // Rectangle angles near 90 describe a nearly upright box. For example 87.5 becomes
            // -2.5, a small counter-rotation instead of almost a quarter turn.
            if (angleToCompensate > 45)
            {
                angleToCompensate -= 90;
            }
            return Math.Round(angleToCompensate, 4);
        }

        /// <summary>
        /// Sharpens each channel as channel + magnitude * (channel - Gaussian blur), merges the
        /// channels and converts back to the source depth.
        /// </summary>
        public static Mat UnsharpMasking(Mat source, UnsharpMaskingParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }

            var kernelSize = parameters.KernelSize;
            var magnitude = parameters.Magnitude;

            // A magnitude of zero would return the image unchanged, and a negative one would blur
            // instead of sharpen, so only positive values are accepted.
            if (magnitude <= 0) { throw new ArgumentOutOfRangeException(nameof(magnitude), $"K value must be greater than zero."); }

            using var mergedImage = new Mat(source.Rows, source.Cols, DepthType.Cv64F, source.NumberOfChannels);
            using var channelResults = new VectorOfMat();

            var channels = source.Split();
            for (var ch = 0; ch < source.NumberOfChannels; ch++)
            {
                var currentChannel = channels[ch];
                using var blurredChannel = new Mat(source.Rows, source.Cols, DepthType.Cv64F, 1);
                // OpenCV requires an odd, positive kernel size. A sigma of 0 makes it derive the
                // sigma from the kernel size.
                CvInvoke.GaussianBlur(currentChannel, blurredChannel, new Size(kernelSize, kernelSize), 0);
                using var difference = new Mat(source.Rows, source.Cols, DepthType.Cv64F, 1);
                // The difference is kept in 64-bit float so negative detail (pixel darker than its
                // blur) is not clipped to zero.
                CvInvoke.Subtract(currentChannel, blurredChannel, difference, null, DepthType.Cv64F);
                using var sharpenedChannel = new Mat(source.Rows, source.Cols, DepthType.Cv64F, 1);
                // For pixel 100, blur 90 and magnitude 1.5: 100 + 1.5 * 10 = 115. The output depth
                // is the source's, so in 8-bit images results above 255 saturate to 255 and below
                // 0 to 0.
                CvInvoke.AddWeighted(currentChannel, 1.0, difference, magnitude, 0, sharpenedChannel, source.Depth);
                channelResults.Push(sharpenedChannel);
            }

            CvInvoke.Merge(channelResults, mergedImage);
            var destination = new Mat(source.Rows, source.Cols, source.Depth, source.NumberOfChannels);
            mergedImage.ConvertTo(destination, destination.Depth);
            return destination;
        }

        /// <summary>
        /// Non-local means denoising. Colour images use the coloured variant with the same strength
        /// for luminance and colour, and single-channel images use the grayscale variant.
        /// </summary>
        public static Mat NonLocalMeanDenoising(Mat source, AdaptiveDenoiseParameters parameters)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            var kernelSize = parameters.KernelSize;
            var filterStrength = parameters.FilterStrength;
            var searchWindow = parameters.SearchWindow;
            var destination = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            if (source.NumberOfChannels > 1)
            {
                // Arguments map as h = filterStrength, hColor = filterStrength, template window =
                // kernelSize and search window = searchWindow. Larger windows cost more time.
                CvInvoke.FastNlMeansDenoisingColored(source, destination, filterStrength, filterStrength, kernelSize, searchWindow);
            }
            else
            {
                CvInvoke.FastNlMeansDenoising(source, destination, filterStrength, kernelSize, searchWindow);
            }
            return destination;
        }

        /// <summary>
        /// Edge-preserving bilateral smoothing. Grayscale images are filtered directly. Colour
        /// images are converted to Lab, filtered and converted back to BGR, so sigmaColor measures
        /// distances between Lab values.
        /// </summary>
        public static Mat ImageDenoiseBilateralFilter(Mat source, BilateralDenoiseParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var kernelSize = parameters.KernelSize;
            var sigmaColor = parameters.SigmaColor;
            var sigmaSpace = parameters.SigmaSpace;

            var destination = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            // Only the single-channel case skips the Lab round trip. Any other channel count goes
            // through Bgr2Lab, which expects three-channel BGR input.
            if (source.NumberOfChannels == 1)
            {
                CvInvoke.BilateralFilter(source, destination, kernelSize, sigmaColor, sigmaSpace, BorderType.Default);
                return destination;
            }

            // BgrToLab (Auxiliar 01)
            var labImage = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            CvInvoke.CvtColor(source, labImage, ColorConversion.Bgr2Lab);

            // Blur (Auxiliar 02)
            var filteredLab = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            CvInvoke.BilateralFilter(labImage, filteredLab, kernelSize, sigmaColor, sigmaSpace, BorderType.Default);

            // LabToBgr
            CvInvoke.CvtColor(filteredLab, destination, ColorConversion.Lab2Bgr);
            return destination;
        }

        /// <summary>
        /// Denoises with the XPhoto DCT method: sigma is the expected noise standard deviation and
        /// blockSize the patch size the transform works on.
        /// </summary>
        public static Mat DCTDenoise(Mat source, DctDenoiseParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var sigma = parameters.Sigma;
            var blockSize = parameters.BlockSize;

            var destination = new Mat(source.Size, source.Depth, source.NumberOfChannels);
            XPhotoInvoke.DctDenoising(source, destination, sigma, blockSize);
            return destination;
        }

        /// <summary>
        /// Colour quantization: every pixel is replaced by the colour of the k-means cluster it
        /// belongs to.
        /// </summary>
        public static Mat Kmeans(Mat source, KmeansPreprocessParameters parameters)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            // The compactness score is discarded; only labels and centroids are needed to paint
            // the result.
            _ = GetKmeansLabelsAndCentroids(source, parameters, out var labels, out var centroids);
            return CreateSegmentedImage(labels, centroids);
        }

        /// <summary>
        /// Flattens the image into one sample per pixel, clusters the samples with k-means++
        /// seeding over the given number of attempts, and returns compactness. Labels come back
        /// reshaped to the source's row count and centroids converted to 8-bit.
        /// </summary>
        private static double GetKmeansLabelsAndCentroids(Mat source, KmeansPreprocessParameters parameters, out Mat labels, out Mat centroids)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            var centroidsQuantity = parameters.Centroids;
            var attempts = parameters.Attempts;
            MCvTermCriteria kmeansTerm = new(parameters.MaxIterations, parameters.Epsilon);
            var adaptedInput = AdaptKmeansInput(source);

            using var kmeansLabels = new Mat(adaptedInput.Size, DepthType.Cv8U, 1);
            centroids = new Mat(centroidsQuantity, 1, DepthType.Cv64F, adaptedInput.NumberOfChannels);
            // Kmeans keeps the best of the attempts and stops each one when MaxIterations or
            // Epsilon in the term criteria is reached.
            double compactness = CvInvoke.Kmeans(adaptedInput, centroidsQuantity, kmeansLabels, kmeansTerm, attempts, KMeansInitType.PPCenters, centroids);
            // Centroids are computed in float and converted to 8-bit here so they can be written
            // directly as pixel colours.
            centroids.ConvertTo(centroids, DepthType.Cv8U);
            // Reshape to source.Rows rows turns the one-label-per-sample column back into a rows x
            // cols grid matching the image.
            labels = kmeansLabels.Reshape(0, source.Rows);
            return compactness;
        }

        /// <summary>
        /// Copies the input and reshapes it to one row per pixel, keeping the channels, then
        /// converts to 32-bit float as Kmeans requires. A 480x640 three-channel image becomes
        /// 307200 rows of 3-channel samples.
        /// </summary>
        private static Mat AdaptKmeansInput(Mat input)
        {
            if (input == null) { throw new ArgumentNullException(nameof(input)); }

            var outputMat = new Mat();
            input.CopyTo(outputMat);
            outputMat = outputMat.Reshape(input.NumberOfChannels, outputMat.Rows * outputMat.Cols);
            outputMat.ConvertTo(outputMat, DepthType.Cv32F);
            return outputMat;
        }

        /// <summary>
        /// Paints the output one cluster at a time: for each centroid row it builds a mask of
        /// pixels with that label and sets those pixels to the centroid's values.
        /// </summary>
        private static Mat CreateSegmentedImage(Mat labels, Mat centroids)
        {
            if (labels == null) { throw new ArgumentNullException(nameof(labels)); }
            if (centroids == null) { throw new ArgumentNullException(nameof(centroids)); }

            var output = new Mat(labels.Size, centroids.Depth, centroids.Cols);
            // One mask Mat is reused for every cluster, since InRange overwrites it fully on each
            // pass.
            var labelMask = new Mat(labels.Size, labels.Depth, labels.NumberOfChannels);
            for (var centroidIndex = 0; centroidIndex < centroids.Rows; centroidIndex++)
            {
                BuildLabeledMask(labels, centroidIndex, ref labelMask);
                output.SetTo(centroids.Row(centroidIndex), labelMask);
            }

            labelMask?.Dispose();
            return output;
        }

        /// <summary>
        /// Produces a mask that is 255 where input equals value and 0 elsewhere. InRange is called
        /// with identical lower and upper bounds, so only exact matches pass.
        /// </summary>
        public static void BuildLabeledMask(Mat input, int value, ref Mat mask)
        {
            if (input == null) { throw new ArgumentNullException(nameof(input)); }
            if (mask == null) { throw new ArgumentNullException(nameof(mask)); }
            var labelValue = new ScalarArray(new MCvScalar(value));
            CvInvoke.InRange(input, labelValue, labelValue, mask);
        }


        /// <summary>
        /// Builds the per-channel comparison values for an image with channelNumber channels. Three
        /// channels give Blue, Green, Red in that order, matching OpenCV's BGR layout. One channel
        /// gives the single averaged value. Any other count throws.
        /// </summary>
        private static IList<T> GetComparableValueList<T>(IPixelValuedPreprocessParameters<T> parameters, int channelNumber)
        {
            if (channelNumber == 3)
            {
                return new List<T>()
                {
                    parameters.Blue,
                    parameters.Green,
                    parameters.Red,
                };
            }
            else if (channelNumber == 1)
            {
                var gray = parameters.GetAverageValue();
                return new List<T>() { gray };
            }
            else { throw new InvalidOperationException($"Invalid channel number '{channelNumber}' for a comparison operation."); }
        }

        /// <summary>
        /// Slides the template over the source with a normalized matching method, takes the
        /// best-scoring location and draws a red box there on a clone when the confidence reaches
        /// threshold. matchResults is filled whether or not the threshold is met.
        /// </summary>
        public static Mat FindPatternMatch(this Mat source, Mat template, double threshold, out TemplateMatchInfo matchResults, TemplateMatchNormedType matchMethod = TemplateMatchNormedType.Ccoeff)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (template == null) throw new ArgumentNullException(nameof(template));

            ValidateTemplateMatchInputs(source, template, threshold);

            var matchResultsMat = new Mat();
            var parsedMatchType = GetParsedTemplateMatchType(matchMethod);
            // The score map has one entry per template position: (W - w + 1) x (H - h + 1) for a W
            // x H source and a w x h template.
            CvInvoke.MatchTemplate(source, template, matchResultsMat, parsedMatchType);

            var resultMat = source.Clone();
            var (confidence, point) = GetBestMatchResults(parsedMatchType, matchResultsMat);
            var rect = new Rectangle(point, template.Size);
            if (confidence >= threshold)
            {
                DrawRectangle(ref resultMat, rect, Color.Red);
            }
            // Confidence is rounded to seven decimals. The rectangle is the best location even
            // when the match failed the threshold.
            matchResults = new(rect, Math.Round(confidence, 7), threshold);
            return resultMat;
        }

        /// <summary>
        /// Threshold must lie in 0..1 to match normalized scores. Depth must be 8-bit or 32-bit
        /// float, as OpenCV template matching requires, and identical for both images. The template
        /// may not exceed the source in either dimension.
        /// </summary>
        private static void ValidateTemplateMatchInputs(Mat source, Mat template, double threshold)
        {
            if (threshold < 0.0 || threshold > 1.0)
            {
                throw new ArgumentOutOfRangeException(nameof(threshold), threshold, "Threshold must be between 0.0 and 1.0.");
            }
            if (source.Depth != DepthType.Cv8U && source.Depth != DepthType.Cv32F)
            {
                throw new ArgumentException($"Depth type '{Enum.GetName(typeof(DepthType), source.Depth)}' for source image not supported for pattern matching.");
            }
            if (template.Depth != source.Depth)
            {
                throw new ArgumentException($"Template image depth is different from source image depth. Source depth: {Enum.GetName(typeof(DepthType), source.Depth)}, Template depth: {Enum.GetName(typeof(DepthType), template.Depth)}");
            }
            if (template.Width > source.Width || template.Height > source.Height)
            {
                throw new ArgumentException($"Template image is larger than source image. Template:{template.Width}x{template.Height}, Source:{source.Width}x{source.Height}");
            }
        }

        /// <summary>
        /// Maps each public method to its normalized OpenCV variant, so scores can be compared
        /// against the 0..1 threshold. Any other value throws.
        /// </summary>
        private static TemplateMatchingType GetParsedTemplateMatchType(TemplateMatchNormedType matchMethod)
        {
            return matchMethod switch
            {
                TemplateMatchNormedType.Sqdiff => TemplateMatchingType.SqdiffNormed,
                TemplateMatchNormedType.Ccorr => TemplateMatchingType.CcorrNormed,
                TemplateMatchNormedType.Ccoeff => TemplateMatchingType.CcoeffNormed,
                _ => throw new InvalidOperationException($"Match type \"{matchMethod}\" is not implemented."),
            };
        }

        /// <summary>
        /// Finds the extreme of the score map. Squared difference is best at its minimum, so it is
        /// turned into a higher-is-better confidence: a minimum of 0.02 gives 0.98. Correlation
        /// methods use the maximum directly.
        /// </summary>
        private static Tuple<double, Point> GetBestMatchResults(TemplateMatchingType matchMethod, Mat result)
        {
            if (result == null) { throw new ArgumentNullException(nameof(result)); }
            double minVal = 0, maxVal = 0;
            Point minLoc = default, maxLoc = default;
            CvInvoke.MinMaxLoc(result, ref minVal, ref maxVal, ref minLoc, ref maxLoc);
            if (matchMethod == TemplateMatchingType.Sqdiff || matchMethod == TemplateMatchingType.SqdiffNormed)
            {
                return new(1.0 - minVal, minLoc);
            }
            return new(maxVal, maxLoc);
        }

        /// <summary>
        /// Finds external contours through GetContoursCanny with the given Canny settings, then
        /// records and outlines at most maxBlobsAllowed of them on a copy of the source.
        /// </summary>
        public static Mat LocateBlobsCanny(this Mat source, out List<VisionObject> blobLocations, out VectorOfVectorOfPoint contours, Color blobOutline, int kernelSize = 3, int cannyLowerThreshold = 50, int cannyUpperThreshold = 100, bool useL2Gradient = false, int thickness = 2, int maxBlobsAllowed = 50)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            contours = GetContoursCanny(source, RetrType.External, kernelSize, cannyLowerThreshold, cannyUpperThreshold, useL2Gradient, out _);
            // The list sized here is replaced by LocateBlobsInRectangle, which assigns a new empty
            // list through its ref parameter.
            blobLocations = new(contours.Size);
            var result = source.Clone();
            LocateBlobsInRectangle(ref result, contours, ref blobLocations, blobOutline, thickness, maxBlobsAllowed);
            return result;
        }

        /// <summary>
        /// Same as LocateBlobsCanny but gets contours from GetContoursPreProcessed and allows up to
        /// 150 blobs by default.
        /// </summary>
        public static Mat LocateBlobs(this Mat source, out List<VisionObject> blobLocations, out VectorOfVectorOfPoint contours, Color blobOutline, int thickness = 2, int maxBlobsAllowed = 150)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            contours = GetContoursPreProcessed(source, RetrType.External, out _);
            blobLocations = new List<VisionObject>(contours.Size);
            var result = source.Clone();
            LocateBlobsInRectangle(ref result, contours, ref blobLocations, blobOutline, thickness, maxBlobsAllowed);
            return result;
        }

        /// <summary>
        /// Walks contours in their stored order up to maxBlobsAllowed. For each it stores the
        /// bounding box, area and closed perimeter as a VisionObject with ID i and name Blob_i, and
        /// draws the box on source.
        /// </summary>
        private static void LocateBlobsInRectangle(ref Mat source, VectorOfVectorOfPoint contours, ref List<VisionObject> blobLocations, Color color, int thickness, int maxBlobsAllowed = 50)
        {
            if (source == null) { throw new ArgumentNullException(nameof(source)); }
            if (contours == null) { throw new ArgumentNullException(nameof(contours)); }
            if (blobLocations == null) { throw new ArgumentNullException(nameof(blobLocations)); }
            blobLocations = new List<VisionObject>();
            byte R = color.R,
                 G = color.G,
                 B = color.B;
            // Contours beyond maxBlobsAllowed are neither reported nor drawn, and contours stay
            // available in full to the caller.
            for (var i = 0; i < contours.Size && i < maxBlobsAllowed; i++)
            {
                var contour = contours[i];
                var rect = CvInvoke.BoundingRectangle(contour);

                // Store contour data
                var blobData = new VisionObject(i, $"Blob_{i}", new RectangleInfo(rect));
                blobData.ShapeInfo.SetCustomArea(CvInvoke.ContourArea(contour));
                // The contour is treated as closed, so the perimeter includes the segment from the
                // last point back to the first.
                blobData.ShapeInfo.SetCustomPerimeter(CvInvoke.ArcLength(contour, true));
                blobData.ShapeInfo.ApplyRound();
                blobLocations.Add(blobData);
                // The scalar is built in B, G, R order because OpenCV colour images store channels
                // as BGR.
                CvInvoke.Rectangle(source, rect, new MCvScalar(B, G, R), thickness);
            }
        }

        /// <summary>
        /// Canny-contour variant that hands the contours to LocateBlobsInRotatedRectangle instead
        /// of LocateBlobsInRectangle, drawing on a clone of the source.
        /// </summary>
        public static Mat LocateBlobsMinRectAreaCanny(this Mat source, out List<VisionObject> blobLocations, out VectorOfVectorOfPoint contours, Color blobOutline, int kernelSize = 3, int cannyLowerThreshold = 50, int cannyUpperThreshold = 100, bool useL2Gradient = false, int thickness = 2, int maxBlobsAllowed = 50)
        {
            contours = GetContoursCanny(source, RetrType.External, kernelSize, cannyLowerThreshold, cannyUpperThreshold, useL2Gradient, out _);
            blobLocations = new List<VisionObject>();
            var result = source.Clone();
            LocateBlobsInRotatedRectangle(ref result, contours, ref blobLocations, blobOutline, thickness, maxBlobsAllowed);
            return result;
        }

        #endregion

        #endregion
    }
}
