using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;

namespace GALMEZA.Vision.Core.Managers
{
    /// <summary>
    /// Loads images and masks them based inputed roi.
    /// </summary>
    /// <typeparam name="TColor"></typeparam>
    /// <typeparam name="TDepth"></typeparam>
    [SupportedOSPlatform("Windows")]
    public class ImageRoiManager<TColor, TDepth> : IDisposable where TColor : struct, IColor where TDepth : new()
    {
        /// <summary>
        /// Tries to get the equivalent roi definition interface from the current mask definition.
        /// </summary>
        public IRoiDefinition? RoiDefinition => MaskDefinition?.RoiDefinition;

        /// <summary>
        /// Makes a rectangle with the roi equivalent to the mask to make for fast roi mask applications when not polygon specific.
        /// </summary>
        private Rectangle EquivalentRectangleRoi => MaskDefinition?.EquivalentRectangle ?? Rectangle.Empty;

        /// <summary>
        /// Manger that can keep track of the roi mask, and finds equivalency and apply them to image crops.
        /// </summary>
        public RoiMaskManager MaskDefinition { get; private set; }

        /// <summary>
        /// Full size image being kept track of.
        /// </summary>
        public Image<TColor, TDepth> FullSizeImage { get; private set; }


        #region Constructors

        /// <summary>
        /// Default constructor with no image or description assignment.
        /// </summary>
        protected ImageRoiManager()
        {
            // The mask manager must exist before any image or roi is set, since SetNewImage and
            // SetNewRoi read through it.
            MaskDefinition = new RoiMaskManager();
        }

        /// <summary>
        /// Default constructor with empty image.
        /// </summary>
        /// <param name="imageSize"></param>
        public ImageRoiManager(Size imageSize) : this()
        {
            // The new blank bitmap is owned here, so the copy only adds an extra allocation step.
            SetNewImage(new Bitmap(imageSize.Width, imageSize.Height), generateCopy: true);
        }


        /// <summary>
        /// Default construtor with assigned bitmap.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="generateCopy">when false, sets pointer to the same memory allocated for the image data.</param>
        public ImageRoiManager(Bitmap bitmap, bool generateCopy = true) : this()
        {
            if (bitmap is null) throw new ArgumentNullException(nameof(bitmap));

            SetNewImage(bitmap, generateCopy);
        }

        /// <summary>
        /// Copy construtor from Emgu.CV.Image.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="generateCopy">when false, sets pointer to the same memory allocated for the image data.</param>
        public ImageRoiManager(Image<TColor, TDepth> bitmap, bool generateCopy = true) : this()
        {
            if (bitmap is null) throw new ArgumentNullException(nameof(bitmap));

            SetNewImage(bitmap, generateCopy);
        }

        /// <summary>
        /// Contructor which receives an image of rectagular roi.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="roi"></param>
        /// <param name="offset"></param>
        /// <param name="rotation"></param>
        public ImageRoiManager(Bitmap bitmap, Rectangle roi, Point? offset = default, double? rotation = default) : this(bitmap, generateCopy: true)
        {
            SetNewRoi(roi, offset, rotation);
        }

        /// <summary>
        /// Contructor which receives an image of rectagular roi.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="roi"></param>
        /// <param name="offset"></param>
        /// <param name="rotation"></param>
        public ImageRoiManager(Bitmap bitmap, IRoiDefinition roi, Point? offset = default, double? rotation = default, bool generateCopy = true) : this(bitmap, generateCopy)
        {
            SetNewRoi(roi, offset, rotation);
        }

        /// <summary>
        /// Contructor which receives an image of rectagular roi.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="roi"></param>
        /// <param name="offset"></param>
        /// <param name="rotation"></param>
        public ImageRoiManager(Image<TColor, TDepth> bitmap, IRoiDefinition roi, Point? offset = default, double? rotation = default, bool generateCopy = true) : this(bitmap, generateCopy)
        {
            SetNewRoi(roi, offset, rotation);
        }


