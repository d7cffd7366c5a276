/*
 * Runs an ordered chain of preprocess steps over one image, either on the whole frame or
 * separately on each ROI. An Initialize overload must run first: it stores the source, rotated
 * when the ROI data asks for it, plus the step list and ROI data. PreprocessImage then writes
 * ResultImage. Without ROI definitions the chain runs once over the whole image. With definitions,
 * each ROI is cropped in turn, the ROIs are processed in parallel with their own cloned step
 * lists, and the results are merged back. For each step the catalog builds a processor, and its
 * ResultMat feeds the next step.
 */
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;
using Serilog;

// ReSharper disable SuggestBaseTypeForParameter

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// TColor and TDepth fix the Emgu image type of both Source and ResultImage; steps work on Mat, and
/// the chain's final Mat is converted back to this type.
/// </summary>
[SupportedOSPlatform("Windows")]
public class ImageMultiPreprocessor<TColor, TDepth>
    : IImageMultiPreprocessor<TColor, TDepth> where TColor : struct, IColor where TDepth : new()
{
    /// <summary>
    /// Set only by InitializeBase and never reset, so a later PreprocessImage reuses the last
    /// initialization.
    /// </summary>
    public bool Initialized { get; private set; }
    public IReadOnlyCollection<IPreprocessModel> Preprocesses { get; private set; }
    /// <summary>
    /// The ROI a pre-cropped source already belongs to. Only the ImageRoiModel overload sets it,
    /// and on the whole-image path it reaches every step as its roi.
    /// </summary>
    public IRoiDefinition AlreadyAppliedRoi { get; private set; }
    /// <summary>
    /// ROI data whose definitions select the per-ROI path; null or an empty definition list means
    /// the whole image is processed.
    /// </summary>
    public RoiData ApplicableRoiData { get; private set; }
    /// <summary>
    /// Input image after optional rotation; a rotated result replaces the instance passed in.
    /// </summary>
    public Image<TColor, TDepth> Source { get; private set; }
    /// <summary>
    /// Output of the last PreprocessImage call; null after each Initialize until PreprocessImage
    /// runs.
    /// </summary>
    public Image<TColor, TDepth> ResultImage { get; private set; }

    /// <summary>
    /// One options object shared by every instance; each Parallel.For loop using it runs at most
    /// three ROI chains at once.
    /// </summary>
    private static readonly ParallelOptions _preprocessingParallelOptions = new() { MaxDegreeOfParallelism = 3 };

    /// <summary>
    /// Converts the model's bitmap into the generic image and uses the model's Roi as ROI data, so
    /// rotation and per-ROI processing come from the model.
    /// </summary>
    public void Initialize(IMultiPreprocessModel preprocessModel)
    {
        ArgumentNullException.ThrowIfNull(preprocessModel);
        InitializeBase(preprocessModel.Bitmap.ToImage<TColor, TDepth>(), preprocessModel.Preprocesses,
            preprocessModel.Roi);
        AlreadyAppliedRoi = null;
    }

    /// <summary>
    /// For an image already cut to one ROI: no ROI data is passed, so processing takes the
    /// whole-image path while the model's ROI is kept for the steps.
    /// </summary>
    public void Initialize(ImageRoiModel<TColor, TDepth> sourceModel, IReadOnlyCollection<IPreprocessModel> preprocesses)
    {
        ArgumentNullException.ThrowIfNull(sourceModel);
        ArgumentNullException.ThrowIfNull(preprocesses);
        InitializeBase(sourceModel.Image, preprocesses);
        AlreadyAppliedRoi = sourceModel.Roi;
    }

    /// <summary>
    /// roiData may be null; source is checked in InitializeBase, not here.
    /// </summary>
    public void Initialize(Image<TColor, TDepth> source, IReadOnlyCollection<IPreprocessModel> preprocesses,
        RoiData roiData = null)
    {
        InitializeBase(source, preprocesses, roiData);
        AlreadyAppliedRoi = null;
    }

    private void InitializeBase(Image<TColor, TDepth> source, IReadOnlyCollection<IPreprocessModel> preprocesses,
        RoiData roiData = null)
    {
        ArgumentNullException.ThrowIfNull(preprocesses);
        ArgumentNullException.ThrowIfNull(source);
        Source = source;
        // Missing ROI data means a rotation of 0.0. A rotation of -2.5 is compared by its
        // magnitude, 2.5, against RoiMaskUtilities.MinAllowedRotation. Below that limit Source
        // stays the given image; otherwise it is replaced by the rotated result.
        var rotation = roiData?.Rotation ?? 0.0;
        // Rotate original image (we are giving here possibility to crop or rotate image)
        Source = Math.Abs(rotation) < RoiMaskUtilities.MinAllowedRotation
            ? Source
            : GALMEZAImaging.ImageRotation(Source, rotation);
        Preprocesses = preprocesses;
        ApplicableRoiData = roiData;
        // Clears the previous result so a stale image is not read before the next PreprocessImage.
        ResultImage = null;
        Initialized = true;
    }

    /// <summary>
    ///     This method preprocesses single Image with multiple filter options
    /// </summary>
    public void PreprocessImage(IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        // Initialize must come first; an instance that was never initialized throws instead of
        // running on null inputs.
        if (!Initialized)
        {
            throw new InvalidOperationException("Processor is not properly initialized.");
        }

        ResultImage = GetPreprocessedImage(Source, Preprocesses, preprocessorServiceContainer, ApplicableRoiData,
            AlreadyAppliedRoi);
    }

    private static Image<TColor, TDepth> GetPreprocessedImage(Image<TColor, TDepth> source, IReadOnlyCollection<IPreprocessModel> preprocesses,
        IImagePreprocessorServiceContainer preprocessorServiceContainer, RoiData roiData = null, IRoiDefinition alreadyAppliedRoi = null)
    {
        // No ROI definitions falls back to the whole-image path; otherwise each ROI is processed separately.
        return roiData is null || !roiData.Definitions.Any()
            ? RunPreprocessOnWholeImage(source, preprocesses, preprocessorServiceContainer, alreadyAppliedRoi)
            : RunPreprocessOnRois(source, preprocesses, roiData, preprocessorServiceContainer);
    }

    /// <summary>
    /// Applies the preprocess chain to the whole source image (no ROI search).
    /// Used when no ROI definitions are given.
    /// </summary>
    private static Image<TColor, TDepth> RunPreprocessOnWholeImage(
        Image<TColor, TDepth> source,
        IReadOnlyCollection<IPreprocessModel> preprocesses,
        IImagePreprocessorServiceContainer preprocessorServiceContainer,
        IRoiDefinition associatedRoi = null)
    {
        // The associated ROI travels with the whole image, so every step receives it as roi; with
        // the plain overloads it is null.
        var wholeImageModel = new ImageRoiModel<TColor, TDepth>(associatedRoi, source);
        return RoiMethodPreprocess(wholeImageModel, preprocesses, preprocessorServiceContainer);
    }

    /// <summary>
    /// Preprocessing for regions-of-interest: takes an ROI-only copy of the source per ROI, applies the preprocess
    /// chain on each copy in parallel and merges the processed results back into an image of the original size.
    /// </summary>
    private static Image<TColor, TDepth> RunPreprocessOnRois(
        Image<TColor, TDepth> source,
        IReadOnlyCollection<IPreprocessModel> preprocesses,
        RoiData roiData,
        IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        // Taken before any cropping. It is passed, together with the ROI data's offset, into each
        // CroppedRoiModel for the merge.
        var originalImageSize = source.Size;
        var fiducialOffset = roiData.Offset;

        // Guards this method on its own, although GetPreprocessedImage already routes empty
        // definition lists to the whole-image path.
        if (!roiData.Definitions.Any())
        {
            throw new InvalidOperationException("Roi definition list is empty.");
        }

        // Checked up front, so a null definition fails the whole call before any cropping or
        // parallel work starts.
        if (roiData.Definitions.Any(x => x is null))
        {
            throw new InvalidOperationException("At least one roi is null.");
        }

        var roiDefinitions = roiData.Definitions.ToList();

        // One manager over the source, disposed when the method returns; each SetNewRoi moves it
        // to the next definition before that ROI's copy is taken.
        using var roiManager = new ImageRoiManager<TColor, TDepth>(source, generateCopy: true);

        // Collect each ROI's cropped copy and its independent preprocess list sequentially
        // (roiManager walks shared state). The actual preprocessing then fans out in parallel below.
        var roiModelList = new List<ImageRoiModel<TColor, TDepth>>();
        var preprocessesList = new List<List<IPreprocessModel>>();
        foreach (var roiDefinition in roiDefinitions)
        {
            roiManager.SetNewRoi(roiDefinition, offset: fiducialOffset);
            var roiOnlyCopy = roiManager.GetRoiOnlyCopy(); // bbox-cropped sub-image
            roiModelList.Add(new ImageRoiModel<TColor, TDepth>(roiDefinition, roiOnlyCopy));
            // Each ROI gets its own clone of every step model in the original order, so the
            // parallel chains never share a preprocess model instance.
            preprocessesList.Add(preprocesses
                .Select(s => s.Clone() as IPreprocessModel)
                .ToList());
        }

        // Indexed like roiDefinitions, so each parallel iteration writes only its own slot and the
        // results keep ROI order.
        var preprocessedImageArray = new ICroppedRoiModel<TColor, TDepth>[roiDefinitions.Count];

        // MaxDegreeOfParallelism caps concurrency; preserved so memory does not blow up on multi-ROI images.
        Parallel.For(0, roiDefinitions.Count, _preprocessingParallelOptions, index =>
        {
            // Exceptions are caught per ROI so the other iterations still finish; a failed ROI
            // leaves its slot null.
            try
            {
                var roiSourceModel = roiModelList[index];
                var preprocessingChangeList = preprocessesList[index];

                var preprocessedRoiImage = RoiMethodPreprocess(roiSourceModel, preprocessingChangeList,
                    preprocessorServiceContainer);

                preprocessedImageArray[index] = new CroppedRoiModel<TColor, TDepth>(
                    preprocessedRoiImage, roiSourceModel.Roi, originalImageSize, fiducialOffset);
            }
            catch (Exception e)
            {
                Log.Error(e, "An error occurred preprocessing roi with index {Index}.", index);
            }
        });

        // With 4 ROIs and one failure, 3 non-null results remain. The counts then differ and the
        // call throws, so a partial merge never happens.
        var processedRoiResults = preprocessedImageArray.Where(p => p is not null).ToList();

        if (processedRoiResults.Count != roiDefinitions.Count)
        {
            throw new InvalidOperationException("One or more ROIs failed during preprocessing");
        }

        // Merges the processed ROIs using the ROI data's mask-application setting, with the
        // original source passed in as well.
        return BitmapMergeUtilities.MergeProcessedRoiResultsImage<TColor, TDepth>(processedRoiResults,
            roiData.MaskAplication, source);
    }

    /// <summary>
    /// Runs the ordered preprocess list on a single ROI image model. Each step uses the incoming Mat directly.
    /// </summary>
    private static Image<TColor, TDepth> RoiMethodPreprocess(
        ImageRoiModel<TColor, TDepth> roiSourceModel,
        IReadOnlyCollection<IPreprocessModel> preprocesses,
        IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        // With no steps the input image itself is returned, not a copy, so on the whole-image path
        // ResultImage is the same instance as Source.
        if (preprocesses.Count == 0)
        {
            // Identity: nothing to apply, so return model.Image directly.
            return roiSourceModel.Image;
        }

        // Starts from the image's Mat. Each loop pass replaces it with that step's ResultMat, so
        // step N+1 consumes the output of step N.
        Mat imageToProcessor = roiSourceModel.Image.Mat;
        var applicableRoi = roiSourceModel.Roi;

        foreach (var processBase in preprocesses)
        {
            imageToProcessor = NewPreprocessImage(imageToProcessor, processBase,
                preprocessorServiceContainer, applicableRoi);
        }

        // tryShareData: false makes the returned image hold its own pixel data rather than wrap
        // the last step's Mat.
        return imageToProcessor.ToImage<TColor, TDepth>(tryShareData: false);
    }

    private static Mat NewPreprocessImage(Mat source, IPreprocessModel singlePreprocess,
        IImagePreprocessorServiceContainer preprocessorServiceContainer, IRoiDefinition applicatedRoi = null)
    {
        // A fresh processor per step: the catalog builds and initializes it for this step's type
        // with the current Mat, the services and the ROI.
        var processor = PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(source, singlePreprocess,
            preprocessorServiceContainer, applicatedRoi);

        // Runs the step and takes its ResultMat, which becomes the next step's source.
        processor.PreprocessImage();
        return processor.ResultMat;
    }
}
