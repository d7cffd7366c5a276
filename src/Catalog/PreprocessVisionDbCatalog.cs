/*
 * Keeps a static registry that maps each PreprocessType to its preprocessor class, parameter
 * class, group and localized name/description, and turns it into this catalog's data. From that
 * registry it derives the parameter catalog per type and a fixed list of parameter-migration
 * requests. The instance overrides pass both, plus entity loading and creation hooks, to the
 * generic SingleVisionDbCatalogBase. The static helpers look up a registered entry by type to
 * build an initialized preprocessor, read display text or group, or build a model or a Preprocess
 * entity graph with default or explicit parameter values. Static fields initialize in textual
 * order, so the settings fields must stay above the registry, and the registry above the
 * dictionary built from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.ImagePreprocessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.DB.Services;
using GALMEZA.Databases.Models;
using GALMEZA.Vision.Core.Properties;
using Microsoft.EntityFrameworkCore;
using static GALMEZA.CommonModels.Parameter.ParameterBase;

namespace GALMEZA.Vision.Core.Catalog;

/// <summary>
/// The platform attribute makes the .NET platform analyzer warn when this class is used from code
/// not guarded for Windows.
/// </summary>
[SupportedOSPlatform("Windows")]
public class PreprocessVisionDbCatalog : SingleVisionDbCatalogBase<PreprocessMethod, PreprocessParameter, PreprocessParamValue, PreprocessType>
{
    #region Static Properties

    /// <summary>
    /// Enumerates the enum afresh on every access and returns a new list each time. A new enum
    /// member therefore shows up here automatically unless it is added to the exclusion list,
    /// whether or not it has a registry entry below.
    /// </summary>
    public override IEnumerable<PreprocessType> MethodTypes
    {
        // Undefined and ComparisonBackgroundMask are filtered out. ComparisonBackgroundMask also
        // has no entry in PreprocessModelDataStatic, so lookups for it would throw.
        get => Enum
            .GetValues<PreprocessType>()
            .Except([
                PreprocessType.Undefined,
                PreprocessType.ComparisonBackgroundMask
            ])
            .ToList();
    }

    /// <summary>
    /// Parameter definitions per type, projected from the registry. It is rebuilt on every access,
    /// so each call allocates a new dictionary. ToDictionary throws ArgumentException if two
    /// registry entries share a PreprocessType.
    /// </summary>
    public static Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> MethodParamCatalogStatic
    {
        get => PreprocessModelDataStatic.ToDictionary(k => k.PreprocessType, v => v.ParameterCatalog);
    }

    /// <summary>
    /// Instance copy of the per-type parameter definitions that the base class works from. It is
    /// init-only, so it cannot change after construction.
    /// </summary>
    protected override Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> MethodParamCatalog { get; init; }

    /// <summary>
    /// Migration rules for parameters that replaced older ones. Each entry pairs a key, naming the
    /// type, the parameter to create and the old parameter it derives from, with a value rule. The
    /// value rule says which stored value to read (old or current), which name it comes from, where
    /// to write, and an optional converter. Entries without a converter copy the string as it is.
    /// This is a property rather than a field, so the list is rebuilt per access. It also reads the
    /// _…OldValue fields lazily, which is why those can be declared further down.
    /// </summary>
    protected static IEnumerable<RequestUpdateData> MethodParamUpdateCatalogStatic
    {
        // BinarizeOTSU: the converter returns true only when the current "threshold" parses as
        // integer 0; "0" gives true, "128" gives false, and unparseable text gives false.
        // AdvancedMorphological: "applyCanny" is the negation of the old "isPreprocessed"; "true"
        // gives false, "false" gives true, and unparseable text gives false. Comparison and
        // MathOperation: the old single "value" is copied unchanged into Red, Green and Blue, so
        // all three channels start equal.
        get => new List<RequestUpdateData>
        {
            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.BinarizeOTSU, "useOptimalThreshold", null, "threshold"),
                new ParameterUpdateRequestValue("threshold", ParamValueSourceType.CurrentValue, "useOptimalThreshold", ParamValueDestType.CurrentValue,
                    (valueStr, _) => valueStr.TryParse<int>(out var isOptimal) ? isOptimal == 0 : false)),

            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.AdvancedMorphological, "applyCanny", _advancedMorphologicalOldIsPreprocessed),
                new ParameterUpdateRequestValue(_advancedMorphologicalOldIsPreprocessed, ParamValueSourceType.OldValue, "applyCanny", ParamValueDestType.CurrentValue,
                    (valueStr, _) => valueStr.TryParse<bool>(out var applyCanny) ? !applyCanny : false)),

            #region Replacing single value with per-channel values
            
            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.Comparison, "Red", _comparisonOldValue),
                new ParameterUpdateRequestValue(_comparisonOldValue, ParamValueSourceType.OldValue, "Red", ParamValueDestType.CurrentValue)),

            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.Comparison, "Green", _comparisonOldValue),
                new ParameterUpdateRequestValue(_comparisonOldValue, ParamValueSourceType.OldValue, "Green", ParamValueDestType.CurrentValue)),

            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.Comparison, "Blue", _comparisonOldValue),
                new ParameterUpdateRequestValue(_comparisonOldValue, ParamValueSourceType.OldValue, "Blue", ParamValueDestType.CurrentValue)),

            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.MathOperation, "Red", _mathOperationOldValue),
                new ParameterUpdateRequestValue(_mathOperationOldValue, ParamValueSourceType.OldValue, "Red", ParamValueDestType.CurrentValue)),
            
            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.MathOperation, "Green", _mathOperationOldValue),
                new ParameterUpdateRequestValue(_mathOperationOldValue, ParamValueSourceType.OldValue, "Green", ParamValueDestType.CurrentValue)),
            
            new (ParameterUpdateRequestKey.CreateNewParameterRequest(PreprocessType.MathOperation, "Blue", _mathOperationOldValue),
                new ParameterUpdateRequestValue(_mathOperationOldValue, ParamValueSourceType.OldValue, "Blue", ParamValueDestType.CurrentValue)),

            #endregion
        };
    }

    /// <summary>
    /// The same update requests grouped into a list per PreprocessType. Types without migrations
    /// may simply have no key.
    /// </summary>
    protected override Dictionary<PreprocessType, List<RequestUpdateData>> MethodParamUpdateCatalog { get; init; }

    #endregion

    #region .Ctors

    /// <summary>
    /// MethodParamCatalog and MethodParamUpdateCatalog have no initialiser here: the base constructor
    /// fills them from the static registry, then brings the database's catalogue up to date.
    /// </summary>
    public PreprocessVisionDbCatalog() { }

    #endregion

    #region Parameter Registry Abstract Existing Impl.

    /// <summary>
    /// Hands the base class the registry-derived catalog. Because MethodParamCatalogStatic
    /// rebuilds, each call gets a fresh dictionary.
    /// </summary>
    protected override Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> GetMethodParamCatalogStatic() => MethodParamCatalogStatic;

    /// <summary>
    /// Returns the entity's own navigation collection, not a copy, so anything the base class adds
    /// to it is tracked on the method entity.
    /// </summary>
    protected override ICollection<PreprocessParameter> GetParametersFromMethod(PreprocessMethod method) => method.PreprocessParameters;

    /// <summary>
    /// Like GetParametersFromMethod, it exposes the live navigation collection of parameter values.
    /// </summary>
    protected override ICollection<PreprocessParamValue> GetParameterValuesFromMethodParam(PreprocessParameter methodParam) => methodParam.PreprocessParamValues;

    /// <summary>
    /// Supplies the flat migration list that backs MethodParamUpdateCatalog.
    /// </summary>
    protected override IEnumerable<RequestUpdateData> GetMethodParamUpdateCatalogStatic() => MethodParamUpdateCatalogStatic;

    /// <summary>
    /// Keys a parameter value by the id of the preprocess that owns it, not by the parameter it
    /// belongs to.
    /// </summary>
    protected override int GenerateParamValueKey(PreprocessParamValue parameter) => parameter.PreprocessId;

    #endregion

    #region DB Method Impl

    /// <summary>
    /// Uses EF Core explicit loading: the collection is queried from the database and marked
    /// loaded. Only after this does GetParametersFromMethod see the stored rows of a tracked
    /// method.
    /// </summary>
    protected override void LoadMethodParametersFromCtx(VDatabaseService context, PreprocessMethod pMethod)
    {
        // Load() runs synchronously against the context, so it blocks until the query returns.
        context.Entry(pMethod).Collection(pm => pm.PreprocessParameters).Load();
    }

    /// <summary>
    /// Same explicit-loading pattern one level down, filling a parameter's stored values before
    /// GetParameterValuesFromMethodParam reads them.
    /// </summary>
    protected override void LoadParamValuesFromCtx(VDatabaseService context, PreprocessParameter parameter)
    {
        context.Entry(parameter).Collection(pparam => pparam.PreprocessParamValues).Load();
    }

    /// <summary>
    /// Creation is delegated to the database service, which owns how the new method row is built
    /// and tracked.
    /// </summary>
    protected override PreprocessMethod CreateMethodInCtx(VDatabaseService context, PreprocessType pmethodType)
    {
        return context.CreatePreprocessMethod(pmethodType);
    }

    /// <summary>
    /// Passes the parameter definitions still missing for this method to the service, which creates
    /// the matching parameter entities.
    /// </summary>
    protected override IEnumerable<PreprocessParameter> CreateNewParametersInCtx(VDatabaseService context, PreprocessMethod pMethod, List<ParameterBase> paramsToUpload)
    {
        return context.CreatePreprocessParameters(pMethod, paramsToUpload);
    }

    #endregion

    /// <summary>
    /// Old parameter name read by the Comparison migration rules in MethodParamUpdateCatalogStatic.
    /// </summary>
    private static readonly string _comparisonOldValue = "value";
    /// <summary>
    /// Old parameter name read by the MathOperation migration rules. It holds the same text as the
    /// Comparison one but is kept as its own field.
    /// </summary>
    private static readonly string _mathOperationOldValue = "value";
    /// <summary>
    /// Old parameter name whose inverted boolean seeds AdvancedMorphological "applyCanny".
    /// </summary>
    private static readonly string _advancedMorphologicalOldIsPreprocessed = "isPreprocessed";
    
    #region Old Settings
    
    /// <summary>
    /// Localized name/description pairs, one per registered type, read from resources at type
    /// initialization. They must stay declared above PreprocessModelDataStatic. Otherwise the
    /// registry would capture them while they are still null, and GetParameterSettings would throw
    /// for every type.
    /// </summary>
    protected static readonly ImagePreprocessorSettings ExtractPlaneSettings = new(Resource.PreprocessNameExtractPlane, Resource.PreprocessDescExtractPlane);
    protected static readonly ImagePreprocessorSettings GrayscaleSettings = new(Resource.PreprocessNameGrayscale, Resource.PreprocessDescGrayscale);
    protected static readonly ImagePreprocessorSettings BinarizeSettings = new(Resource.PreprocessNameBinarize, Resource.PreprocessDescBinarize);
    protected static readonly ImagePreprocessorSettings BCGSettings = new(Resource.PreprocessNameBCG, Resource.PreprocessDescBCG);
    protected static readonly ImagePreprocessorSettings DenoiseSettings = new(Resource.PreprocessNameDenoise, Resource.PreprocessDescDenoise);
    protected static readonly ImagePreprocessorSettings MorphologicalSettings = new(Resource.PreprocessNameMorphological, Resource.PreprocessDescMorphological);
    protected static readonly ImagePreprocessorSettings BitwiseSettings = new(Resource.PreprocessNameBitwise, Resource.PreprocessDescBitwise);
    protected static readonly ImagePreprocessorSettings ComparisonSettings = new(Resource.PreprocessNameComparison, Resource.PreprocessDescComparison);
    protected static readonly ImagePreprocessorSettings MathOperationSettings = new(Resource.PreprocessNameMathOperation, Resource.PreprocessDescMathOperation);
    protected static readonly ImagePreprocessorSettings AdvMorphoSettings = new(Resource.PreprocessNameAdvMorpho, Resource.PreprocessDescAdvMorpho);
    protected static readonly ImagePreprocessorSettings EdgeDetectionSettings = new(Resource.PreprocessNameEdgeDetection, Resource.PreprocessDescEdgeDetection);
    protected static readonly ImagePreprocessorSettings ImageTransformSettings = new(Resource.PreprocessNameImageTransform, Resource.PreprocessDescImageTransform);
    protected static readonly ImagePreprocessorSettings SharpenSettings = new(Resource.PreprocessNameSharpen, Resource.PreprocessDescSharpen);
    protected static readonly ImagePreprocessorSettings HistEqualizationSettings = new(Resource.PreprocessNameHistEqualization, Resource.PreprocessDescHistEqualization);
    protected static readonly ImagePreprocessorSettings BCGperChannelSettings = new(Resource.PreprocessNameBCGperChannel, Resource.PreprocessDescBCGPerChannel);
    protected static readonly ImagePreprocessorSettings ColorThresholdSettings = new(Resource.PreprocessNameColorThreshold, Resource.PreprocessDescColorThreshold);
    protected static readonly ImagePreprocessorSettings GrayThresholdSettings = new(Resource.PreprocessNameGrayThreshold, Resource.PreprocessDescGrayThreshold);
    protected static readonly ImagePreprocessorSettings ThinningSettings = new(Resource.PreprocessNameThinning, Resource.PreprocessDescThinning);
    protected static readonly ImagePreprocessorSettings LocalVarianceThresholdSettings = new(Resource.PreprocessNameLocalVarianceThreshold, Resource.PreprocessDescLocalVarianceThreshold);
    protected static readonly ImagePreprocessorSettings BCGLegacySettings = new(Resource.PreprocessNameBCGLegacy, Resource.PreprocessDescBCGLegacy);
    protected static readonly ImagePreprocessorSettings BCGPerChannelLegacySettings = new(Resource.PreprocessNameBCGPerChannelLegacy, Resource.PreprocessDescBCGPerChannelLegacy);
    protected static readonly ImagePreprocessorSettings NormalizationSettings = new(Resource.PreprocessNameNormalization, Resource.PreprocessDescNormalization);
    protected static readonly ImagePreprocessorSettings HysteresisTresholdSettings = new(Resource.PreprocessNameHysteresisTreshold, Resource.PreprocessDescHysteresisThreshold);
    protected static readonly ImagePreprocessorSettings AdaptiveThresholdSettings = new(Resource.PreprocessNameAdaptiveThreshold, Resource.PreprocessDescAdaptiveThreshold);
    protected static readonly ImagePreprocessorSettings AdaptiveHistogramEqualizationSettings = new(Resource.PreprocessNameAdaptiveHistogramEqualization, Resource.PreprocessDescAdaptiveHistogramEqualization);
    protected static readonly ImagePreprocessorSettings SkewCorrectionSettings = new(Resource.PreprocessNameSkewCorrection, Resource.PreprocessDescSkewCorrection);
    protected static readonly ImagePreprocessorSettings UnsharpMaskingSettings = new(Resource.PreprocessNameUnsharpMasking, Resource.PreprocessDescUnsharpMasking);
    protected static readonly ImagePreprocessorSettings AdaptiveDenoiseSettings = new(Resource.PreprocessNameAdaptiveDenoise, Resource.PreprocessDescAdaptiveDenoise);
    protected static readonly ImagePreprocessorSettings BilateralDenoiseSettings = new(Resource.PreprocessNameBilateralDenoise, Resource.PreprocessDescBilateralDenoise);
    protected static readonly ImagePreprocessorSettings DctDenoiseSettings = new(Resource.PreprocessNameDctDenoise, Resource.PreprocessDescDctDenoise);
    protected static readonly ImagePreprocessorSettings RoundnessFilterSettings = new(Resource.PreprocessNameRoundnessFilter, Resource.PreprocessDescRoundnessFilter);
    protected static readonly ImagePreprocessorSettings ShapeFilterSettings = new(Resource.PreprocessNameShapeFilter, Resource.PreprocessDescShapeFilter);
    protected static readonly ImagePreprocessorSettings BlurredBackgroundRemovalSettings = new(Resource.PreprocessNameBlurredBackgroundRemoval, Resource.PreprocessDescBlurredBackgroundRemoval);
    protected static readonly ImagePreprocessorSettings StatisticalCannySettings = new(Resource.PreprocessNameStatisticalCanny, Resource.PreprocessDescStatisticalCanny);
    protected static readonly ImagePreprocessorSettings KmeansSettings = new(Resource.PreprocessNameKmeans, Resource.PreprocessDescKmeans);
    protected static readonly ImagePreprocessorSettings ColorFilteredBCGsettings = new(Resource.PreprocessNameColorFilteredBCG, Resource.PreprocessDescColorFilteredBCG);
    protected static readonly ImagePreprocessorSettings ColorFilteredHSVsettings = new(Resource.PreprocessNameColorFilteredHSV, Resource.PreprocessDescColorFilteredHSV);

    #endregion

    #region Of New Preprocess-related type Implementation Registration 

    /// <summary>
    /// The single source of truth for the rest of the class: each entry binds a PreprocessType to
    /// its preprocessor class and parameter class, a UI group and its settings. Some parameter
    /// classes are shared: both legacy brightness/contrast entries reuse BCGparameters and
    /// BCGperChannelParameters. ColorRange uses ColorFilteredHSVsettings. List order does not
    /// affect lookups. A duplicate type would make ToDictionary fail during static initialization,
    /// which surfaces as a TypeInitializationException on first use of the class.
    /// </summary>
    protected static readonly IEnumerable<IPreprocessTypeModelData> PreprocessModelDataStatic =
    [
        #region Image Channel Extraction

        new PreprocessTypeModelData<ExtractPlanePreprocessor, ExtractPlaneParameters>
        (PreprocessType.ExtractPlane, PreprocessGroupType.ImageConversion, ExtractPlaneSettings),

        #endregion

        #region Image Conversion

        new PreprocessTypeModelData<GrayscaleImagePreprocessor, GrayscalePreprocessParameters>
            (PreprocessType.GrayScale, PreprocessGroupType.ImageConversion, GrayscaleSettings),

        #endregion

        #region Image Threshold / Binarization

        new PreprocessTypeModelData<BinarizationPreprocessor, BinarizeParameters>
            (PreprocessType.BinarizeOTSU, PreprocessGroupType.ImageThreshold, BinarizeSettings),
        
        new PreprocessTypeModelData<ColorThresholdPreprocessor, ColorThresholdParameters>
            (PreprocessType.ColorThreshold, PreprocessGroupType.ImageThreshold, ColorThresholdSettings),
        
        new PreprocessTypeModelData<GrayThresholdPreprocessor, GrayThresholdParameters>
            (PreprocessType.GrayThreshold, PreprocessGroupType.ImageThreshold, GrayThresholdSettings),
        
        new PreprocessTypeModelData<LocalVarianceThresholdPreprocessor, LocalVarianceThresholdParameters>
            (PreprocessType.VarianceThreshold, PreprocessGroupType.ImageThreshold, LocalVarianceThresholdSettings),

        new PreprocessTypeModelData<HysteresisThresholdPreprocessor, HysterisisThresholdParameters>
            (PreprocessType.HysteresisTreshold, PreprocessGroupType.ImageThreshold, HysteresisTresholdSettings),

        new PreprocessTypeModelData<AdaptiveThresholdPreprocessor, AdaptiveThresholdParameters>
            (PreprocessType.AdaptiveTreshold, PreprocessGroupType.ImageThreshold, AdaptiveThresholdSettings),

        #endregion

        #region Image Noise Removal

        new PreprocessTypeModelData<DenoisePreprocessor, DenoiseParameters>
            (PreprocessType.Denoise, PreprocessGroupType.ImageDenoise, DenoiseSettings),

        new PreprocessTypeModelData<AdaptiveDenoisePreprocessor, AdaptiveDenoiseParameters>
            (PreprocessType.AdaptiveDenoise, PreprocessGroupType.ImageDenoise, AdaptiveDenoiseSettings),
        
        new PreprocessTypeModelData<BilateralDenoisePreprocessor, BilateralDenoiseParameters>
            (PreprocessType.BilateralDenoise, PreprocessGroupType.ImageDenoise, BilateralDenoiseSettings),
        
        new PreprocessTypeModelData<DctDenoisePreprocessor, DctDenoiseParameters>
            (PreprocessType.DCTDenoise, PreprocessGroupType.ImageDenoise, DctDenoiseSettings),

        #endregion

        #region Image Sharpen

        new PreprocessTypeModelData<SharpenImagePreprocessor, SharpenImageParameters>
            (PreprocessType.Sharpen, PreprocessGroupType.ImageSharpen, SharpenSettings),
        
        new PreprocessTypeModelData<UnsharpMaskingPreprocessor, UnsharpMaskingParameters>
            (PreprocessType.UnsharpMask, PreprocessGroupType.ImageSharpen, UnsharpMaskingSettings),

        new PreprocessTypeModelData<BlurredBackgroundRemovalPreprocessor, BlurredBackgroundRemovalParameters>
            (PreprocessType.BlurredBackgroundRemoval, PreprocessGroupType.ImageSharpen, BlurredBackgroundRemovalSettings),

        #endregion

        #region Image Bitwise operation

        new PreprocessTypeModelData<BitwisePreprocessor, BitwiseParameters>
            (PreprocessType.Bitwise, PreprocessGroupType.ImageBitwiseOperation, BitwiseSettings),
        
        new PreprocessTypeModelData<ComparisonPreprocessor, ComparisonPreprocessParameters>
            (PreprocessType.Comparison, PreprocessGroupType.ImageBitwiseOperation, ComparisonSettings),
        
        new PreprocessTypeModelData<MathOperationPreprocessor, MathOperationParameters>
            (PreprocessType.MathOperation, PreprocessGroupType.ImageBitwiseOperation, MathOperationSettings),

        #endregion

        #region Image Morphological
        new PreprocessTypeModelData<MorphologicalPreprocessor, MorphologicalParameters>
            (PreprocessType.Morphological, PreprocessGroupType.ImageMorphology, MorphologicalSettings),

        new PreprocessTypeModelData<AdvancedMorphologicalPreprocessor, AdvancedMorphologicalParameters>
            (PreprocessType.AdvancedMorphological, PreprocessGroupType.ImageMorphology, AdvMorphoSettings),

        new PreprocessTypeModelData<ImageTransformPreprocessor, ImageTransformParameters>
            (PreprocessType.ImageTransform, PreprocessGroupType.ImageMorphology, ImageTransformSettings),

        new PreprocessTypeModelData<ThinningPreprocessor, ThinningParameters>
            (PreprocessType.Thinning, PreprocessGroupType.ImageMorphology, ThinningSettings),

        new PreprocessTypeModelData<SkewCorrectionPreprocessor, SkewCorrectionParameters>
            (PreprocessType.SkewCorrection, PreprocessGroupType.ImageMorphology, SkewCorrectionSettings),

        #endregion

        #region Image Edge Detection

        new PreprocessTypeModelData<EdgeDetectionPreprocessor, EdgeDetectionPreprocessParameters>
            (PreprocessType.EdgeDetection, PreprocessGroupType.ImageEdgeDetection, EdgeDetectionSettings),
        
        new PreprocessTypeModelData<StatisticalCannyPreprocessor, StatisticalCannyParameters>
            (PreprocessType.StatisticalCanny, PreprocessGroupType.ImageEdgeDetection, StatisticalCannySettings),

        #endregion

        #region Color Image Processing

        new PreprocessTypeModelData<BCGpreprocessor, BCGparameters>
            (PreprocessType.BCG, PreprocessGroupType.ImageColorProcessing, BCGSettings),
        
        new PreprocessTypeModelData<BCGperChannelPreprocessor, BCGperChannelParameters>
            (PreprocessType.BCGperChannel, PreprocessGroupType.ImageColorProcessing, BCGperChannelSettings),
        
        new PreprocessTypeModelData<BrightnessAndContrastCorrectionPreprocessor, BCGparameters>
            (PreprocessType.BrightnessAndContrastCorrection, PreprocessGroupType.ImageColorProcessingLegacy, BCGLegacySettings),
        
        new PreprocessTypeModelData<BrightnessAndContrastCorrectionPerChannelPreprocessor, BCGperChannelParameters>
            (PreprocessType.BrightnessAndContrastCorrectionPerChannel, PreprocessGroupType.ImageColorProcessingLegacy, BCGPerChannelLegacySettings),
        
        new PreprocessTypeModelData<ColorFilteredBCGpreprocessor, ColorFilteredBCGparameters>
            (PreprocessType.ColorFilteredBCG, PreprocessGroupType.ImageColorFiltering, ColorFilteredBCGsettings),
        
        new PreprocessTypeModelData<KmeansPreprocessor, KmeansPreprocessParameters>
            (PreprocessType.Kmeans, PreprocessGroupType.ImageColorFiltering, KmeansSettings),
        
        new PreprocessTypeModelData<ColorRangePreprocessor, ColorRangeParameters>
            (PreprocessType.ColorRange, PreprocessGroupType.ImageColorFiltering, ColorFilteredHSVsettings),

        #endregion

        #region Feature Filtering

        new PreprocessTypeModelData<RoundnessFilterPreprocessor, RoundnessFilterParameters>
            (PreprocessType.RoundnessFilter, PreprocessGroupType.FeatureFiltering, RoundnessFilterSettings),

        new PreprocessTypeModelData<ShapeDetectorFilterPreprocessor, ShapeDetectorFilterParameters>
            (PreprocessType.ShapeFilter, PreprocessGroupType.FeatureFiltering, ShapeFilterSettings),

        #endregion

        #region Contrast Enhancement

        new PreprocessTypeModelData<HistogramEqualizationProcessor, HistogramEqualizationParameters>
            (PreprocessType.HistogramEqualization, PreprocessGroupType.ImageContrastEnhancement, HistEqualizationSettings),
        
        new PreprocessTypeModelData<AdaptiveHistogramEqualizationPreprocessor, AdaptiveHistogramEqualizationParameters>
            (PreprocessType.AdaptiveHistogramEqualization, PreprocessGroupType.ImageContrastEnhancement, AdaptiveHistogramEqualizationSettings),
        
        new PreprocessTypeModelData<NormalizationPreprocessor, NormalizationPreprocessParameters>
            (PreprocessType.Normalization, PreprocessGroupType.ImageContrastEnhancement, NormalizationSettings)

        #endregion
    ];

    /// <summary>
    /// Built once from the registry for constant-time lookups. It is declared after
    /// PreprocessModelDataStatic so that list already exists when this initializer runs.
    /// </summary>
    protected static readonly Dictionary<PreprocessType, IPreprocessTypeModelData> ProcessModelDataDicStatic =
        PreprocessModelDataStatic.ToDictionary(k => k.PreprocessType, v => v);

    #endregion

    /// <summary>
    /// Builds a ready-to-run preprocessor for one image. It checks the source and the model for
    /// null, picks the registry entry by the model's PreprocessType, and lets that entry construct
    /// and initialize the concrete preprocessor. The service container and ROI are passed through
    /// unchecked. A type with no registry entry throws InvalidOperationException from
    /// GetPreprocessModel.
    /// </summary>
    public static IImagePreprocessor GenerateInitializedImagePreprocessor(
        Mat source, IPreprocessModel preprocessModel, IImagePreprocessorServiceContainer preprocessorServiceContainer, IRoiDefinition? roi = null)
    {
        if (source is null) throw new ArgumentNullException(nameof(source));
        if (preprocessModel is null) throw new ArgumentNullException(nameof(preprocessModel));
        
        return GetPreprocessModel(preprocessModel.PreprocessType)
            .GenerateInitializedPreprocessor(source, preprocessModel, preprocessorServiceContainer, roi);
    }

    /// <summary>
    /// TryGetValue is used so that an unregistered type produces a message naming the type instead
    /// of a bare KeyNotFoundException.
    /// </summary>
    public static IPreprocessTypeModelData GetPreprocessModel(PreprocessType preprocessType)
    {
        if (!ProcessModelDataDicStatic.TryGetValue(preprocessType, out var model))
            throw new InvalidOperationException($"Could not get any registered preprocess model of type '{preprocessType}'.");

        return model;
    }

    /// <summary>
    /// Display name of a type. It throws if the type is unregistered or its settings are null.
    /// </summary>
    public static string GetPresentableProcessName(PreprocessType preprocessType)
    {
        return GetParameterSettings(preprocessType).PresentableName;
    }

    /// <summary>
    /// Display description, with the same failure cases as GetPresentableProcessName.
    /// </summary>
    public static string GetPresentableProcessDescription(PreprocessType preprocessType)
    {
        return GetParameterSettings(preprocessType).PresentableDescription;
    }

    /// <summary>
    /// The null check guards against a registry entry created without settings, for example one
    /// whose settings field was not yet initialized when the registry was built.
    /// </summary>
    public static ImagePreprocessorSettings GetParameterSettings(PreprocessType preprocessType)
    {
        var model = GetPreprocessModel(preprocessType);
        if (model.Settings is null) throw new InvalidOperationException($"Settings for process with type '{preprocessType}' is null.");

        return model.Settings;
    }

    /// <summary>
    /// UI group of a registered type. An unregistered type throws InvalidOperationException.
    /// </summary>
    public static PreprocessGroupType GetParameterGroupType(PreprocessType preprocessType) => GetPreprocessModel(preprocessType).GroupType;
    
    /// <summary>
    /// Builds an unsaved model with one value per parameter, in ascending Position order. An
    /// explicit value is used when its key matches a parameter name under the dictionary's own
    /// comparer. Keys that match no parameter are ignored. For example, { "threshold": 100 } gives
    /// threshold the text ConvertParamValueToString produces for 100 and its data type, and every
    /// other parameter gets its initial value.
    /// </summary>
    public static IPreprocessModel GeneratePreprocessModel(PreprocessType preprocessType, Dictionary<string, object>? explicitParamValues = null)
    {
        var parameters = GetAssociatedParameterBase(preprocessType);
        var paramValues = new List<PreprocessParamValue>();
        foreach (var parameter in parameters)
        {
            var value = explicitParamValues != null && explicitParamValues.TryGetValue(parameter.Name, out var vExplicit) 
                ? ConvertParamValueToString(vExplicit, parameter.DataType)
                : ParameterBase.GetParameterInitialValue(parameter);
            
            // The value carries only 0, 0 and the string, so nothing but its place in the list
            // ties it to its parameter. The Position ordering must therefore match whatever reads
            // the model.
            paramValues.Add(new PreprocessParamValue(0, 0, value));
        }
        
        return new PreprocessSingleModel(preprocessType, paramValues);
    }

    /// <summary>
    /// Builds an in-memory entity graph: a new method, its parameters in Position order, and a
    /// Preprocess that is enabled, at the given position and flagged fiducial as requested. Each
    /// parameter gets a value: explicit values are matched by parameter name and converted by data
    /// type, and the others take their initial value. Nothing is added to a context here.
    /// </summary>
    public static Preprocess GeneratePreprocess(
        PreprocessType preprocessType, bool isFiducial, Dictionary<string, object>? explicitParamValues = null, int position = 0)
    {
        var parameters = GetAssociatedParameterBase(preprocessType);
        var pMethod = new PreprocessMethod
        {
            Type = preprocessType,
            PreprocessParameters = new List<PreprocessParameter>()
        };
        foreach (var parameter in parameters)
        {
            // pMethod.Id is read before the method has been saved, so it holds whatever default
            // the entity starts with.
            pMethod.PreprocessParameters.Add(new PreprocessParameter(parameter, pMethod.Id));
        }
        
        var process = new Preprocess
        {
            IsEnabled = true,
            Position = position,
            IsFiducial = isFiducial,
            PreprocessMethod = pMethod,
            PreprocessParamValues = new List<PreprocessParamValue>()
        };
        // Enumerates the parameter entities just created, so value order follows the same Position
        // order.
        foreach (var param in pMethod.PreprocessParameters)
        {
            string value;
            if (explicitParamValues != null && explicitParamValues.TryGetValue(param.Name, out var vExplicit))
            {
                value = ConvertParamValueToString(vExplicit, param.DataType);
            }
            else
            {
                value = ParameterBase.GetParameterInitialValue(param);
            }

            // Both navigations are set, so the value is linked to its parameter and its preprocess
            // through object references even though the numeric ids passed in are 0.
            process.PreprocessParamValues.Add(new PreprocessParamValue(0, 0, value)
            {
                PreprocessParameter = param,
                Preprocess = process
            });
        }
        
        return process;
    }

    /// <summary>
    /// Shared by both generators. Enum.IsDefined rejects integers cast to PreprocessType that name
    /// no member. A defined type without a registry entry, such as Undefined or
    /// ComparisonBackgroundMask, fails at the second check. Both failures throw ArgumentException.
    /// </summary>
    private static IReadOnlyCollection<ParameterBase> GetAssociatedParameterBase(PreprocessType preprocessType)
    {
        if (!Enum.IsDefined(typeof(PreprocessType), preprocessType))
            throw new ArgumentException($"Preprocess type '{preprocessType}' is not valid.", nameof(preprocessType));

        if (!MethodParamCatalogStatic.TryGetValue(preprocessType, out var paramBase))
            throw new ArgumentException($"Could not get a valid parameter list for preprocess type '{preprocessType}'.");

        // OrderBy is stable, so parameters with equal Position keep their registry order. ToList
        // materializes a new list, so callers cannot change the catalog.
        return paramBase.OrderBy(s => s.Position).ToList();
    }

    #region Handle Backwards Compatibility

    /// <summary>
    /// Backward-compatibility hook: the database service reconciles stored parameter values of this
    /// method with the parameters being uploaded, so older preprocess rows are brought into line
    /// with the current parameter set.
    /// </summary>
    protected override void EnsureCommonParametersConsistencyInCtx(VDatabaseService context, PreprocessMethod pMethod, List<PreprocessParameter> paramsToUpload)
    {
        context.EnsurePreprocessParamValues(pMethod, paramsToUpload);
    }

    #endregion
}
