/*
 * Turns the model's bitmap into an Emgu image and rotates it by the ROI rotation when the angle is
 * large enough. It then runs the model's ordered preprocess steps either on the whole image or on
 * each ROI crop, and merges the processed crops back using the mask application setting.
 * Initialize stores the model and the rotated source that PreprocessImage later reads, so it must
 * be called first. Each step's result Mat becomes the input of the next step, so the order of the
 * Preprocesses list defines the pipeline.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ImageMultiPreprocessor<TPreprocessParameters, TColor, TDepth> : IImageMultiPreprocessor<TColor, TDepth>
        where TPreprocessParameters : IVisionPreprocessParameters, new()
        where TColor : struct, IColor
        where TDepth : new()
    {
        public bool Initialized { get; private set; }
        public IPreprocessModel PreprocessModel { get; private set; }
        public Image<TColor, TDepth> Source { get; private set; }
        public Image<TColor, TDepth> ResultImage { get; private set; }

        public void Initialize(IPreprocessModel preprocessModel)
        {
            if (preprocessModel is null)
                throw new ArgumentNullException(nameof(preprocessModel));

            Source = preprocessModel.Bitmap.ToImage<TColor, TDepth>();

            //Rotate target image
            var rotation = preprocessModel.Roi.Rotation;
            // Angles whose magnitude is below RoiMaskUtilities.MinAllowedRotation are skipped
            // whatever their sign, so for example both a small positive and a small negative
            // rotation leave Source unrotated.
            Source = Math.Abs(rotation) < RoiMaskUtilities.MinAllowedRotation ? Source : Source.ImageRotation<TColor, TDepth>(rotation);

            PreprocessModel = preprocessModel;
            // Reset here so that a result from an earlier model is not read as belonging to this
            // one before PreprocessImage runs.
            ResultImage = null;
            Initialized = true;
        }

        public void PreprocessImage()
        {
            if (!Initialized)
                throw new InvalidOperationException("Processor is not properly initialized.");

            // Every call recomputes the result from the stored Source and replaces ResultImage, so
            // repeated calls give a fresh result without calling Initialize again.
            ResultImage = GetPreprocessedImage(PreprocessModel, Source);
        }

        /// <summary>
        /// Picks the path: with no steps the source itself is returned unprocessed, with no ROI
        /// definitions the whole image is processed, and otherwise each ROI is processed
        /// separately.
        /// </summary>
        private Image<TColor, TDepth> GetPreprocessedImage(IPreprocessModel preprocessModel, Image<TColor, TDepth> source)
        {
            //Check if any preprocess found
            if (!preprocessModel.Preprocesses.Any())
                return source;

            //Check if any single Roi exists. If no Roi exist whole image will be Preprocessed
            if (!preprocessModel.Roi.Definitions.Any())
                return RunPreprocessOnWholeImage(preprocessModel, source);

            return RunPreprocessOnRois(preprocessModel, preprocessModel.Roi.Definitions, source);
        }

        private Image<TColor, TDepth> RunPreprocessOnWholeImage(IPreprocessModel preprocessModel, Image<TColor, TDepth> source)
        {
            // The null ROI is passed on to every step, so the steps run on the whole image rather
            // than on a region.
            var preprocessImageModel = new ImageRoiModel<TColor, TDepth>(null, source);

            var result = RoiMethodPreprocess(preprocessImageModel, preprocessModel.Preprocesses);

            return result;
        }

        /// <summary>
        /// Runs preprocess on regions of interest that is defined in definitions
        /// </summary>
        private Image<TColor, TDepth> RunPreprocessOnRois(IPreprocessModel preprocessModel, IEnumerable<IRoiDefinition> definitions, Image<TColor, TDepth> source)
        {
            // The size comes from the unrotated input bitmap, not from Source, and is stored with
            // each crop for rebuilding the full image.
            var preprocessResultImageSize = preprocessModel.Bitmap.Size;
            var roiOffset = preprocessModel.Roi.Offset;

            //Processed Regions of interests to construct whole image again considering roi order
            var processedRoiResults = new List<ICroppedRoiModel<TColor, TDepth>>();

            //Check for any null elements
            if (definitions.Any(s => s is null))
                throw new InvalidOperationException("At least one roi is null.");

            // Declared with using, so the manager is disposed when the method returns, after the
            // merge has finished.
            using var imageRoiManager = new ImageRoiManager<TColor, TDepth>(source);

            foreach (var roi in definitions)
            {
                //Set Roi with offset for preprocess bitmap (target image bitmap)
                imageRoiManager.SetNewRoi(roi, roiOffset);
                // The ROI is set with the offset just before this call, so each crop reflects the
                // current definition.
                var roiBitmap = imageRoiManager.GetRoiOnlyCopy();

                //Start preprocess on this region
                var result = RoiMethodPreprocess(new ImageRoiModel<TColor, TDepth>(roi, roiBitmap),
                    preprocessModel.Preprocesses);

                //Store preprocess results to build the whole image again later
                processedRoiResults.Add(new CroppedRoiModel<TColor, TDepth>(result, roi, preprocessResultImageSize, roiOffset));
            }

            // The processed crops are merged over the source in definition order, following the
            // model's mask application setting.
            var resultBitmap = processedRoiResults.MergeProcessedRoiResultsImage(preprocessModel.Roi.MaskAplication,
                source);

            return resultBitmap;
        }

        private static Image<TColor, TDepth> RoiMethodPreprocess(ImageRoiModel<TColor, TDepth> roiSourceModel,
            List<IPreprocessSingleModel> preprocesses)
        {
            //Set next target
            var sourceMat = roiSourceModel.Image.Mat;
            var roi = roiSourceModel.Roi;

            foreach (var preprocess in preprocesses)
            {
                // A new preprocessor is built for each step from the current Mat, the step's
                // settings and the ROI, which is null for the whole image.
                var initializedPreprocessor = PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(sourceMat, preprocess, roi);

                //Start preprocess
                initializedPreprocessor.PreprocessImage();

                //Set new preprocess target
                sourceMat = initializedPreprocessor.ResultMat;
            }

            //Convert Mat to image
            var resultBitmap = sourceMat.ToImage<TColor, TDepth>(false);

            return resultBitmap;
        }
    }
}