        /// <summary>
        /// Contructor which receives an image of rectagular roi.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="maskDescription"></param>
        public ImageRoiManager(Bitmap bitmap, RoiMaskManager maskDescription, bool generateCopy = true) : this(bitmap, generateCopy)
        {
            SetNewRoi(maskDescription);
        }

        /// <summary>
        /// Contructor which receives an image of rectagular roi.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="maskDescription"></param>
        public ImageRoiManager(Image<TColor, TDepth> bitmap, RoiMaskManager maskDescription, bool generateCopy = true) : this(bitmap, generateCopy)
        {
            SetNewRoi(maskDescription);
        }

        #endregion Constructors


        #region Method

        /// <summary>
        /// Assigns a completely new image to be processed, can chose to make a copy of just point to the original bitmap.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="generateCopy">when false, sets pointer to the same memory allocated for the image data.</param>
        public void SetNewImage(Bitmap bitmap, bool generateCopy = true)
        {
            if (bitmap is null) throw new ArgumentNullException(nameof(bitmap));

            // Cloning keeps the caller's bitmap independent of the image held here. The conversion
            // below copies the pixels, so the clone is released once it is done.
            if (generateCopy) bitmap = bitmap.Clone() as Bitmap;

            // A copy was already made above when requested, so the converted image is stored
            // without copying again.
            SetNewImage(bitmap.ToImage<TColor, TDepth>(), false);
            if (generateCopy) bitmap.Dispose();
        }

        /// <summary>
        /// Assigns a completely new Image<TColor, TDepth>, can chose to make a copy of just point to the original bitmap.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="generateCopy">when false, sets pointer to the same memory allocated for the image data.</param>
        public void SetNewImage(Image<TColor, TDepth> image, bool generateCopy = true)
        {
            if (image is null) throw new ArgumentNullException(nameof(image));

            // With a roi already set, a new image must be large enough to contain it, or later
            // crops would fall outside the image.
            if (RoiDefinition is not null) ValidateImageSize(image);

            if (generateCopy)
                FullSizeImage = image.Copy();
            else
                FullSizeImage = image;
        }

        /// <summary>
        /// Insures that if a ROI has already been assigned, the new image is larger or equal to the roi set.
        /// </summary>
        /// <param name="image"></param>
        /// <exception cref="InvalidOperationException"></exception>
        private void ValidateImageSize(Image<TColor, TDepth> image)
        {
            // An empty rectangle means no roi is set, so any image size is accepted.
            if (EquivalentRectangleRoi != Rectangle.Empty)
            {
                // Right and Bottom are exclusive edges, so a roi at X 10 with width 20 needs an
                // image at least 30 pixels wide.
                if (image.Width < EquivalentRectangleRoi.Right)
                    throw new InvalidOperationException($"Could not assign the new image. Image has width {image.Size.Width} and the minimum allowed for the roi definition is {EquivalentRectangleRoi.Right}");
                if (image.Height < EquivalentRectangleRoi.Bottom)
                    throw new InvalidOperationException($"Could not assign the new image. Image has height {image.Size.Height} and the minimum allowed for the roi definition is {EquivalentRectangleRoi.Bottom}");
            }
        }

        /// <summary>
        /// Asigns a new region of interest to the image..
        /// </summary>
        /// <param name="newRoi"></param>
        public void SetNewRoi(Rectangle newRoi, Point? offset = default, double? rotation = default)
        {
            SetNewRoi(new RectangularRoiDefinition(newRoi, 0), offset, rotation);
        }

        /// <summary>
        /// Asigns a new region of interest to the image..
        /// </summary>
        /// <param name="newRoi"></param>
        public void SetNewRoi(IRoiDefinition newRoi, Point? offset = default, double? rotation = default)
        {
            // The current image size is passed along, so an image must be assigned before a roi is
            // set.
            MaskDefinition.SetNewRoiDefinition(newRoi, FullSizeImage.Size, offset, rotation);
        }

