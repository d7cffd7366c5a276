/*
 * Static image-processing helpers over Emgu CV Mat images, covering channel inversion, plane
 * extraction, grayscale conversion, thresholding, brightness/contrast/gamma adjustment, cropping,
 * blur and rank-filter denoising, morphology and bitwise combination. Each public method takes a
 * source Mat and returns a result Mat. GetGrayscaleImage with one channel, GammaCorrect with gamma
 * 1 and CropMat return the source instance or a view of its data rather than an independent copy.
 * Per-channel operations split the image into planes, run the single-plane version on each with
 * that plane's settings, and merge the results back in the original channel order. Binarize relies
 * on GetGrayscaleImage and BitwiseNOT, and both brightness/contrast paths apply GammaCorrect
 * before their linear step. The class holds no state apart from one constant, and single-channel
 * fallbacks are reported through Serilog warnings.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Serilog;

namespace GALMEZA.Vision.Core.ImageProcessing
{
    [SupportedOSPlatform("Windows")]
    public static partial class GALMEZAImaging
    {
        /// <summary>
        /// Default flag for chessboard corner detection; in OpenCV, FilterQuads applies extra
        /// criteria to discard false quadrangles found during the search.
        /// </summary>
        public const CalibCbType ChessboardCalibrationDefaultType = CalibCbType.FilterQuads;

        /// <summary>
        /// Inverts every channel independently and merges the planes, so the result keeps the
        /// source size, depth and channel count; for 8-bit data each value v becomes 255 - v, e.g.
        /// 200 becomes 55.
        /// </summary>
        public static Mat BitwiseNOT(Mat source)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            } // if
            // Inverted planes are pushed in split order, so Merge rebuilds the channels in their
            // original order.
            VectorOfMat vectorOfMat = [];
            Mat finalMat = new(source.Size, source.Depth, source.NumberOfChannels);
            Mat[] channels = source.Split();
            for (int i = 0; i < source.NumberOfChannels; i++)
            {
                // Each plane gets its own single-channel buffer, so the pushed Mats never share
                // storage before the merge.
                Mat invMat = Mat.Zeros(source.Rows, source.Cols, source.Depth, 1);
                CvInvoke.BitwiseNot(channels[i], invMat);
                vectorOfMat.Push(invMat);
            } // for
            CvInvoke.Merge(vectorOfMat, finalMat);
            return finalMat;
        } // BitwiseNot

        public static Mat ExtractBackplane(Mat source, ExtractPlaneParameters parameters)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));
            // A single-channel source is returned as a clone, so the caller always receives a Mat
            // it can modify without touching the input.
            if (source.NumberOfChannels == 1)
            {
                Log.Warning("Image already gray. No backplane extraction applied.");
                return source.Clone();
            }
            // The output is always 8-bit single-channel, whatever plane is chosen.
            Mat grayMat = new(source.Size, DepthType.Cv8U, 1);
            switch (parameters.Backplane)
            {
                case BackplaneType.Blue:
                    // Mat.ToImage<Bgr, byte> yields channels in B, G, R order, so index 0 is blue,
                    // 1 is green and 2 is red.
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>(), grayMat, 0);
                    break;
                case BackplaneType.Green:
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>(), grayMat, 1);
                    break;
                case BackplaneType.Red:
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>(), grayMat, 2);
                    break;
                case BackplaneType.Intensity:
                    GetMeanIntensityChannel(source, grayMat);
                    break;
                case BackplaneType.Hue:
                    // The source is read as a BGR image and converted to Hls or Hsv (Mat.ToImage alone
                    // would only copy the three channels); hue in 8-bit form spans 0 to 180 rather than 0 to 255.
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>().Convert<Hls, byte>(), grayMat, 0);
                    break;
                case BackplaneType.Luminance:
                    // Hls planes are stored as H, L, S, so index 1 is lightness and index 2
                    // (below) is saturation.
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>().Convert<Hls, byte>(), grayMat, 1);
                    break;
                case BackplaneType.Saturation:
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>().Convert<Hls, byte>(), grayMat, 2);
                    break;
                case BackplaneType.Value:
                    // Hsv planes are stored as H, S, V, so index 2 is the value plane.
                    CvInvoke.ExtractChannel(source.ToImage<Bgr, byte>().Convert<Hsv, byte>(), grayMat, 2);
                    break;
                // An unlisted backplane type returns grayMat without writing any channel into it.
                default:
                    break;
            } // switch
            return grayMat;
        } // ExtractBackplane

        /// <summary>
        /// Averages the first three channels into dest; sums are built in 64-bit float so they can
        /// exceed 255 without saturating, then scaled by one third, rounded and saturated while
        /// converting to 8-bit. Example: B=10, G=20, R=31 gives 61, and 61/3 = 20.33 is stored as
        /// 20.
        /// </summary>
        private static void GetMeanIntensityChannel(Mat source, Mat dest)
        {
            Mat sum = new(source.Size, DepthType.Cv64F, 1);
            sum.SetTo(new MCvScalar(0));
            Mat[] channels = source.Split();
            // Take(3) drops any fourth (alpha) channel from the average.
            foreach (Mat channel in channels.Take(3))
            {
                Mat temp = new(source.Size, DepthType.Cv64F, 1);
                channel.ConvertTo(temp, DepthType.Cv64F);
                sum += temp;
            } // foreach
            sum.ConvertTo(dest, DepthType.Cv8U, 1.0 / 3.0);
        } // GetMeanIntensityChannel

        public static Mat GetGrayscaleImage(this Mat source)
        {
            // A single-channel source is returned as the same instance, not a copy, so writes to
            // the result also change the input.
            if (source.NumberOfChannels == 1)
            {
                return source;
            } // if
            Mat grayMat = new(source.Size, DepthType.Cv8U, 1);
            CvInvoke.CvtColor(source, grayMat, ColorConversion.Bgr2Gray);
            return grayMat;
        } // GetGrayscaleImage

        /// <summary>
        /// Delegates to Binarize with parameters built by
        /// BinarizeParameters.GetOptimalThresholdParameters; appliedThreshold receives the level
        /// the threshold call reports.
        /// </summary>
        public static Mat BinarizeOtsu(Mat source, bool invertValues, out int appliedThreshold)
        {
            return Binarize(
                source: source,
                parameters: BinarizeParameters.GetOptimalThresholdParameters(invertValues),
                appliedThreshold: out appliedThreshold);
        } // BinarizeOtsu

        public static Mat Binarize(Mat source, BinarizeParameters parameters, out int appliedThreshold)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            // image must be single channel
            if (source.NumberOfChannels > 1)
            {
                // Thresholding here needs a single-channel image; reassigning the parameter only
                // changes the local reference, not the caller's Mat.
                source = GetGrayscaleImage(source);
            } // if
            int threshold = parameters.Threshold;
            bool invertValues = parameters.Invert;
            bool useOptimalThreshold = parameters.UseOptimalThreshold;
            byte maxThresholdValue = parameters.MaxThresholdValue;
            ThresholdType thresholdType = GetThresholdType(invertValues, useOptimalThreshold);
            Mat dest = new(source.Size, DepthType.Cv8U, 1);
            // CvInvoke.Threshold returns the level it used: the automatically computed one with
            // Otsu, otherwise the supplied threshold. The cast to int drops any fraction.
            appliedThreshold = (int)CvInvoke.Threshold(source, dest, threshold, maxThresholdValue, thresholdType);
            // With Otsu, the threshold type carries no inversion, so inversion is done afterwards
            // with BitwiseNOT; with BinaryInv the output is already inverted. Example with max
            // value 255: a pixel above the Otsu level first becomes 255, then 0.
            if (invertValues && thresholdType != ThresholdType.BinaryInv)
            {
                return BitwiseNOT(dest);
            } // if
            return dest;
        } // Binarize

        /// <summary>
        /// Otsu takes precedence over inversion: when the optimal threshold is requested,
        /// invertValues is ignored here and handled by Binarize instead.
        /// </summary>
        private static ThresholdType GetThresholdType(bool invertValues, bool useOptimalThreshold)
        {
            if (useOptimalThreshold)
            {
                return ThresholdType.Otsu;
            } // if
            if (invertValues)
            {
                return ThresholdType.BinaryInv;
            } // if
            return ThresholdType.Binary;
        } // GetThresholdType

        public static Mat SetImageBCGPerChannel(Mat source, BCGperChannelParameters parameters)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (source.NumberOfChannels == 1)
            {
                // One plane cannot take three separate settings, so the blue, green and red
                // settings are averaged into one set.
                Log.Warning("BCG per channel is not possible on image with a single channel. Average values will be applied.");
                return SetImageBCG(source, GetBCGaverageParameters(parameters));
            } // if
            return SetImageBCGPerChannelBase(source, parameters);
        } // SetImageBCGPerChannel

        /// <summary>
        /// Applies gamma first, then the linear map out = contrast * v + brightness, saturated to
        /// the depth's range. Example for 8-bit: v=100, contrast 1.5, brightness 10 gives 160, and
        /// v=200 gives 310, which saturates to 255.
        /// </summary>
        public static Mat SetImageBCG(Mat source, BCGparameters parameters)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            double contrast = parameters.Contrast;
            int brightness = parameters.Brightness;
            double gamma = parameters.Gamma;
            // Cloning matters because GammaCorrect returns its input unchanged when gamma is 1;
            // without the clone, the in-place ConvertTo below would overwrite the caller's source.
            Mat resultMat = source.Clone();
            resultMat = GammaCorrect(resultMat, gamma);
            resultMat.ConvertTo(resultMat, resultMat.Depth, contrast, brightness);
            return resultMat;
        } // SetImageBCG

        /// <summary>
        /// Split returns planes in storage order, and plane i is adjusted with the settings
        /// GetChannelParameters(i) returns before the planes are merged back.
        /// </summary>
        private static Mat SetImageBCGPerChannelBase(Mat source, BCGperChannelParameters parameters)
        {
            VectorOfMat vectorOfMat = [];
            Mat[] channels = source.Split();
            for (int i = 0; i < source.NumberOfChannels; i++)
            {
                vectorOfMat.Push(SetImageBCG(channels[i], parameters.GetChannelParameters(i)));
            } // for
            Mat finalMat = new(source.Size, source.Depth, source.NumberOfChannels);
            CvInvoke.Merge(vectorOfMat, finalMat);
            return finalMat;
        } // SetImageBCGPerChannelBase

        /// <summary>
        /// Adjusts the whole image, then copies the adjusted pixels onto a clone of the original
        /// only where the mask is nonzero, so pixels outside the filter range keep their original
        /// values.
        /// </summary>
        public static Mat ColorFilteredBCG(Mat source, BCGparameters operationParams, HSVRange filterRange)
        {
            if (source.NumberOfChannels != 3)
            {
                throw new InvalidOperationException("The number of channels must be three.");
            } // if
            Mat originalMat = source.Clone();
            // The mask comes from the unmodified source, so filtering is decided by the original
            // colours, not the adjusted ones.
            Mat mask = GenerateColorFilterMask(source, filterRange);
            SetImageBCG(source, operationParams).CopyTo(originalMat, mask);
            return originalMat;
        } // ColorFilteredBCG

        /// <summary>
        /// Same split-adjust-merge structure as SetImageBCGPerChannel, but it uses the contrast
        /// formula pivoted around 128 from BCcorrectionBase.
        /// </summary>
        public static Mat CorrectBrightnessAndContrastPerChannel(Mat source, BCGperChannelParameters parameters)
        {
            if (source is null)
            {
                throw new Exception("Bitmap is null");
            } // if
            if (source.NumberOfChannels == 1)
            {
                Log.Warning("BCG per channel is not possible on images with a single channel. Average values will be applied.");
                return CorrectBrightnessAndContrast(source, GetBCGaverageParameters(parameters));
            }
            Mat[] channels = source.Split();
            using VectorOfMat vectorOfMat = [];
            Mat dest = new(source.Size, source.Depth, source.NumberOfChannels);
            for (int i = 0; i < source.NumberOfChannels; i++)
            {
                vectorOfMat.Push(CorrectBrightnessAndContrast(channels[i], parameters.GetChannelParameters(i)));
            }
            CvInvoke.Merge(vectorOfMat, dest);
            return dest;
        } // CorrectBrightnessAndContrastPerChannel

        /// <summary>
        /// Gamma is applied first and its result is then passed through the 128-pivot
        /// brightness/contrast map; the source itself is never written.
        /// </summary>
        public static Mat CorrectBrightnessAndContrast(Mat source, BCGparameters parameters)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            Mat workingMat = source.Clone();
            int brightness = parameters.Brightness;
            double contrast = parameters.Contrast;
            double gammaValue = parameters.Gamma;
            return BCcorrectionBase(GammaCorrect(workingMat, gammaValue), brightness, contrast);
        } // CorrectBrightnessAndContrast

        private static Mat BCcorrectionBase(Mat source, int brightness, double contrast)
        {
            // The per-byte arithmetic below assumes one byte per element, so only 8-bit images are
            // accepted.
            if (source.Depth != DepthType.Cv8U)
            {
                throw new InvalidOperationException($"Mat must be of depth {DepthType.Cv8U}.");
            }
            // Total is the pixel count, so multiplying by channels gives the element count, which
            // equals the byte count at 8-bit depth.
            int totalBytes = source.Total.ToInt32() * source.NumberOfChannels;
            byte[] bytes = new byte[totalBytes];
            if ((source.Rows * source.Cols * source.NumberOfChannels) != totalBytes)
            {
                throw new InvalidOperationException($"Error calculating mat array size. mat size in bytes: {source.Rows * source.Cols * source.NumberOfChannels} is different than calc size: {totalBytes}.");
            }
            // The copy reads the pixel buffer as one contiguous block of Rows * Cols * channels
            // bytes starting at DataPointer.
            Marshal.Copy(source.DataPointer, bytes, 0, totalBytes);
            // Each iteration reads and writes only its own index, so elements are processed
            // independently and in any order.
            Parallel.For(0, totalBytes, index =>
            {
                // let's apply contrast and brightness on pixel.
                int finalPixelValue = (int)Math.Round((contrast * (bytes[index] - 128) + 128) + brightness);
                // Clamping keeps results that fall outside 0..255 from wrapping around when cast
                // to byte.
                bytes[index] = (byte)Math.Clamp(finalPixelValue, 0, 255);
            });
            // The result is a fresh zeroed Mat of the same size and type, which the adjusted bytes
            // then overwrite completely.
            Mat finalMat = Mat.Zeros(source.Size.Height, source.Size.Width, source.Depth, source.NumberOfChannels);
            Marshal.Copy(bytes, 0, finalMat.DataPointer, totalBytes);
            return finalMat;
        } // BCcorrectionBase

        /// <summary>
        /// Returns the same instance when gamma is 1; otherwise maps every value through a
        /// 256-entry table, which requires 8-bit data. Gamma above 1 darkens midtones and below 1
        /// brightens them.
        /// </summary>
        public static Mat GammaCorrect(Mat source, double gamma)
        {
            if (gamma == 1)
            {
                return source;
            }
            using Matrix<byte> lut = GetGammaLUT(gamma, source.NumberOfChannels);
            Mat finalMat = new(source.Size, source.Depth, source.NumberOfChannels);
            CvInvoke.LUT(source, lut, finalMat);
            return finalMat;
        } // GammaCorrect

        private static Matrix<byte> GetGammaLUT(double gamma, int numberOfChannels)
        {
            byte[,] lut = new byte[256, 1];
            for (int i = 0; i < 256; i++)
            {
                // Each entry is 255 * (i/255)^gamma, truncated. Example: gamma 2 maps 128 to
                // 64.25, so 64; gamma 0.5 maps 64 to 127.75, so 127. Entry 0 stays 0 and entry 255
                // stays 255 for any positive gamma.
                lut[i, 0] = (byte)(Math.Pow(i / 255.0, gamma) * 255.0);
            } // for
            Matrix<byte> mat = new(lut);
            if (numberOfChannels == 1)
            {
                return mat;
            } // if
            using VectorOfMat channels = [];
            // The same single-channel table is pushed once per channel, so after the merge every
            // channel gets an identical mapping.
            for (int w = 0; w < numberOfChannels; w++)
            {
                channels.Push(mat.Mat);
            } // for
            Matrix<byte> multiChannelLut = new(256, 1, numberOfChannels);
            CvInvoke.Merge(channels, multiChannelLut);
            // The merged table holds its own copy of the data, so the single-channel table is no
            // longer needed once the merge is done.
            mat.Dispose();
            return multiChannelLut;
        } // GetGammaLUT

        /// <summary>
        /// Reduces per-channel settings to one set by plain arithmetic mean. Example: brightness
        /// 10, 20 and 31 averages 20.33 and rounds to 20; contrast and gamma keep their fractional
        /// means.
        /// </summary>
        private static BCGparameters GetBCGaverageParameters(BCGperChannelParameters parameters)
        {
            double averageBrightness = new List<double>() { parameters.BlueBrightness, parameters.GreenBrightness, parameters.RedBrightness }.Average();
            double averageContrast = new List<double>() { parameters.BlueContrast, parameters.GreenContrast, parameters.RedContrast }.Average();
            double averageGamma = new List<double>() { parameters.BlueGamma, parameters.GreenGamma, parameters.RedGamma }.Average();
            return new((int)Math.Round(averageBrightness), averageContrast, averageGamma);
        } // GetBCGaverageParameters

        public static Mat CropMat(this Mat source, Rectangle roi)
        {
            // The Mat(Mat, Rectangle) constructor makes a view that shares the source's pixel
            // buffer, so writing to the crop changes the source. Its rows are not contiguous
            // unless the rectangle spans the full width.
            return new Mat(source, roi);
        } // CropMat

        /// <summary>Applies a denoise smooth operation through a blur filter on the image</summary>
        /// <param name="source"></param>
        /// <param name="parameters"></param>
        public static Mat BasicDenoise(Mat source, DenoiseParameters parameters)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));

            BlurFilterIntensity blurIntensity = parameters.IntensityType;
            byte kernelSize = parameters.KernelSize;
            // Dispatches on the blur type, passing the kernel size, which is a byte and so at most
            // 255. Every type except Mean rejects even kernel sizes.
            switch (blurIntensity)
            {
                case BlurFilterIntensity.Gaussian:
                    return DenoiseGaussianFilterImage(
                        source: source,
                        kernelSize: kernelSize);
                case BlurFilterIntensity.Mean:
                    return DenoiseNormalizedBoxFilterImage(
                        source: source,
                        kernelSize: kernelSize);
                case BlurFilterIntensity.Median:
                    return DenoiseMedianFilterImage(
                        source: source,
                        kernelSize: kernelSize);
                case BlurFilterIntensity.Min:
                    return DenoiseMinFilterImage(
                        source: source,
                        kernelSize: kernelSize);
                case BlurFilterIntensity.Max:
                    return DenoiseMaxFilterImage(
                        source: source,
                        kernelSize: kernelSize);
                default:
                    break;
            } // switch
            // Reached only by an enum value with no case above.
            throw new InvalidOperationException($"Blur filter not defined. {blurIntensity}.");
        } // BasicDenoise

        /// <summary>Applica denoise smooth tramite normalized box filter</summary>
        /// <param name="source"></param>
        /// <param name="kernelSize"></param>
        public static Mat DenoiseNormalizedBoxFilterImage(this Mat source, int kernelSize)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (kernelSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            }            
            // Each output pixel is the unweighted mean of its kernelSize x kernelSize
            // neighbourhood, and even sizes are accepted here. An anchor of (-1, -1) means the
            // kernel centre, and BorderType.Default reflects the edges without repeating the edge
            // pixel.
            Size ksize = new(kernelSize, kernelSize);
            Point anchor = new(-1, -1);
            Mat denoisedMat = new(source.Size, source.Depth, source.NumberOfChannels);
            CvInvoke.Blur(source, denoisedMat, ksize, anchor, BorderType.Default);
            return denoisedMat;
        } // DenoiseNormalizedBoxFilterImage

        /// <summary>Applica denoise smooth tramite gaussian blur filter</summary>
        /// <param name="source"></param>
        /// <param name="kernelSize">Gaussian kernel size. ksizeWidth and ksizeHeight may differ but they both must be positive and odd.
        /// Or, they can be zero's and then they are computed from sigma.</param>
        /// <param name="sigmaX"></param>
        /// <param name="sigmaY"></param>
        public static Mat DenoiseGaussianFilterImage(Mat source, int kernelSize, int? sigmaX = null, int? sigmaY = null)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (kernelSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            } // if
            // The Gaussian kernel needs an odd size so it has a single centre pixel.
            if (kernelSize % 2 == 0)
            {
                throw new ArgumentException("Kernel size must be an odd number", nameof(kernelSize));
            } // if
            Size ksize = new(kernelSize, kernelSize);
            Mat denoisedMat = new(source.Size, source.Depth, source.NumberOfChannels);
            // A sigma of 0 makes OpenCV derive it from the kernel size as 0.3 * ((ksize - 1) * 0.5
            // - 1) + 0.8, e.g. 1.1 for size 5; a sigmaY of 0 means it equals sigmaX.
            CvInvoke.GaussianBlur(source, denoisedMat, ksize, sigmaX ?? 0, sigmaY ?? 0, BorderType.Default);
            return denoisedMat;
        } // DenoiseGaussianFilterImage

        /// <summary>Applica denoise smooth tramite median blur filter</summary>
        /// <param name="source"></param>
        /// <param name="kernelSize">kernel size use to blur pixels (number must be odd)</param>
        public static Mat DenoiseMedianFilterImage(Mat source, int kernelSize)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (kernelSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            } // if
            if (kernelSize % 2 == 0)
            {
                throw new ArgumentException("Kernel size must be an odd number", nameof(kernelSize));
            } // if
            Mat denoisedMat = new(source.Size, source.Depth, source.NumberOfChannels);
            // Each pixel is replaced by the median of its square neighbourhood; OpenCV accepts
            // kernel sizes above 5 only on 8-bit images.
            CvInvoke.MedianBlur(source, denoisedMat, kernelSize);
            return denoisedMat;
        } // DenoiseMedianFilterImage

        /// <summary>Applica denoise smooth tramite local minimum blur filter</summary>
        /// <param name="source"></param>
        /// <param name="kernelSize">kernel size use to blur pixels (number must be odd)</param>
        public static Mat DenoiseMinFilterImage(Mat source, int kernelSize)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (kernelSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            } // if
            if (kernelSize % 2 == 0)
            {
                throw new ArgumentException("Kernel size must be an odd number", nameof(kernelSize));
            } // if
            Mat denoisedMat = new(source.Size, source.Depth, source.NumberOfChannels);
            Point anchor = new(-1, -1);
            BorderType borderType = BorderType.Reflect;
            MCvScalar scalar = new(double.PositiveInfinity);
            Size kernSize = new(kernelSize, kernelSize);
            Mat kernel = CvInvoke.GetStructuringElement(MorphShapes.Rectangle, kernSize, anchor);               
            // Erosion with a full rectangle sets each pixel to the minimum of its kernelSize x
            // kernelSize window. Example for a 3x3 window holding 12, 40 and 200: the result is
            // 12. The border value is consulted only for constant borders; Reflect fills edges by
            // mirroring instead.
            CvInvoke.Erode(source, denoisedMat, kernel, anchor, 1, borderType, scalar);
            return denoisedMat;
        } // DenoiseMinFilterImage

        /// <summary>Applica denoise smooth tramite local maximum blur filter</summary>
        /// <param name="source"></param>
        /// <param name="kernelSize">kernel size use to blur pixels (number must be odd)</param>
        public static Mat DenoiseMaxFilterImage(Mat source, int kernelSize)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            if (kernelSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            } // if
            if (kernelSize % 2 == 0)
            {
                throw new ArgumentException("Kernel size must be an odd number", nameof(kernelSize));
            } // if
            Mat denoisedMat = new(source.Size, source.Depth, source.NumberOfChannels);
            Point anchor = new(-1, -1);
            BorderType borderType = BorderType.Reflect;
            MCvScalar scalar = new(double.NegativeInfinity);
            Size kernSize = new(kernelSize, kernelSize);
            Mat kernel = CvInvoke.GetStructuringElement(MorphShapes.Rectangle, kernSize, anchor);
            // Dilation with a full rectangle sets each pixel to the maximum of its window; as with
            // the minimum filter, the reflected border supplies edge pixels and the
            // negative-infinity value is not consulted.
            CvInvoke.Dilate(source, denoisedMat, kernel, anchor, 1, borderType, scalar);
            return denoisedMat;
        } // DenoiseMaxFilterImage

        /// <summary>Applies morphological closure dilate operation on an image.</summary>
        /// <param name="source">Source image</param>
        /// <param name="kernelSize">The value of kernel size. Recommended value between 1 and 20</param>
        /// <param name="iterations">Iterations to apply on image</param>
        public static Mat ApplyDilatation(Mat source, int kernelSize, int iterations = 1)
        {
            return ApplyMorphologicalOperation(source, MorphologicalOperation.Dilatation, kernelSize, iterations);
        } // ApplyDilatation

        /// <summary>Applies morphological closure erode operation on an image.</summary>
        /// <param name="source">Source image</param>
        /// <param name="kernelSize">The value of kernel size. Recommended value between 1 and 20</param>
        /// <param name="iterations">Iterations to apply on image</param>
        public static Mat ApplyErosion(Mat source, int kernelSize, int iterations = 1)
        {
            return ApplyMorphologicalOperation(source, MorphologicalOperation.Erosion, kernelSize, iterations);
        } // ApplyErosion

        /// <summary>Applies morphological closure erover white noise removal operation on an image.</summary>
        /// <param name="source">Source image</param>
        /// <param name="kernelSize">The value of kernel size. Recommended value between 1 and 20</param>
        /// <param name="iterations">Iterations to apply on image</param>
        public static Mat ApplyWhiteNoiseRemoval(Mat source, int kernelSize, int iterations = 1)
        {
            return ApplyMorphologicalOperation(source, MorphologicalOperation.RemoveWhiteNoise, kernelSize, iterations);
        } // ApplyWhiteNoiseRemoval

        /// <summary>Applies morphological closure erover black noise removal operation on an image.</summary>
        /// <param name="source">Source image</param>
        /// <param name="kernelSize">The value of kernel size. Recommended value between 1 and 20</param>
        /// <param name="iterations">Iterations to apply on image</param>
        public static Mat ApplyBlackNoiseRemoval(Mat source, int kernelSize, int iterations = 1)
        {
            return ApplyMorphologicalOperation(source, MorphologicalOperation.RemoveBlackNoise, kernelSize, iterations);
        } // ApplyBlackNoiseRemoval

        private static Mat ApplyMorphologicalOperation(Mat source, MorphologicalOperation operation, int kernelSize, int iterations = 1)
        {
            // Packs the arguments into MorphologicalParameters so every morphology call goes
            // through the same validation and dispatch.
            return ApplyMorphologicalOperation(source, new MorphologicalParameters(operation, kernelSize, iterations));
        } // ApplyMorphologicalOperation

        public static Mat ApplyMorphologicalOperation(Mat source, MorphologicalParameters parameters)
        {
            MorphologicalOperation morphologicalOperation = parameters.Operation;
            int kernelSize = parameters.KernelSize;
            int iterations = parameters.Iterations;         
            // Zero passes this check; only negative sizes are rejected here, while iterations must
            // be at least 1.
            if (kernelSize < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kernelSize), kernelSize, "Kernel size must be a positive number.");
            }
            if (iterations <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(iterations), iterations, "Iterations must be a positive number.");
            }
            // The anchor (-1, -1) centres the kernel. With BorderType.Default, edges are reflected
            // and the scalar border value is not used.
            Point anchor = new(-1, -1);
            BorderType borderType = BorderType.Default;
            MCvScalar scalar = new(0);
            // Hit-or-miss always uses the fixed 3x3 kernel and ignores kernelSize; every other
            // operation uses a filled square of kernelSize.
            Mat kernel = morphologicalOperation == MorphologicalOperation.HitOrMiss
                ? GetDefaultHitOrMissKernel()
                : CvInvoke.GetStructuringElement(MorphShapes.Rectangle, new Size(kernelSize, kernelSize), anchor);
            // Hit-or-miss writes a single-channel result because its input is converted to
            // grayscale in its case below; all other operations keep the source's channel count.
            Mat resultMat = morphologicalOperation == MorphologicalOperation.HitOrMiss
                ? new(source.Size, source.Depth, 1)
                : new(source.Size, source.Depth, source.NumberOfChannels);
            switch (morphologicalOperation)
            {
                case MorphologicalOperation.Dilatation:
                    CvInvoke.Dilate(source, resultMat, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.Erosion:
                    CvInvoke.Erode(source, resultMat, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.RemoveWhiteNoise:
                    // Opening erodes iterations times and then dilates iterations times, removing
                    // bright specks smaller than the kernel while keeping larger bright regions.
                    CvInvoke.MorphologyEx(source, resultMat, MorphOp.Open, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.RemoveBlackNoise:
                    // Closing dilates and then erodes, filling dark holes and gaps smaller than
                    // the kernel.
                    CvInvoke.MorphologyEx(source, resultMat, MorphOp.Close, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.Gradient:
                    // The gradient is dilation minus erosion, which leaves bright outlines along
                    // region boundaries.
                    CvInvoke.MorphologyEx(source, resultMat, MorphOp.Gradient, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.HitOrMiss:
                    // OpenCV's hit-or-miss works only on single-channel 8-bit images, so the
                    // source is reduced to one plane first.
                    CvInvoke.MorphologyEx(GetGrayscaleImage(source), resultMat, MorphOp.HitMiss, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.TopHat:
                    // Top-hat is the source minus its opening, so only bright details smaller than
                    // the kernel remain; black-hat below is the closing minus the source and keeps
                    // small dark details.
                    CvInvoke.MorphologyEx(source, resultMat, MorphOp.Tophat, kernel, anchor, iterations, borderType, scalar);
                    break;
                case MorphologicalOperation.BlackHat:
                    CvInvoke.MorphologyEx(source, resultMat, MorphOp.Blackhat, kernel, anchor, iterations, borderType, scalar);
                    break;
                default:
                    throw new NotSupportedException($"Morphological operation '{morphologicalOperation}' is not defined.");
            } // switch
            return resultMat;
        } // ApplyMorphologicalOperation  

        /// <summary>
        /// Builds a 3x3 32-bit integer kernel in row-major order. In hit-or-miss, 1 requires
        /// foreground, -1 requires background and 0 ignores the pixel, so this kernel matches a
        /// background pixel whose four edge neighbours are foreground, such as a one-pixel hole.
        /// </summary>
        private static Mat GetDefaultHitOrMissKernel()
        {
            Mat kernel = Mat.Zeros(3, 3, DepthType.Cv32S, 1);
            int[] elements = [
                0, 1, 0,
                1, -1, 1,
                0, 1, 0
                ];
            // Marshal.Copy writes the nine integers straight into the freshly allocated buffer,
            // which is contiguous.
            Marshal.Copy(elements, 0, kernel.DataPointer, elements.Length);
            return kernel;
        } // GetDefaultHitOrMissKernel

        /// <summary>Combines two images using a bitwise AND operation.</summary>
        /// <param name="source"></param>
        /// <param name="secondMat">Image to combine</param>
        public static Mat BitwiseAND(Mat source, Mat secondMat)
        {
            // Both operands are checked separately, so the exception names whichever argument is
            // null before any operation is attempted.
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            } // if
            if (secondMat is null)
            {
                throw new ArgumentNullException(nameof(secondMat));
            } // if
            return PerformBitwiseOperation(source, BitwiseOperation.AND, secondMat);
        } // BitwiseAND

        /// <summary>Combines two images using a bitwise XOR operation.</summary>
        /// <param name="source"></param>
        /// <param name="secondMat">Image to combine</param>
        public static Mat BitwiseXOR(Mat source, Mat secondMat)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            } // if
            if (secondMat is null)
            {
                throw new ArgumentNullException(nameof(secondMat));
            } // if
            return PerformBitwiseOperation(source, BitwiseOperation.XOR, secondMat);
        } // BitwiseXOR

        /// <summary>Combines two images using a bitwise OR operation.</summary>
        /// <param name="source"></param>
        /// <param name="secondMat">Image to combine</param>
        public static Mat BitwiseOR(Mat source, Mat secondMat)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            } // if
            if (secondMat is null)
            {
                throw new ArgumentNullException(nameof(secondMat));
            } // if
            return PerformBitwiseOperation(source, BitwiseOperation.OR, secondMat);
        } // BitwiseOR

        /// <summary>Performs logical difference between the inverted second image and the first image.</summary>
        /// <param name="source"></param>
        /// <param name="secondMat">Image to combine</param>
        public static Mat BitwiseDifference(Mat source, Mat secondMat)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            } // if
            if (secondMat is null)
            {
                throw new ArgumentNullException(nameof(secondMat));
            } // if
            return PerformBitwiseOperation(source, BitwiseOperation.LogicalDifference, secondMat);
        } // BitwiseDifference
    } // GALMEZAImaging
} // GALMEZA.Vision.Core.ImageProcessing
