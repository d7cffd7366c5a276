/*
 * Calibrates a camera from chessboard images with Emgu CV, and removes lens distortion from later
 * images using the stored result. For each image, the inner chessboard corners are found and
 * refined to sub-pixel accuracy. Each view that yields corners is paired with one shared flat grid
 * of 3D points, and the pairs go to CvInvoke.CalibrateCamera, whose matrix, coefficients and
 * errors are rounded into model objects. To undistort, the stored values are turned back into Emgu
 * types, the matrix is adjusted for binning and offset changes, and the image is flipped around
 * the undistort call when needed. The class shares only read-only defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Databases;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImageProcessing
{
    [SupportedOSPlatform("Windows")]
    /// <summary>
    /// Useful methods to calibrate a Camera.
    /// </summary>
    public static class CameraCalibrationUtilities
    {
        #region Fields

        /// <summary>
        /// Default half-size of the CornerSubPix search window; OpenCV treats winSize as a half
        /// side, so 5x5 searches an 11x11 pixel area around each corner.
        /// </summary>
        private static readonly Size _windowDefaultSize = new Size(5, 5);
        /// <summary>
        /// (-1, -1) tells CornerSubPix to use no dead zone in the middle of the search window.
        /// </summary>
        private static readonly Size _defaultZeroZone = new Size(-1, -1);
        /// <summary>
        /// Shared default stop rule for both sub-pixel refinement and CalibrateCamera: at most 30
        /// iterations, or stop once the change drops below 0.001.
        /// </summary>
        private static readonly MCvTermCriteria _defailtTermCriteria = new MCvTermCriteria(30, 0.001);
        
        /// <summary>
        /// Side of the square 3x3 intrinsic matrix; every matrix conversion below checks both
        /// dimensions against it.
        /// </summary>
        private const int _cameraMatrixSideLength = 3;
        /// <summary>
        /// FilterQuads makes FindChessboardCorners apply extra checks that discard false
        /// quadrangles while it searches.
        /// </summary>
        private const CalibCbType _chessboardCalibrationDefaultType = CalibCbType.FilterQuads;
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Gets the chessboard results associated with a bitmap.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <param name="boardSize">Chessboard size.</param>
        /// <param name="bitmap">The <c>source</c> image, with corner sub pixed added (if the pattern has been found).</param>
        /// <param name="patternResult">Returns <see langword="true"/> if the passed bitmap containes a chessboard.</param>
        /// <param name="window">Window used when calculating sub pixel corners.</param>
        /// <param name="mCvTermCriteria">Term criteria used when calculating sub pixel corners.</param>
        /// <returns></returns>
        public static bool GetChessboardPatternResult(Bitmap source, Size boardSize, out Bitmap bitmap, out IChessboardPatternResult patternResult, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
            // The Bitmap is turned into a Mat for detection, and the resulting Mat is turned back
            // into a Bitmap whether or not the pattern was found.
            bool res = TryGetChessBoardCornersAndDraw(source.ToMat(), boardSize, out Mat resMat, out patternResult, window, mCvTermCriteria);
            bitmap = resMat.ToBitmap();
            return res;
        }

        #region Chessboard Calibration

        /// <summary>
        /// On success, resMat is a clone of the source with the corners drawn on it. On failure,
        /// resMat is the source Mat itself and patternResult stays null.
        /// </summary>
        private static bool TryGetChessBoardCornersAndDraw(Mat source, Size boardSize, out Mat resMat, out IChessboardPatternResult? patternResult, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
            patternResult = null;
            resMat = source;

            // The caller gives the board size in squares, but OpenCV expects inner corners, so a
            // 9x7 board is searched as an 8x6 corner grid.
            var patternSize = ToPatternSize(boardSize);
            if (!TryGetChessboardCorners(patternSize, source, out VectorOfPointF cornersVector, window, mCvTermCriteria))
            {
                return false;
            }

            // Corners are drawn on a clone so the caller's source Mat stays unmarked.
            var cloneMat = source.Clone();
            // The last argument tells OpenCV the full pattern was found, so it draws the
            // connected, coloured corner layout.
            CvInvoke.DrawChessboardCorners(cloneMat, patternSize, cornersVector, true);
            var corners = cornersVector.ToArray();
            resMat = cloneMat;
            // The result stores the board size, not the pattern size. Calibrate(results) converts
            // it again with ToPatternSize, so it must stay in squares.
            patternResult = new ChessboardPatternResult(source.Size, boardSize, corners.ToList());

            return true;
        }

        /// <summary>
        /// Calibrates from corners that were already detected, skipping detection. All results must
        /// share one board size and one image size, because a single object grid and one image size
        /// are passed to CalibrateCamera.
        /// </summary>
        public static CameraCalibrationResult Calibrate(IEnumerable<IChessboardPatternResult> results, CameraCalibrationType calibType = CameraCalibrationType.RationalModel, MCvTermCriteria? mCvTermCriteria = null)
        {
            if (results == null) throw new ArgumentNullException(nameof(results));
            if (!results.Any()) throw new InvalidOperationException("No results passed.");

            var firstRes = results.First();
            // Each result is compared with the first, so any board size that differs rejects the
            // whole set before calibration.
            if (results.Skip(1).Any(r => !r.BoardSize.Equals(firstRes.BoardSize)))
                throw new InvalidOperationException("Not all the chessboard pattern result have the same board size.");

            var imageSize = firstRes.ImageSize;
            if (results.Skip(1).Any(i => !i.ImageSize.Equals(imageSize)))
                throw new InvalidOperationException("Not all images are of the same size.");

            var patternSize = ToPatternSize(firstRes.BoardSize);
            var pointsImageList = results.Select(s => s.Corners.ToArray()).ToList();
            var objectPointArrayList = new List<MCvPoint3D32f[]>();
            // Every view gets the same array reference, which is fine because the array is only
            // read afterwards.
            var objectCorners3D = GenerateObjectCorners3D(patternSize);
            for (int i = 0; i < pointsImageList.Count; i++)
            {
                objectPointArrayList.Add(objectCorners3D);
            }

            return GetCameraCalibration(calibType, imageSize, pointsImageList, objectPointArrayList, mCvTermCriteria);
        }

        /// <summary>
        /// Calibrates a camera, using the same technique as in OpenCV.
        /// Source code can be taken here: https://github.com/opencv/opencv/blob/master/doc/tutorials/calib3d/camera_calibration/camera_calibration.markdown
        /// </summary>
        /// <param name="images">Source image.</param>
        /// <param name="boardSize">Checkerboard size.</param>
        /// <param name="calibType">Calibration type (<see cref="CameraCalibrationType"/>).</param>
        /// <param name="window">Window used when performing corner subpixels detections.</param>
        /// <param name="mCvTermCriteria">Term criteria used when performing corner subpixels detections.</param>
        /// <returns></returns>
        public static CameraCalibrationResult Calibrate(IEnumerable<Bitmap> images, Size boardSize, CameraCalibrationType calibType = CameraCalibrationType.RationalModel, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
            // Bitmap entry point: each image is converted to a Mat and handed to the Mat overload,
            // which does all checks and detection.
            if (!images.Any()) throw new InvalidOperationException("No images passed.");
            var mats = new List<Mat>();
            foreach (var img in images)
            {
                mats.Add(img.ToMat());
            }

            return Calibrate(mats, boardSize, calibType, window, mCvTermCriteria);
        }

        /// <summary>
        /// Calibrates a camera, using the same technique as in OpenCV.
        /// Source code can be taken here: https://github.com/opencv/opencv/blob/master/doc/tutorials/calib3d/camera_calibration/camera_calibration.markdown
        /// </summary>
        /// <param name="images">Source images.</param>
        /// <param name="boardSize">Checkerboard size.</param>
        /// <param name="calibrationType">Calibration type (<see cref="CameraCalibrationType"/>).</param>
        /// <param name="window">Window used when performing corner subpixels detections.</param>
        /// <param name="mCvTermCriteria">Term criteria used when performing corner subpixels detections.</param>
        /// <returns></returns>
        public static CameraCalibrationResult Calibrate(IEnumerable<Mat> images, Size boardSize, CameraCalibrationType calibrationType = CameraCalibrationType.RationalModel, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
            // Calibrates from raw images. Images whose corners can't be found are skipped
            // silently; an exception is thrown only if none of them yields corners.
            if (images == null) throw new ArgumentNullException(nameof(images));
            if (!images.Any()) throw new InvalidOperationException("No images passed.");
            // A value outside the enum can't be cast to CalibType further on, so it is rejected
            // here.
            if (!Enum.IsDefined(calibrationType)) throw new NotSupportedException($"Calibration type '{calibrationType}' is not supported.");

            // The sequence is enumerated several times (Count, First, Skip, then detection), so a
            // lazy sequence that yields different items each time would give inconsistent checks.
            int imagesCount = images.Count();
            Mat firstImage = images.First();

            // Check that all the images are the same size.
            var imageSize = firstImage.Size;
            // Size is checked on the raw images, before detection, so an odd-sized image fails the
            // call even if its chessboard would never have been found.
            if (imagesCount > 1 && images.Skip(1).Any(i => !i.Size.Equals(imageSize)))
                throw new InvalidOperationException("Not all images are of the same size.");

            GatherPointsUsingChessboard(images, boardSize, out var pointsImageList, out var objectPointArrayList, window, mCvTermCriteria);
            return GetCameraCalibration(calibrationType, imageSize, pointsImageList, objectPointArrayList, mCvTermCriteria);
        }

        /// <summary>
        /// Builds two parallel lists: element i of pointsImageList holds the detected 2D corners
        /// and element i of objectPointArrayList holds the matching 3D grid. An entry is added to
        /// both only on success, so they always have the same length.
        /// </summary>
        private static void GatherPointsUsingChessboard(IEnumerable<Mat> images, Size boardSize, out List<PointF[]> pointsImageList, out List<MCvPoint3D32f[]> objectPointArrayList, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
  
            var patternSize = ToPatternSize(boardSize);
            var objectCorners3D = GenerateObjectCorners3D(patternSize);

            pointsImageList = new List<PointF[]>();
            objectPointArrayList = new List<MCvPoint3D32f[]>();
            foreach (var image in images)
            {
                if (!TryGetChessboardCorners(patternSize, image, out VectorOfPointF vectorOfPointF, window, mCvTermCriteria))
                    continue;

                objectPointArrayList.Add(objectCorners3D);
                pointsImageList.Add(vectorOfPointF.ToArray());
            }

            if(!pointsImageList.Any())
                throw new InvalidOperationException("Could not get any valid chessboard corners from the passed images.");
        }

        /// <summary>
        /// Lays out the ideal corner grid on the Z = 0 plane in row-major order, the same order
        /// FindChessboardCorners returns corners in. With an 8x6 pattern and squareSize 1, index 9
        /// is row 1, column 1, which gives the point (1, 1, 0). Because the unit is one square, the
        /// translation vectors come out in squares, not in millimetres.
        /// </summary>
        private static MCvPoint3D32f[] GenerateObjectCorners3D(Size cornerSize, float squareSize = 1.0f)
        {
            var ocArray3D = new MCvPoint3D32f[cornerSize.Width * cornerSize.Height];

            for (var hIndex = 0; hIndex < cornerSize.Height; hIndex++)
            {
                for (var wIndex = 0; wIndex < cornerSize.Width; wIndex++)
                {
                    var ptIndex = (hIndex * cornerSize.Width) + wIndex;
                    ocArray3D[ptIndex].X = wIndex * squareSize;
                    ocArray3D[ptIndex].Y = hIndex * squareSize;
                    ocArray3D[ptIndex].Z = 0.0f;
                }
            }

            return ocArray3D;
        }

        private static bool TryGetChessboardCorners(Size patternSize, Mat image, out VectorOfPointF corners, Size? window = null, MCvTermCriteria? mCvTermCriteria = null)
        {
            // corners is assigned before the try so the out parameter is set on every path. When
            // detection fails, it may still hold a partly filled vector.
            corners = null;
            try
            {
                corners = new VectorOfPointF();
                // Both corner detection and sub-pixel refinement run on the grayscale image.
                image = image.GetGrayscaleImage();
                var found = CvInvoke.FindChessboardCorners(image, patternSize, corners, _chessboardCalibrationDefaultType);

                if (!found)
                {
                    return false;
                }

                // Refines the corners in place within the given or default window. Only corners
                // that passed FindChessboardCorners reach this step.
                CvInvoke.CornerSubPix(image, corners, window ?? _windowDefaultSize, _defaultZeroZone, mCvTermCriteria ?? _defailtTermCriteria);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs the calibration and then measures how well it fits each view. Each view's 3D grid
        /// is projected back through its own rotation and translation, and its distance to the
        /// detected corners is taken. All outputs are rounded to six decimals before being wrapped
        /// in the result.
        /// </summary>
        private static CameraCalibrationResult GetCameraCalibration(CameraCalibrationType calibType, Size imageSize, List<PointF[]> pointsImageList, List<MCvPoint3D32f[]> objectPointArrayList, MCvTermCriteria? mCvTermCriteria = null)
        {
            var cameraMatrixImg = new Image<Gray, double>(_cameraMatrixSideLength, _cameraMatrixSideLength);
            if(pointsImageList.Count != objectPointArrayList.Count) 
                throw new InvalidOperationException("2D and 3D points list should have the same elements count.");
            // The number of views that actually took part in the calibration, which can be fewer
            // than the images passed in.
            int validItemsCount = objectPointArrayList.Count;

            var distortionCoeffs = new VectorOfFloat();
            var tmpObjectPointsArray = objectPointArrayList.ToArray();
            var tmpPointsImageListArray = pointsImageList.ToArray();
            // Cannot pass directly the List<T>, it will throw too many similar overloads possible.
            double error = CvInvoke.CalibrateCamera(tmpObjectPointsArray, tmpPointsImageListArray, imageSize, cameraMatrixImg, distortionCoeffs, (CalibType)calibType,
                                                    mCvTermCriteria ?? _defailtTermCriteria, out Mat[] rtVecsRotationVectors, out Mat[] rtVecsTranslationVectors);

            var meanErros = new List<double>();
            // The rotation and translation arrays hold one entry per view, in the same order as
            // tmpObjectPointsArray, so index i matches across all three.
            for (int i = 0; i < tmpObjectPointsArray.Length; i++)
            {
                var projectPoints = CvInvoke.ProjectPoints(tmpObjectPointsArray[i], rtVecsRotationVectors[i], rtVecsTranslationVectors[i], cameraMatrixImg, distortionCoeffs);

                using var imagePoints1 = new VectorOfPointF(tmpPointsImageListArray[i]);
                using var imagePoints2 = new VectorOfPointF(projectPoints);
                // The L2 norm over all corners is divided by the corner count. For example, 48
                // corners with a norm of 2.4 give 0.05 for that view.
                var norm = CvInvoke.Norm(imagePoints1, imagePoints2, NormType.L2) / projectPoints.Length;
                meanErros.Add(norm);
            }

            var decimalsToRound = 6;
            var distortionCoefficients = GetCoefficientsObj(distortionCoeffs, decimalsToRound);
            var matrix = ToCameraCalibrationData(cameraMatrixImg, decimalsToRound);
            double rms = Math.Round(error, decimalsToRound);
            meanErros = meanErros.Select(s => Math.Round(s, decimalsToRound)).ToList();

            return new CameraCalibrationResult(calibType, validItemsCount, matrix, distortionCoefficients, rms, meanErros);
        }

        /// <summary>
        /// Checks the shape, copies the matrix into a double[,] and rounds each element. A
        /// decimalsToRound of zero or less keeps the full values.
        /// </summary>
        private static CameraCalibrationMatrix ToCameraCalibrationData(Image<Gray, double> cameraMatrix, int decimalsToRound)
        {
            if (cameraMatrix is null) throw new ArgumentNullException(nameof(cameraMatrix));
            if(cameraMatrix.Cols != _cameraMatrixSideLength) throw new InvalidOperationException($"Columns count must be {_cameraMatrixSideLength}.");
            if (cameraMatrix.Rows != _cameraMatrixSideLength) throw new InvalidOperationException($"Rows count must be {_cameraMatrixSideLength}.");

            var matrixArray = ConvertToDouble2DMatrix(cameraMatrix);
            if (decimalsToRound > 0)
            {
                for (int r = 0; r < matrixArray.GetLength(0); r++)
                {
                    for (int c = 0; c < matrixArray.GetLength(1); c++)
                    {
                        matrixArray[r, c] = Math.Round(matrixArray[r, c], decimalsToRound);
                    }
                }
            }

            return new CameraCalibrationMatrix(matrixArray);
        }

        #region UnDistorter

        /// <summary>
        /// Un-distorts a passed image.
        /// </summary>
        /// <param name="sourceBmp">The image to undistort.</param>
        /// <param name="calibrationData">The calibration data determined by <see cref="Calibrate(IEnumerable{Bitmap},Size,CameraCalibrationType,Nullable{Size},Nullable{MCvTermCriteria})"/>.</param>
        /// <param name="currentContext">The image capture context of the passed <c>source</c> image.</param>
        /// <returns></returns>
        public static Bitmap UnDistort(Bitmap sourceBmp, ICameraCalibrationFullData calibrationData, ICameraCaptureContext currentContext)
        {
            return UnDistort(sourceBmp.ToMat(), calibrationData, currentContext).ToBitmap();
        }

        /// <summary>
        /// Un-distorts a passed image.
        /// </summary>
        /// <param name="source">The image to undistort.</param>
        /// <param name="calibrationData">The calibration data determined by <see cref="Calibrate(IEnumerable{Bitmap},Size,CameraCalibrationType,Nullable{Size},Nullable{MCvTermCriteria})"/>.</param>
        /// <param name="currentContext">The image capture context of the passed <c>source</c> image.</param>
        /// <returns></returns>
        public static Mat UnDistort(Mat source, ICameraCalibrationFullData calibrationData, ICameraCaptureContext currentContext)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (calibrationData == null) throw new ArgumentNullException(nameof(calibrationData));

            // The comparer holds both capture contexts. It tells whether the flips differ and is
            // used to rescale the camera matrix for the current binning and offset.
            var calibrationComparer = new CalibrationContextComparer(calibrationData, currentContext);
            using var distortionCoefficientsVector = ToVectorOfFloat(GetDistortionCoeffsEnumerable(calibrationData));
            using var imageMatrixGray = ConvertToGrayDoubleImage(GetCameraDoubleMatrix(calibrationData, calibrationComparer));
            bool shouldFlipX = calibrationComparer.HasDifferentFlipX;
            bool shouldFlipY = calibrationComparer.HasDifferentFlipY;
            // The output matrix is pre-allocated with the same size, depth and channel count as
            // the source.
            var dstImg = new Mat(source.Size, source.Depth, source.NumberOfChannels);

            // If an alpha is stored, a new camera matrix is derived from it and the result is
            // cropped. Otherwise the image is undistorted with the calibration matrix as it is.
            var alphaProvided = calibrationData.Alpha != null;
            if (alphaProvided)
            {
                //Specify alpha value
                var alpha = Math.Clamp(calibrationData.Alpha.GetValueOrDefault(), 0, 1);
                var roi = new Rectangle();
                using var newCameraMatrix = CvInvoke.GetOptimalNewCameraMatrix(imageMatrixGray, distortionCoefficientsVector, source.Size, alpha, source.Size, ref roi);

                // When the flip setting differs from calibration, the image is flipped before
                // undistorting and flipped back afterwards. A flip undone this way returns the
                // output to the source's orientation.
                source = ApplyFlip(source, shouldFlipX, shouldFlipY);

                //use after getOptimalNewCameraMatrix with valid alpha
                CvInvoke.Undistort(source, dstImg, imageMatrixGray, distortionCoefficientsVector, newCameraMatrix);

                dstImg = ApplyFlip(dstImg, shouldFlipX, shouldFlipY);

                // The region of interest reported by GetOptimalNewCameraMatrix trims away the
                // border areas.
                return dstImg.CropMat(roi); //adjust beyond ROI
            }

            source = ApplyFlip(source, shouldFlipX, shouldFlipY);

            CvInvoke.Undistort(source, dstImg, imageMatrixGray, distortionCoefficientsVector);

            dstImg = ApplyFlip(dstImg, shouldFlipX, shouldFlipY);
            return dstImg;
        }

        /// <summary>
        /// Horizontal flip first, then vertical. The two commute, so applying ApplyFlip twice with
        /// the same flags gives back the original orientation.
        /// </summary>
        private static Mat ApplyFlip(Mat source, bool flipX, bool flipY)
        {
            if (flipX)
            {
                source = source.ImageFlipHorizontal();
            }

            if (flipY)
            {
                source = source.ImageFlipVertical();
            }

            return source;
        }

        /// <summary>
        /// Builds the vector in OpenCV's order: k1, k2, p1, p2, k3, then k4 to k6. This gives 5
        /// values, or 8 when all three higher terms are set. If only some are set, they are all
        /// dropped.
        /// </summary>
        public static IEnumerable<double> GetDistortionCoeffsEnumerable(ICameraDistortionCoefficients coefficients)
        {
            var dest = new List<double> { coefficients.K1, coefficients.K2, coefficients.P1, coefficients.P2, coefficients.K3 };
            bool arePresent = coefficients.K4 != null && coefficients.K5 != null && coefficients.K6 != null;
            if (!arePresent)
            {
                return dest;
            }

            dest.Add(coefficients.K4.Value);
            dest.Add(coefficients.K5.Value);
            dest.Add(coefficients.K6.Value);
            return dest;
        }

        /// <summary>
        /// The reverse of GetDistortionCoeffsEnumerable. The first five values are always read. k4
        /// to k6 are filled only when at least eight values exist, so a vector of six or seven
        /// values leaves them null.
        /// </summary>
        private static CameraDistortionCoefficients GetCoefficientsObj(VectorOfFloat distortionCoefficients, int decimalsToRound)
        {
            if (distortionCoefficients.Length == 0) throw new ArgumentException($"Distortion coefficients cannot be empty.", nameof(distortionCoefficients));
            if (distortionCoefficients.Length < 5) throw new ArgumentException($"Coefficients list should contain at least five elements.", nameof(distortionCoefficients));

            var coefficientsList = ToDoubleEnumerable(distortionCoefficients).ToList();
            double k1 = Math.Round(coefficientsList[0], decimalsToRound);
            double k2 = Math.Round(coefficientsList[1], decimalsToRound);
            double p1 = Math.Round(coefficientsList[2], decimalsToRound);
            double p2 = Math.Round(coefficientsList[3], decimalsToRound);
            double k3 = Math.Round(coefficientsList[4], decimalsToRound);

            double? k4 = null;
            double? k5 = null;
            double? k6 = null;
            if (coefficientsList.Count >= 8)
            {
                k4 = Math.Round(coefficientsList[5], decimalsToRound);
                k5 = Math.Round(coefficientsList[6], decimalsToRound);
                k6 = Math.Round(coefficientsList[7], decimalsToRound);
            }

            return new CameraDistortionCoefficients(k1, k2, p1, p2, k3, k4, k5, k6);
        }

        /// <summary>
        /// Without a comparer, the stored intrinsics are used unchanged. With one, fx and cx are
        /// scaled by calibration binning divided by current binning, and the principal point is
        /// moved by the offset difference. For example, calibration binning 1 with current binning
        /// 2 gives a factor of 0.5. Then fx 1000 becomes 500 and cx 640 becomes 320. A current
        /// OffsetX of 40 against a calibration OffsetX of 100 gives 40 - 50 = -10, so cx ends at
        /// 330.
        /// </summary>
        public static double[,] GetCameraDoubleMatrix(ICameraCalibrationMatrix matrix, CalibrationContextComparer comparer = null)
        {
            double fx = matrix.Fx;
            double fy = matrix.Fy;
            double cx = matrix.Cx;
            double cy = matrix.Cy;

            if (comparer == null)
            {
                return GenerateCameraMatrix(fx, fy, cx, cy);
            }

            var current = comparer.CurrentContext;
            var calibration = comparer.CalibrationContext;

            double factorX = (double)calibration.BinningX / current.BinningX;
            double factorY = (double)calibration.BinningY / current.BinningY;

            // Scaling is skipped when binning is equal. The factor would be 1 anyway.
            if (current.BinningX != calibration.BinningX)
            {
                fx *= factorX;
                cx *= factorX;
            }

            if (current.BinningY != calibration.BinningY)
            {
                fy *= factorY;
                cy *= factorY;
            }

            // The offset shift is applied even when binning is unchanged. In that case the factor
            // is 1 and only the raw offset difference moves the principal point.
            double diffOffsetX = current.OffsetX - (calibration.OffsetX * factorX);
            double diffOffsetY = current.OffsetY - (calibration.OffsetY * factorY);
            cx -= diffOffsetX;
            cy -= diffOffsetY;

            return GenerateCameraMatrix(fx, fy, cx, cy);
        }

        /// <summary>
        /// Standard pinhole intrinsic layout with zero skew: focal lengths on the diagonal, the
        /// principal point in the last column, and 1 in the bottom-right corner.
        /// </summary>
        private static double[,] GenerateCameraMatrix(double fx, double fy, double cx, double cy)
        {
            return new double[,]
            {
                { fx, 0 , cx},
                { 0 , fy, cy },
                { 0 , 0 , 1 }
            };
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Calculates the size used by the infux finding methods, out of a board size.
        /// </summary>
        /// <param name="boardSize">The actual board size.</param>
        /// <returns></returns>
        private static Size ToPatternSize(Size boardSize) => new Size(boardSize.Width - 1, boardSize.Height - 1);

        /// <summary>
        /// Converts a <see cref="VectorOfFloat"/> to an enumerable of <see cref="double"/>.
        /// </summary>
        /// <param name="distortionCoefficients">The distortion coefficients array.</param>
        /// <returns></returns>
        private static IEnumerable<double> ToDoubleEnumerable(VectorOfFloat distortionCoefficients) => distortionCoefficients.ToArray().Select(x => (double)x);

        /// <summary>
        /// Converts an enumerable of double to an <see cref="VectorOfFloat"/>.
        /// </summary>
        /// <param name="distortionData">The distortion data.</param>
        /// <returns></returns>
        private static VectorOfFloat ToVectorOfFloat(IEnumerable<double> distortionData) => new VectorOfFloat(distortionData.Select(c => (float)c).ToArray());

        /// <summary>
        /// Reads the first channel of each pixel of the 3x3 single-channel image into a
        /// row-by-column double array.
        /// </summary>
        private static double[,] ConvertToDouble2DMatrix(Image<Gray, double> cameraMatrixImg)
        {
            if (cameraMatrixImg.Cols != _cameraMatrixSideLength)
                throw new InvalidOperationException($"Camera matrix (Image) cols is different than expected. Expected: {_cameraMatrixSideLength}; Actual: {cameraMatrixImg.Cols}.");
            if (cameraMatrixImg.Rows != _cameraMatrixSideLength)
                throw new InvalidOperationException($"Camera matrix (Image) rows is different than expected. Expected: {_cameraMatrixSideLength}; Actual: {cameraMatrixImg.Rows}.");


            var res = new double[cameraMatrixImg.Rows, cameraMatrixImg.Cols];
            for (int r = 0; r < cameraMatrixImg.Rows; r++)
            {
                for (int c = 0; c < cameraMatrixImg.Cols; c++)
                {
                    res[r, c] = cameraMatrixImg[r, c].MCvScalar.V0;
                }
            }

            return res;
        }

        /// <summary>
        /// Copies element [i, j] of the array to pixel [i, j] of a 3x3 single-channel double image.
        /// The loop variables are named x and y but serve as row and column, which works because
        /// the matrix is checked to be square.
        /// </summary>
        private static Image<Gray, double> ConvertToGrayDoubleImage(double[,] cameraMatrix)
        {
            var rows = cameraMatrix.GetLength(0);
            var cols = cameraMatrix.GetLength(1);
            if (cols != _cameraMatrixSideLength) throw new InvalidOperationException($"Camera matrix (Image) cols is different than expected. Expected: {_cameraMatrixSideLength}; Actual: {cols}.");
            if (rows != _cameraMatrixSideLength) throw new InvalidOperationException($"Camera matrix (Image) rows is different than expected. Expected: {_cameraMatrixSideLength}; Actual: {rows}.");

            var img = new Image<Gray, double>(new Size(cols, rows));
            for (int x = 0; x < cols; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    img[x, y] = new Gray(cameraMatrix[x, y]);
                }
            }

            return img;
        }
        #endregion
    }
}
