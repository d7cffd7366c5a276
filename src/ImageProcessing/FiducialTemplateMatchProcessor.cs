/*
 * Finds a fiducial's position in a source ROI and, when angle compensation is on, a whole-degree
 * rotation correction. RunProcessPerRoi hands the ROI models to GetFiducialAngleResult. That
 * method template-matches the unrotated source and turns the match corner into an offset from the
 * template zone. It then compares the mean rotation of blobs found in the template and in the
 * matching capture area. If the difference is in range, it rotates the source, matches again, and
 * accepts the angle only if similarity does not drop by more than MaxRotatedMatchDiff. Each early
 * exit still assigns the result, details text and inspection image, and every match and blob set
 * is registered into one shared VisionObjectSets.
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
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.ImageProcessing.Helpers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Models.Stats;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Models.Shapes;

using Serilog;


namespace GALMEZA.Vision.Core.ImageProcessing
{
    /// <summary>
    /// Processor that applies a fiducial template match algorithm to an image containing a list of ROIs.
    /// </summary>
    [SupportedOSPlatform("Windows")]
    public class FiducialTemplateMatchProcessor : TemplateMatchProcessorBase<FiducialTemplateMatchParameters>
    {
        /// <summary>
        /// Color used to draw contours.
        /// </summary>
        public static readonly Color DrawColor = Color.Cyan;

        /// <summary>
        /// The maximum allowed decrease of similarity for a rotated result to be considered valid.
        /// </summary>
        /// <value>
        /// The maximum allowed difference between rotated results.
        /// </value>
        public static readonly double MaxRotatedMatchDiff = RoiMaskUtilities.MaxRotatedMatchDiff;

        /// <summary>
        /// Limit to consider the standard deviation between rotated sub templates as erroneous.
        /// </summary>
        public static readonly double MaxAllowedRotationStdDev = RoiMaskUtilities.MaxAllowedRotationStdDev;

        /// <inheritdoc />
        public override bool IsSingleRoiProcess => false;

        /// <inheritdoc />
        public override bool IsObjectManagerRequired => false;

        /// <inheritdoc />
        public override bool PreserveObjectIndexProperty => false;

        /// <inheritdoc />
        protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
            FiducialTemplateMatchParameters parameters, out VisionObjectSets visionObjectSet)
        {
            var processModel = roiInput.ProcessModel;
            var sourceModel = roiInput.SourceModel;
            var templateModel = roiInput.TemplateModel;

            // The helper fills the object set and produces the result data, details text and
            // display image that are wrapped into the process result below.
            GetFiducialAngleResult(processModel, sourceModel, parameters, templateModel, out visionObjectSet,
                out var angledResultData, out var details, out var resImage);

            return new ProcessFiducialAngledResult(ProcessType, resImage, angledResultData, null, details);
        }

        private void GetFiducialAngleResult(IProcessModel processModel, ImageRoiModel<Bgr, byte> sourceModel,
            FiducialTemplateMatchParameters parameters, ImageRoiModel<Bgr, byte> templateModel,
            out VisionObjectSets visionObjectSet, out FiducialAngledResultData result, out string details,
            out Image<Bgr, byte> resImage)
        {
            // A new set is created on every call, and each match and blob collection found below
            // is registered into it, so the caller receives all of them through the out parameter.
            visionObjectSet = new VisionObjectSets();

            #region Parameters and initial validation

            // The source ROI must be a DualRectangularRoiDefinition and the template ROI a
            // RectangularRoiDefinition, otherwise RetrieveDataFromModel throws.
            var (sourceImage, sourceRoiDefinition) = RetrieveDataFromModel<DualRectangularRoiDefinition>(sourceModel);
            var (templateImage, templateRoiDefinition) = RetrieveDataFromModel<RectangularRoiDefinition>(templateModel);

            #endregion Parameters and initial validation

            //Compare template in unrotated zones
            var templateResult = GetTemplateMatchResult(sourceImage, parameters, templateImage,
                out var unrotatedMatchObj, "unrotated");

            #region Offset result

            // Shape lookups below read from the returned wrapper, not from the raw match object.
            var unrotatedObjWrapper = visionObjectSet.Register(unrotatedMatchObj, sourceRoiDefinition);
            // Expected template position relative to the search zone, from integer enclosing
            // rectangles: template at (120,80) and source zone at (100,50) give (20,30).
            var minimumZoneOffset = GetTemplateSourceOffset(sourceRoiDefinition);
            // Two lookups with different flags: the false one supplies the corner used for
            // offsets, the true one is the info stored in results from here on.
            var unrotatedInfo = GetFirstValidShapeInfo<TemplateMatchInfo>(unrotatedObjWrapper, false);
            var unrotatedValidInfo = GetFirstValidShapeInfo<TemplateMatchInfo>(unrotatedObjWrapper, true);
            // Match corner (23,28) with zone offset (20,30) gives an offset of (3,-2), meaning the
            // fiducial sits that far from where the template zone expects it.
            var offsetedPoint = unrotatedInfo.TopLeft.Substract(minimumZoneOffset);

            #endregion Offset result

            // With compensation off or a failed unrotated match, no blob analysis runs and
            // rotation is reported as 0.
            if (!parameters.CompensateAngle || !templateResult.Judge())
            {
                // A failed match reports an offset of (0,0) rather than the meaningless corner of
                // the best-but-rejected match.
                var offset = templateResult.Judge() ? offsetedPoint : Point.Empty;
                result = new FiducialAngledResultData(unrotatedInfo, offset, 0);
                details = templateResult.Details + $", Offset ({offset.X}, {offset.Y})";
                resImage = templateResult.Image;
                return;
            }

            #region Template blob count per rotation validation and offset result

            ContourBlobCountProcessor.LocateBlobsThroughContours(templateImage, parameters,
                out var unrotatedBlobCounts, out _, true);

            // Without reference blobs there is no angle to compare, and GetRotationStats would
            // throw on an empty list, so the result is returned flagged false with rotation 0.
            if (unrotatedBlobCounts.Count == 0)
            {
                var rectDefinition = sourceRoiDefinition.GetLocalInternalDefinition();
                var inspectImage = IncreaseImageSizeWBlackBackground(templateImage, rectDefinition,
                    sourceImage.Size);
                var outcomeDetails = $"{templateResult.Details}" +
                                     $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                                     $", Rotation: {0}º" +
                                     $" - No template blobs could match the parameters";

                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0, false);
                details = outcomeDetails;
                resImage = inspectImage;
                return;
            }

            // Suffixes keep reference (template) blobs and capture blobs apart, since both go into
            // the same object set.
            unrotatedBlobCounts.ForEach(b => b.AppendToName("reference"));

            var unrotatedBlobCountsWrapper = visionObjectSet.RegisterRange(unrotatedBlobCounts, templateRoiDefinition);
            var (unrotatedMeanAngle, unrotatedStdDev) =
                GetRotationStats(unrotatedBlobCountsWrapper.OffsetedObjects);

            // A wide spread of reference blob angles makes their mean unreliable, so the result is
            // rejected and the blob rectangles are drawn on the template for inspection.
            if (unrotatedStdDev > MaxAllowedRotationStdDev)
            {
                var boundingInspectImage = templateImage.Clone();
                ImageDrawingUtilities.DrawRectanglesOnImage(ref boundingInspectImage, unrotatedBlobCounts, DrawColor);

                var rectDefinition = sourceRoiDefinition.GetLocalInternalDefinition();
                var inspectImage = IncreaseImageSizeWBlackBackground(boundingInspectImage, rectDefinition,
                    sourceImage.Size);
                var outcomeDetails = $"{templateResult.Details}" +
                                     $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                                     $", Rotation: {0}º" +
                                     $" - Template blobs rotations are inconsistent (Std. deviation: " +
                                     $"{Math.Round(unrotatedStdDev, 3)}, limit: {MaxAllowedRotationStdDev})";

                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0, false);
                details = outcomeDetails;
                resImage = inspectImage;
                return;
            }

            //Get source blobs regardless of allowing / forbidding catch or not
            var lastUsableImage = GetRoiPreprocessedImage(processModel, templateRoiDefinition, null,
                DataOutsideRoiCondition.RoiOnly, Source, offsetedPoint);

            // The capture area is cut out of Source using the template ROI shifted by the found
            // offset, so these blobs come from the same region as the reference blobs.
            ContourBlobCountProcessor.LocateBlobsThroughContours(lastUsableImage, parameters,
                out var unrotatedSourceBlobCounts, out _, true);

            // Same guard as for reference blobs: with nothing to measure, rotation stays 0 and the
            // result is flagged false.
            if (unrotatedSourceBlobCounts.Count == 0)
            {
                var outcomeDetails = $"{templateResult.Details}" +
                                     $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                                     $", Rotation: {0}º" +
                                     $" - No source blobs could match the parameters";

                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0, false);
                details = outcomeDetails;
                resImage = templateResult.Image;
                return;
            }

            // Blob positions are shifted by the match corner before registering, so they are
            // placed where the match was found rather than at the crop origin.
            unrotatedSourceBlobCounts.ForEach(b => b.AddOffset(unrotatedInfo.TopLeft));
            unrotatedSourceBlobCounts.ForEach(b => b.AppendToName("capture"));

            var sourceBlobCountsObjectsWrapper =
                visionObjectSet.RegisterRange(unrotatedSourceBlobCounts, sourceRoiDefinition);
            var (unrotatedSourceMeanAngle, unrotatedSourceStdDev) =
                GetRotationStats(sourceBlobCountsObjectsWrapper.OffsetedObjects);

            // Capture blobs face the same spread limit as the reference blobs, and are drawn on
            // the source image when rejected.
            if (unrotatedSourceStdDev > MaxAllowedRotationStdDev)
            {
                var boundingInspectImage = sourceImage.Clone();
                ImageDrawingUtilities.DrawRectanglesOnImage(ref boundingInspectImage, unrotatedSourceBlobCounts,
                    DrawColor);

                var outcomeDetails = $"{templateResult.Details}" +
                                     $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                                     $", Rotation: {0}º" +
                                     $" - Capture blobs rotations are inconsistent (Std. deviation: " +
                                     $"{Math.Round(unrotatedSourceStdDev, 3)}, limit: {RoiMaskUtilities.MaxAllowedRotationStdDev})";

                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0, false);
                details = outcomeDetails;
                resImage = boundingInspectImage;
                return;

            }

            #endregion "Template blob count per rotation validation and offset result"

            #region Evaluation of zero-case rotation

            // Rotation is the rounded difference of mean angles: capture 12.6 and reference 9.9
            // give 2.7, rounded to 3. Math.Round rounds midpoints to even, so 2.5 becomes 2.
            var blobRotation = Math.Round(unrotatedSourceMeanAngle - unrotatedMeanAngle);

            // Small differences count as no rotation, and this is a successful result, unlike the
            // rejections above.
            if (Math.Abs(blobRotation) < RoiMaskUtilities.MinAllowedRotation)
            {
                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0);
                details = templateResult.Details + $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                          $", Rotation: {0}º";
                resImage = templateResult.Image;

                return;
            }

            #endregion Evaluation of zero-case rotation

            #region Rotation cases

            // Beyond the limit no rotated match is tried. The result keeps rotation 0 and uses the
            // same three-argument form as the accepted zero case, with the capture blobs drawn on
            // the source.
            if (Math.Abs(blobRotation) > RoiMaskUtilities.MaxAllowedRotation)
            {
                var boundingInspectImage = sourceImage.Clone();
                ImageDrawingUtilities.DrawRectanglesOnImage(ref boundingInspectImage, unrotatedSourceBlobCounts,
                    DrawColor);

                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0);
                details = templateResult.Details + $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                          $", Rotation: {0}º - Reached max rotation limit. Found : {blobRotation}" +
                          $", limit: {RoiMaskUtilities.MaxAllowedRotation}";
                resImage = boundingInspectImage;
                return;
            }

            //Apply angle correction and then get the offset of the angle corrected image to see if it falls "much" lower than "not rotated" case 
            var rotatedImage =
                GALMEZAImaging.ImageRotation(Source, blobRotation);
            // The whole Source is rotated before cropping to the source ROI, so content that
            // rotates into the zone is included in the second match.
            var rotatedRoiImage = GetRoiPreprocessedImage(processModel, sourceRoiDefinition, null,
                DataOutsideRoiCondition.RoiOnly,
                rotatedImage);

            //Compare template in rotated zones
            var rotatedTemplateResult = GetTemplateMatchResult(rotatedRoiImage, parameters, templateImage,
                out var rotatedMatchObj, "rotated");
            // The rotated match is registered too, so both match zones appear in the object set.
            var rotObjWrapper = visionObjectSet.Register(rotatedMatchObj, sourceRoiDefinition);

            //If the rotated match falls beyond the allowed tolerance, reject this option and keep Rotation 0º
            if (rotatedTemplateResult.Value + MaxRotatedMatchDiff < templateResult.Value)
            {
                result = new FiducialAngledResultData(unrotatedValidInfo, offsetedPoint, 0, false);
                details = $"{templateResult.Details}" +
                          $", Offset ({offsetedPoint.X}, {offsetedPoint.Y})" +
                          $", Rotation: {0}º - Rotated yield result fell to " +
                          $"{Math.Round(rotatedTemplateResult.Value, 4)}%" +
                          $" when rotated {blobRotation}º." +
                          $" Allowed tolerance fall is {RoiMaskUtilities.MaxRotatedMatchDiff}%";
                resImage = templateResult.Image;
                return;
            }

            #endregion Rotation cases

            #region Post-Rotation treatment

            // The offset is taken from the rotated match in the same way as the unrotated one,
            // relative to the template zone position.
            var rotatedOffsetedPoint =
                GetFirstValidShapeInfo<TemplateMatchInfo>(rotObjWrapper, false).TopLeft.Substract(minimumZoneOffset);
            var rotatedInfo = GetFirstValidShapeInfo<TemplateMatchInfo>(rotObjWrapper, true);

            // blobRotation is already a whole number, so the int cast drops no fraction.
            result = new FiducialAngledResultData(rotatedInfo, rotatedOffsetedPoint, (int)blobRotation);
            details = $"{templateResult.Details} (Not rotated). {rotatedTemplateResult.Details} (Rotated)." +
                      $" Rotated offset ({rotatedOffsetedPoint.X}, {rotatedOffsetedPoint.Y})" +
                      $". Rotation: {blobRotation}º";
            resImage = rotatedTemplateResult.Image;

            #endregion Post-Rotation treatment
        }

        /// <summary>
        /// Projects each object's ShapeInfo and throws on an empty sequence. Otherwise
        /// RotationStatsGenerator computes the mean and standard deviation, and RotationStats is
        /// read only after Generate has been called.
        /// </summary>
        private static (double MeanRotation, double StdDevRotation) GetRotationStats(
            IEnumerable<VisionObject> visionObjects)
        {
            var blobInfoCollection = visionObjects.Select(b => b.ShapeInfo);

            if (!blobInfoCollection.Any()) throw new InvalidOperationException("Blob info element list is empty.");

            var rotationMaker = new RotationStatsGenerator(blobInfoCollection);

            rotationMaker.Generate();
            var rotationStats = rotationMaker.RotationStats;

            return (rotationStats.MeanRotation, rotationStats.StdDevRotation);
        }

        /// <summary>
        /// Wraps GetTemplateMatch and appends the suffix to the match object's name, so the
        /// unrotated and rotated match zones stay distinguishable in the shared object set.
        /// </summary>
        private ProcessRangeResult<double> GetTemplateMatchResult(Image<Bgr, byte> source,
            ITemplateMatchParameters parameters, Image<Bgr, byte> template, out VisionObject templateMatchObj,
            string suffix)
        {
            var templateResult = GetTemplateMatch(ProcessType, source, parameters, template,
                out templateMatchObj);
            templateMatchObj.AppendToName(suffix);
            return templateResult;
        }

        /// <summary>
        /// Both checks throw instead of returning null, so callers can use the image and ROI
        /// without further checks. A ROI of the wrong type fails the as-cast and is reported as not
        /// properly defined.
        /// </summary>
        private static (Image<Bgr, byte> SourceImage, TRoi roiDefinition) RetrieveDataFromModel<TRoi>(
            ImageRoiModel<Bgr, byte> model) where TRoi : class, IRoiDefinition
        {
            var image = model.Image;
            if (image is null) throw new InvalidOperationException("Image cannot be empty.");

            var roiDefinition = model.Roi as TRoi;
            if (roiDefinition is null) throw new InvalidOperationException("Roi not properly defined.");
            return (image, roiDefinition);
        }

        /// <summary>
        /// Returns the template zone's top-left minus the search zone's top-left, both taken from
        /// integer enclosing rectangles. It throws if no template ROI is found for the given search
        /// zone.
        /// </summary>
        private Point GetTemplateSourceOffset(IRoiDefinition roiDefinition)
        {
            if (roiDefinition is null) throw new ArgumentNullException(nameof(roiDefinition));

            var templateRoiDefinition = GetTemplateRoiDefinition(roiDefinition);
            var sourceRoiDefinition = roiDefinition;

            if (templateRoiDefinition is null)
                throw new InvalidOperationException(
                    "Could not find a valid template roi definition for the given search zone.");

            var templatePoint = templateRoiDefinition.ToIntegerEnclosingRectangle().Location;
            var fullRoiPoint = sourceRoiDefinition.ToIntegerEnclosingRectangle().Location;

            // A template at (120,80) inside a search zone at (100,50) yields (20,30), which is
            // subtracted from match corners to get the offset.
            return new Point(templatePoint.X - fullRoiPoint.X, templatePoint.Y - fullRoiPoint.Y);
        }
    }
}
