/*
 * Maps each preprocessing type to a preprocessor and parameter class, and serves the inherited
 * catalog base with per-type parameter lists, parameter update rules and database access hooks.
 * One static registration list feeds two things: a dictionary of model data keyed by type, and a
 * parameter catalog built from each entry's ParameterCatalog. Static helpers use those lookups to
 * build detached preprocess models and entity graphs filled with default or caller-supplied
 * values, and to create initialized image preprocessors. Each type may be registered only once,
 * because the dictionary is built with ToDictionary during type initialization and would throw on
 * a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.ImagePreprocessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.DB.Services;

namespace GALMEZA.Vision.Core.Helpers
{
    /// <summary>
    /// Platform analyzers flag calls to this class from code that is not marked as Windows-only.
    /// </summary>
    [SupportedOSPlatform("Windows")]
    public class PreprocessVisionDbCatalog : SingleVisionDbCatalogBase<PreprocessMethod, PreprocessParameter, PreprocessParamValue, PreprocessType>
    {
        #region Constants

        /// <summary>
        /// These names are the old parameter names that the update rules read as source values. The
        /// comparison and math-operation rules both rely on the name "value".
        /// </summary>
        private static readonly String _comparisonOldValue = "value";
        private static readonly String _mathOperationOldValue = "value";
        /// <summary>
        /// This is the old AdvancedMorphological parameter name. Its Secondary-source value is
        /// inverted to produce the new applyCanny parameter.
        /// </summary>
        private static readonly String _advancedMorphologicalOldIsPreprocessed = "isPreprocessed"; 

        #endregion //Constants

        #region Static Parameters

        /// <summary>
        /// Contains all the predefined <see cref="IPreprocessTypeModelData"/> available
        /// </summary>
        protected static readonly IEnumerable<IPreprocessTypeModelData> PreprocessModelDataStatic = new List<IPreprocessTypeModelData>
        {
            new PreprocessTypeModelData<ExtractPlanePreprocessor, ExtractPlaneParameters>(PreprocessType.ExtractPlane),
            new PreprocessTypeModelData<GrayscaleImagePreprocessor, GrayscalePreprocessParameters>(PreprocessType.Grayscale),
            new PreprocessTypeModelData<BinarizationPreprocessor, BinarizeParameters>(PreprocessType.BinaryInvertImage),
            new PreprocessTypeModelData<BCGpreprocessor, BCGparameters>(PreprocessType.BrightnessContrastGamma),
            new PreprocessTypeModelData<DenoisePreprocessor, DenoiseParameters>(PreprocessType.Denoise),
            new PreprocessTypeModelData<MorphologicalPreprocessor, MorphologicalParameters>(PreprocessType.Morphological),
            new PreprocessTypeModelData<BitwisePreprocessor, BitwiseParameters>(PreprocessType.Bitwise),
            new PreprocessTypeModelData<ComparisonPreprocessor, ComparisonPreprocesParameters>(PreprocessType.Comparison),
            new PreprocessTypeModelData<MathOperationPreprocessor, MathOperationParameters>(PreprocessType.MathOperation),
            new PreprocessTypeModelData<AdvancedMorphologicalPreprocessor, AdvancedMorphologicalParameters>(PreprocessType.AdvancedMorphological),
            new PreprocessTypeModelData<EdgeDetectionPreprocessor, EdgeDetectionPreprocessParameters>(PreprocessType.EdgeDetection),
            new PreprocessTypeModelData<ImageTransformPreprocessor, ImageTransformParameters>(PreprocessType.Transform),
            new PreprocessTypeModelData<SharpenImagePreprocessor, SharpenImageParameters>(PreprocessType.SharpenImage),
            new PreprocessTypeModelData<HistogramEqualizationProcessor, HistogramEqualizationParameters>(PreprocessType.HistogramEqualization),
            new PreprocessTypeModelData<BCGperChannelPreprocessor, BCGperChannelParameters>(PreprocessType.BCGperChannel),
            new PreprocessTypeModelData<ColorThresholdPreprocessor, ColorThresholdParameters>(PreprocessType.ColorThreshold),
            new PreprocessTypeModelData<GrayThresholdPreprocessor, GrayThresholdParameters>(PreprocessType.Threshold),
            new PreprocessTypeModelData<ThinningPreprocessor, ThinningParameters>(PreprocessType.Thinning),
            new PreprocessTypeModelData<LocalVarianceThresholdPreprocessor, LocalVarianceThresholdParameters>(PreprocessType.LocalVariance),
            new PreprocessTypeModelData<ContrastAndGammaCorrectionPreprocessor, ContrastAndGammaCorrectionParameters>(PreprocessType.ContrastAndGammaCorrection),
            new PreprocessTypeModelData<ContrastAndGammaCorrectionPerChannelPreprocessor, ContrastAndGammaCorrectionPerChannelParameters>(PreprocessType.ContrastAndGammaCorrectionPerChannel),
            new PreprocessTypeModelData<NormalizationPreprocessor, NormalizationPreprocessParameters>(PreprocessType.Normalization),
            new PreprocessTypeModelData<HysteresisThresholdPreprocessor, HysterisisThresholdParameters>(PreprocessType.HysteresisThreshold),
            new PreprocessTypeModelData<AdaptiveThresholdPreprocessor, AdaptiveThresholdParameters>(PreprocessType.AdaptiveThreshold),
            new PreprocessTypeModelData<AdaptvieHistogramEqualizationPreprocessor, AdaptiveHistogramEqualizationParameters>(PreprocessType.AdaptiveHistogramEqualization),
            new PreprocessTypeModelData<SkewCorrectionPreprocessor, SkewCorrectionParameters>(PreprocessType.SkewCorrection),
            new PreprocessTypeModelData<UnsharpMaskingPreprocessor, UnsharpMaskingParameters>(PreprocessType.UnsharpMasking),
            new PreprocessTypeModelData<AdaptiveDenoisePreprocessor, AdaptiveDenoiseParameters>(PreprocessType.AdaptiveDenoise),
            new PreprocessTypeModelData<BilateralDenoisePreprocessor, BilateralDenoiseParameters>(PreprocessType.BilateralDenoise),
            new PreprocessTypeModelData<DctDenoisePreprocessor, DctDenoiseParameters>(PreprocessType.DctDenoise)
        };

        /// <summary>
        /// All data about the Preprocess methods, indexed by <see cref="PreprocessType"/>
        /// </summary>
        protected static readonly Dictionary<PreprocessType, IPreprocessTypeModelData> ProcessModelDataDicStatic = PreprocessModelDataStatic.ToDictionary(k => k.PreprocessType, v => v);

        #endregion //Statics

        /// <summary>
        /// Nothing runs here. The instance catalogs come from the initializers of
        /// MethodParamCatalog and MethodParamUpdateCatalog, which copy from the static members.
        /// </summary>
        public PreprocessVisionDbCatalog()
        {

        }

        #region MonitorBase Overrides

        /// <summary>
        /// This is every PreprocessType value except None and Paste, and a new list is built on
        /// each access. It is computed from the enum, not from the registration list, so a newly
        /// added enum value shows up here whether or not it is registered.
        /// </summary>
        public override IEnumerable<PreprocessType> MethodTypes =>
            Enum.GetValues<PreprocessType>().Except(new List<PreprocessType> {PreprocessType.None, PreprocessType.Paste}).ToList();

        #endregion //MonitorBase Overrides

        #region SingleVisionDbCatalogBase<TPmethod,TPparam,TPparamVal,TPmethodType> Members

        /// <summary>
        /// This builds a new dictionary from the registration list on every access. Callers in this
        /// class only read from it.
        /// </summary>
        public static Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> MethodParamCatalogStatic =>
            PreprocessModelDataStatic.ToDictionary(k => k.PreprocessType, v => v.ParameterCatalog);

        /// <summary>
        /// The initializer runs once for each instance, so an instance keeps the dictionary it was
        /// built with unless an init assignment replaces it.
        /// </summary>
        protected override Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> MethodParamCatalog { get; init; } = MethodParamCatalogStatic;

        /// <summary>
        /// This should only be used if database parameters need to be updated, for example, after refactoring.
        /// Contains instructions for updating stored parameters when the base list is updated in code.
        /// </summary>
        protected static IEnumerable<RequestUpdateData> MethodParamUpdateCatalogStatic =>
            new List<RequestUpdateData>
            {
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.BinaryInvertImage,
                        "useOptimalThreshold",
                        null,
                        "threshold"),
                    destValue: new("threshold", ParamValueSourceType.Primary, "useOptimalThreshold",
                        ParamValueDestType.Primary,
                        (valueStr) => valueStr.TryParse(out int val)
                            ? val == 0
                            : false)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.AdvancedMorphological,
                        "applyCanny",
                        _advancedMorphologicalOldIsPreprocessed,
                        null),
                     destValue: new(_advancedMorphologicalOldIsPreprocessed, ParamValueSourceType.Secondary, "applyCanny",
                        ParamValueDestType.Primary,
                        (valueStr) => valueStr.TryParse(out bool val)
                            ? !val
                            : false)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.Comparison,
                        nameof(ComparisonPreprocesParameters.Red),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_comparisonOldValue, ParamValueSourceType.Secondary, nameof(ComparisonPreprocesParameters.Red),
                        ParamValueDestType.Primary)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.Comparison,
                        nameof(ComparisonPreprocesParameters.Green),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_comparisonOldValue, ParamValueSourceType.Secondary, nameof(ComparisonPreprocesParameters.Green),
                        ParamValueDestType.Primary)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.Comparison,
                        nameof(ComparisonPreprocesParameters.Blue),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_comparisonOldValue, ParamValueSourceType.Secondary, nameof(ComparisonPreprocesParameters.Blue),
                        ParamValueDestType.Primary)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.MathOperation,
                        nameof(MathOperationParameters.Red),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_mathOperationOldValue, ParamValueSourceType.Secondary, nameof(MathOperationParameters.Red),
                        ParamValueDestType.Primary)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.MathOperation,
                        nameof(MathOperationParameters.Green),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_mathOperationOldValue, ParamValueSourceType.Secondary, nameof(MathOperationParameters.Green),
                        ParamValueDestType.Primary)),
                new (key: ParameterUpdateRequestKey.CreateNewParameterRequest(
                        PreprocessType.MathOperation,
                        nameof(MathOperationParameters.Blue),
                        _mathOperationOldValue,
                        null),
                     destValue: new(_mathOperationOldValue, ParamValueSourceType.Secondary, nameof(MathOperationParameters.Blue),
                        ParamValueDestType.Primary))
            };

        /// <summary>
        /// The update rules are grouped by the method type of each request key, giving one list per
        /// type. Each rule fills a new parameter from an old stored value. For BinaryInvertImage,
        /// useOptimalThreshold comes from threshold: "0" gives true, any other integer gives false,
        /// and unparsable text gives false. For AdvancedMorphological, applyCanny is the negation
        /// of the old value: "true" gives false, "false" gives true, and unparsable text gives
        /// false. The Comparison and MathOperation Red, Green and Blue rules copy the old value
        /// with no converter.
        /// </summary>
        protected override Dictionary<PreprocessType, List<RequestUpdateData>> MethodParamUpdateCatalog { get; init; } = MethodParamUpdateCatalogStatic.ToListDictionary((o) => o.Key.MethodType);

        /// <summary>
        /// The base class reaches the static catalog through this hook, without depending on the
        /// instance copy.
        /// </summary>
        protected override Dictionary<PreprocessType, IReadOnlyCollection<ParameterBase>> GetMethodParamCatalogStatic()
            => MethodParamCatalogStatic;

        /// <summary>
        /// The property creates a fresh list of update requests on every call, so the returned
        /// rules are never shared between callers.
        /// </summary>
        protected override IEnumerable<RequestUpdateData> GetMethodParamUpdateCatalogStatic()
            => MethodParamUpdateCatalogStatic;

        /// <summary>
        /// Parameter values are keyed by the preprocess they belong to, so all values of one
        /// preprocess share the same key.
        /// </summary>
        protected override int GenerateParamValueKey(PreprocessParamValue parameter)
            => parameter.PreprocessId;

        /// <summary>
        /// This returns the navigation collection as it is. Its contents depend on whether
        /// LoadMethodParametersFromCtx has already filled it.
        /// </summary>
        protected override ICollection<PreprocessParameter> GetParametersFromMethod(PreprocessMethod method)
            => method.PreprocessParameters;

        /// <summary>
        /// This returns the values collection as it is. LoadParamValuesFromCtx is the hook that
        /// fills it from the database.
        /// </summary>
        protected override ICollection<PreprocessParamValue> GetParameterValuesFromMethodParam(PreprocessParameter methodParam)
            => methodParam.PreprocessParamValues;

        /// <summary>
        /// This is explicit loading through the context entry: it queries the database for the
        /// method's parameters and fills the navigation collection.
        /// </summary>
        protected override void LoadMethodParametersFromCtx(VDatabaseService context, PreprocessMethod pMethod)
            => context.Entry(pMethod).Collection(pm => pm.PreprocessParameters).Load();

        /// <summary>
        /// The same explicit-loading pattern, applied to one parameter's stored values.
        /// </summary>
        protected override void LoadParamValuesFromCtx(VDatabaseService context, PreprocessParameter parameter)
            => context.Entry(parameter).Collection(pparam => pparam.PreprocessParamValues).Load();

        /// <summary>
        /// Creating the method entity is left to the database service. This hook only chooses the
        /// preprocess-specific call.
        /// </summary>
        protected override PreprocessMethod CreateMethodInCtx(VDatabaseService context, PreprocessType pmethodType)
            => context.CreatePreprocessMethod(pmethodType);

        /// <summary>
        /// This passes the catalog parameters that the base class found missing to the database
        /// service, which creates them for the given method.
        /// </summary>
        protected override IEnumerable<PreprocessParameter> CreateNewParametersInCtx(VDatabaseService context, PreprocessMethod pMethod, List<ParameterBase> paramsToUpload)
            => context.CreatePreprocessParameters(pMethod, paramsToUpload);

        /// <summary>
        /// This builds a detached model with one value per catalog parameter, in Position order. A
        /// caller value whose name matches a parameter is converted to a string. Every other
        /// parameter gets its catalog initial value, and names that match no parameter are ignored.
        /// For a catalog [A, B] and explicit values {"A": 5}, the result is [converted 5, initial
        /// value of B].
        /// </summary>
        public static IPreprocessModel GeneratePreprocessModel(PreprocessType preprocessType, Dictionary<String, Object>? explicitParamValues = null)
        {
            var parameterBase = GetAssociatedParameterBase(preprocessType);

            //Generates a temporary model
            List<PreprocessParamValue> preprocessParamValues = new List<PreprocessParamValue>();
            foreach (var parameter in parameterBase)
            {
                // When explicitParamValues is null, every parameter falls back to its initial
                // value. Name matching uses the dictionary's own key comparer.
                var initialValue = explicitParamValues != null && explicitParamValues.TryGetValue(parameter.Name, out var value)
                    ? ConvertParamValueToString(value, parameter.DataType)
                    : ParameterBase.GetParameterInitialValue(parameter);
                // The value carries no reference to its parameter, so the Position-sorted list
                // order is the only thing that pairs each value with its parameter.
                preprocessParamValues.Add(new PreprocessParamValue(0, 0, initialValue));           
            }
            IPreprocessModel tempModel = new PreprocessSingleModel(preprocessType, preprocessParamValues);

            return tempModel;
        }

        /// <summary>
        /// This builds an unsaved Preprocess graph: a method with catalog parameters, plus one
        /// value per parameter that is linked to both the parameter and the preprocess. Explicit
        /// values are matched by name, exactly as in GeneratePreprocessModel.
        /// </summary>
        public static Preprocess GeneratePreprocess(PreprocessType preprocessType, Boolean isFiducial, Dictionary<String, Object>? explicitParamValues = null, int position = 0)
        {
            var parameterBase = GetAssociatedParameterBase(preprocessType);

            //Generates a temporary method
            PreprocessMethod methodCm = new PreprocessMethod
            {
                Type = preprocessType,
                PreprocessParameters = new List<PreprocessParameter>()
            };
            foreach (var parameter in parameterBase)
            {
                // The method has not been saved, so methodCm.Id is whatever a freshly constructed
                // PreprocessMethod holds.
                methodCm.PreprocessParameters.Add(new PreprocessParameter(parameter, methodCm.Id));
            }

            // A generated preprocess starts enabled, at the position the caller gives (0 by
            // default).
            var preprocessCm = new Preprocess
            {
                IsEnabled = true,
                Position = position,
                IsFiducial = isFiducial,
                PreprocessMethod = methodCm,
                PreprocessParamValues = new List<PreprocessParamValue>()
            };

            // The parameters were added to a List in catalog Position order, so the values are
            // created in the same order.
            foreach(var param in methodCm.PreprocessParameters)
            {
                var initialValue = explicitParamValues != null && explicitParamValues.TryGetValue(param.Name, out var value)
                    ? ConvertParamValueToString(value, param.DataType)
                    : ParameterBase.GetParameterInitialValue(param);
                // Both navigation properties are set, so the value can be reached from its
                // parameter and from its preprocess without a database round trip.
                preprocessCm.PreprocessParamValues.Add(new PreprocessParamValue(0, 0, initialValue) { PreprocessParameter = param, Preprocess = preprocessCm });
            }

            return preprocessCm;
        }

        /// <summary>
        /// This rejects types that cannot be generated and returns a sorted copy of the catalog.
        /// PreprocessType.None passes the Enum.IsDefined check but has no registration, so it fails
        /// the lookup and throws.
        /// </summary>
        private static IReadOnlyCollection<ParameterBase> GetAssociatedParameterBase(PreprocessType preprocessType)
        {
            // An integer cast to PreprocessType outside the enum's defined values is rejected
            // here, before any lookup.
            if (!Enum.IsDefined(typeof(PreprocessType), preprocessType))
                throw new ArgumentException($"Preprocess type '{preprocessType}' is not valid.", nameof(preprocessType));
            if (!MethodParamCatalogStatic.TryGetValue(preprocessType, out IReadOnlyCollection<ParameterBase>? parameterBase))
                throw new ArgumentException($"Could not get a valid parameter list for preprocess type '{preprocessType}'.");

            // OrderBy is stable, so parameters that share a Position keep their catalog order.
            // ToList returns a new list, so callers cannot change the catalog through it.
            return parameterBase.OrderBy(s => s.Position).ToList();
        }

        /// <summary>
        /// Keeping stored parameter values consistent with the method's parameters is left to the
        /// database service.
        /// </summary>
        protected override void EnsureCommonParametersConsistencyInCtx(VDatabaseService context, PreprocessMethod pMethod, List<PreprocessParameter> paramsToUpload)
            => context.EnsurePreprocessParamValues(pMethod, paramsToUpload);

        /// <summary>
        /// Both arguments are checked before the lookup. The model's PreprocessType then selects
        /// the registered entry, which creates the preprocessor for the source image and the
        /// optional ROI.
        /// </summary>
        public static IImagePreprocessor GenerateInitializedImagePreprocessor(Mat source, IPreprocessModel preprocessModel, IRoiDefinition? roi = null)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));

            if (preprocessModel is null)
                throw new ArgumentNullException(nameof(preprocessModel));

            IPreprocessTypeModelData preprocessModelData = GetPreprocessModel(preprocessModel.PreprocessType);

            return preprocessModelData.GenerateInitializedPreprocessor(source, preprocessModel, roi);
        }

        /// <summary>
        /// A missing registration throws InvalidOperationException instead of returning null. The
        /// dictionary is built once, during type initialization.
        /// </summary>
        public static IPreprocessTypeModelData GetPreprocessModel(PreprocessType preprocessType)
        {
            if (!ProcessModelDataDicStatic.TryGetValue(preprocessType, out IPreprocessTypeModelData? preprocessModelData))
                throw new InvalidOperationException($"Could not get any registered preprocess model of type '{preprocessType}'.");

            return preprocessModelData;
        }

        #endregion //SingleVisionDbCatalogBase<TPmethod,TPparam,TPparamVal,TPmethodType> Members
    }
}