        /// <summary>
        /// Asigns a completely new manager, defeining a possible polygonal roi or prerotated and offsetted rectangle.
        /// </summary>
        /// <param name="newRoiManager"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void SetNewRoi(RoiMaskManager newRoiManager)
        {
            // The manager is stored by reference, not copied; it is disposed together with this
            // instance.
            MaskDefinition = newRoiManager ?? throw new ArgumentNullException(nameof(newRoiManager));
        }


        /// <summary>
        /// Gets a ferh copy of the image within the Roi only.
        /// </summary>
        /// <returns></returns>
        private Image<TColor, TDepth> GetRawRoiOnlyCopy()
        {
            // Setting the ROI first makes Copy return only the rectangle area, not the whole
            // image.
            EnableRoi();

            // The ROI stays enabled on FullSizeImage afterwards; other methods reset it as they
            // need.
            return FullSizeImage.Copy();
        }

        /// <summary>
        /// Returns a copy of the full size image.
        /// </summary>
        /// <returns></returns>
        public Image<TColor, TDepth> GetFullSizeCopy()
        {
            // The ROI must be cleared first, otherwise Copy would return only the roi area left by
            // an earlier call.
            DisableRoi();

            return FullSizeImage.Copy();
        }

        /// <summary>
        /// Gets a ferh copy of the whole image as a bitmap.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetFullSizeBitmapCopy()
        {
            using (var fullSizeImage = GetFullSizeCopy())
                return fullSizeImage.ToBitmap();
        }

        /// <summary>
        /// Gets a ferh copy of the image within the Roi only.
        /// </summary>
        /// <returns></returns>
        public Image<TColor, TDepth> GetRoiOnlyCopy()
        {
            var roiImage = GetRawRoiOnlyCopy();

            // The mask is only applied for non-rectangular or transformed rois; a plain rectangle
            // is already exact after the crop.
            if (MaskDefinition.IsMaskApplicable())
                MaskDefinition.ApplyMask(ref roiImage);

            return roiImage;
        }

        /// <summary>
        /// Gets a ferh copy of the image within the Roi only as a bitmap.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetRoiOnlyBitmapCopy()
        {
            using (var roiOnlyImage = GetRoiOnlyCopy())
                return roiOnlyImage.ToBitmap();
        }

        /// <summary>
        /// Gets a fresh copy of the image with data outside the Roi set to 0.
        /// </summary>
        /// <returns></returns>
        public Image<TColor, TDepth> GetRoiOnlyFullSizeCopy()
        {
            var roiImage = GetRoiOnlyCopy();

            // Cleared so the size read below is the whole image rather than the roi area.
            DisableRoi();

            // The blank image is zero-filled, and its ROI limits the copy below to the roi
            // rectangle, so pixels outside stay at 0.
            var fullsizeImage = new Image<TColor, TDepth>(FullSizeImage.Size) { ROI = EquivalentRectangleRoi };

            roiImage.CopyTo(fullsizeImage);

            // Resetting the ROI makes the returned image expose its full size to callers.
            fullsizeImage.ROI = Rectangle.Empty;

            return fullsizeImage;
        }

        /// <summary>
        /// Returns a bitmap with data outside/inside Roi depending on VisionObject.AspectToCapture.DataOutsideRoiApplication.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetBitmapCopy(DataOutsideRoiCondition roiApplication)
        {
            switch (roiApplication)
            {
                case DataOutsideRoiCondition.FullSize: return GetFullSizeBitmapCopy();
                case DataOutsideRoiCondition.RoiOnly: return GetRoiOnlyBitmapCopy();
                case DataOutsideRoiCondition.RoiOnlyFullSize: return GetRoiOnlyFullSizeBitmapCopy();
                // Unknown values fall back to the full-size image.
                default: return GetFullSizeBitmapCopy();
            }
        }

        /// <summary>
        /// Returns an image with data outside/inside Roi depending on VisionObject.AspectToCapture.DataOutsideRoiApplication.
        /// </summary>
        /// <returns></returns>
        public Image<TColor, TDepth> GetImageCopy(DataOutsideRoiCondition roiApplication)
        {
            switch (roiApplication)
            {
                case DataOutsideRoiCondition.FullSize: return GetFullSizeCopy();
                case DataOutsideRoiCondition.RoiOnly: return GetRoiOnlyCopy();
                case DataOutsideRoiCondition.RoiOnlyFullSize: return GetRoiOnlyFullSizeCopy();
                // Unknown values fall back to the full-size image.
                default: return GetFullSizeCopy();
            }
        }

        /// <summary>
        /// Gets a ferh copy of the image within the Roi only as a bitmap.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetRoiOnlyFullSizeBitmapCopy()
        {
            using (var roiOnlyFullSizeImage = GetRoiOnlyFullSizeCopy())
                return roiOnlyFullSizeImage.ToBitmap();
        }


        public void ReplaceRoiContent(Bitmap processedRoi)
        {
            // The bitmap is converted to this manager's color and depth before being written into
            // the roi.
            using (var image = processedRoi.ToImage<TColor, TDepth>())
                ReplaceRoiContent<TColor>(image);
        }

        public void ReplaceRoiContent(IInputOutputArray processedRoi)
        {
            // A non-matching type gives null from the cast, so such content is read through a Mat.
            if (processedRoi is Image<TColor, TDepth> image)
                ReplaceRoiContent<TColor>(image);
            else
            {
                using (var inputArray = processedRoi.GetInputArray())
                using (var mat = inputArray.GetMat())
                    ReplaceRoiContent(mat);
            }
        }

        public void ReplaceRoiContent(Mat processedRoi)
        {
            // Converts without sharing the Mat's memory before writing it into the roi.
            using (var image = processedRoi.ToImage<TColor, TDepth>(false))
                ReplaceRoiContent<TColor>(image);
        }

        /// <summary>
        /// Replaces the content within the current roi specified on the ImageRoiManager with the given image.
        /// </summary>
        /// <param name="newContent"></param>
        public void ReplaceRoiContent<TColor2>(Image<TColor2, TDepth> newRoiContent) where TColor2 : struct, IColor
        {
            // With the ROI enabled, CopyTo below writes only into the roi rectangle of the full
            // image.
            EnableRoi();

            // Conversion only runs when the color types differ; otherwise the same instance is
            // reused.
            var convertedRoiContent = typeof(TColor2) == typeof(TColor) ? (newRoiContent as Image<TColor, TDepth>) : newRoiContent.Convert<TColor, TDepth>();

            // Masking with the current raw roi content keeps original pixels outside the polygonal
            // mask instead of overwriting them with processed data. GetRawRoiOnlyCopy is called
            // while the ROI is enabled, so it reads the unmodified area.
            if (MaskDefinition.IsMaskApplicable())
                MaskDefinition.ApplyMask(ref convertedRoiContent, GetRawRoiOnlyCopy());

            //----- Copies roi content back to the image
            convertedRoiContent.CopyTo(FullSizeImage);

            // The passed image stays with the caller; only an instance created here is disposed.
            if (!ReferenceEquals(convertedRoiContent, newRoiContent))
                convertedRoiContent?.Dispose();
        }

        #endregion Method


        #region ROI handle Functions

        /// <summary>
        /// Minimizes the ROI region to improve speed for new operations.
        /// </summary>
        private void EnableRoi()
        {
            // Operations on FullSizeImage then touch only the roi rectangle; an empty rectangle
            // selects the whole image.
            FullSizeImage.ROI = EquivalentRectangleRoi;
        }

        /// <summary>
        /// Maximizes the ROI to a whole image area.
        /// </summary>
        private void DisableRoi()
        {
            FullSizeImage.ROI = Rectangle.Empty;
        }

        #endregion ROI handle Functions


        #region IDisposable

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both owned resources are released regardless of the disposing flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            MaskDefinition?.Dispose();
            FullSizeImage?.Dispose();
        }

        #endregion IDisposable
    }
}
