/*
 * Supplies the selectable options for byte-valued parameters whose value comes from an enum. A
 * static constructor builds two lookup tables, one for process parameters and one for preprocess
 * parameters. Each table maps an enum Type to a list of display-text and byte-value pairs. It then
 * builds two name indexes keyed by each type's short Name. FillParameterEnumOptions takes a
 * parameter's EnumSource string, the format GetEnumSource produces from a Type, and resolves it
 * through the index for the side chosen by whether the parameter is a PreprocessParameter. It then
 * stores the matching option list on the parameter. The tables are written only during static
 * construction and are only read afterwards.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Extensions;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.MVVM;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALMEZA.Vision.Core.Helpers
{
    /// <summary>
    /// All state sits in the four dictionaries below, which the static constructor populates before
    /// any member of the class runs.
    /// </summary>
    public static class ParameterCreatorHelper
    {
        /// <summary>
        /// Process-side table: maps an enum Type to the options offered for it, each pairing
        /// display text with the enum value cast to byte.
        /// </summary>
        private static readonly Dictionary<Type, List<ObjectWrapperModel>> _processParamTypeMapper;
        /// <summary>
        /// Preprocess-side counterpart of _processParamTypeMapper. The two sides are kept apart, so
        /// an enum registered on one side cannot be resolved for a parameter of the other.
        /// </summary>
        private static readonly Dictionary<Type, List<ObjectWrapperModel>> _preprocessParamTypeMapper;
        /// <summary>
        /// Maps a short type name (Type.Name, without namespace) to its Type for the process side,
        /// so "HoughMode" resolves to typeof(HoughMode).
        /// </summary>
        private static readonly Dictionary<string, Type> _processEnumTypeDictionary;
        /// <summary>
        /// Same index for the preprocess side. For the Emgu types the key is just "ThinningTypes"
        /// or "LocalBinarizationMethods".
        /// </summary>
        private static readonly Dictionary<string, Type> _preprocessEnumTypeDictionary;

        /// <summary>
        /// Runs once, before the class is first used, and the order of calls matters.
        /// FillProcessTypes and FillPreprocessTypes read the mappers' keys, so running them before
        /// the mappers are filled would leave the name indexes empty and every lookup would fail.
        /// An exception thrown here, such as a duplicate key from Dictionary.Add, surfaces as a
        /// TypeInitializationException and leaves the class unusable afterwards.
        /// </summary>
        static ParameterCreatorHelper()
        {
            // The fields are readonly, so they can be assigned only here; the Fill methods then
            // add entries to these same instances.
            _processParamTypeMapper = new Dictionary<Type, List<ObjectWrapperModel>>();
            _preprocessParamTypeMapper = new Dictionary<Type, List<ObjectWrapperModel>>();
            _processEnumTypeDictionary = new Dictionary<string, Type>();
            _preprocessEnumTypeDictionary = new Dictionary<string, Type>();

            FillProcessMapper();
            FillPreprocessMapper();
            FillProcessTypes();
            FillPreprocessTypes();
        }

        /// <summary>
        /// Indexes every preprocess enum by its short name. Dictionary.Add throws if two registered
        /// types share a Name, even when their namespaces differ. A new enum whose name matches an
        /// existing key on the same side would therefore break static construction.
        /// </summary>
        private static void FillPreprocessTypes()
        {
            foreach (Type type in _preprocessParamTypeMapper.Keys.ToList())
            {
                _preprocessEnumTypeDictionary.Add(type.Name, type);
            }
        }

        /// <summary>
        /// Process-side counterpart of FillPreprocessTypes, with the same rule on duplicate names.
        /// </summary>
        private static void FillProcessTypes()
        {
            foreach (Type type in _processParamTypeMapper.Keys.ToList())
            {
                _processEnumTypeDictionary.Add(type.Name, type);
            }
        }

        /// <summary>
        /// Registers the option lists for process-side enums. Display text comes from nameof, from
        /// Resource strings, or from literals such as "FAST" and "PmG1".
        /// </summary>
        private static void FillProcessMapper()
        {
            // Each entry carries the enum value cast to byte next to its text, so an entry's
            // position in the list is not its value.
            _processParamTypeMapper.Add(
                typeof(TemplateMatchNormedType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(nameof(TemplateMatchNormedType.Sqdiff), (byte)(TemplateMatchNormedType.Sqdiff)),
                    new ObjectWrapperModel(nameof(TemplateMatchNormedType.Ccorr), (byte)TemplateMatchNormedType.Ccorr),
                    new ObjectWrapperModel(nameof(TemplateMatchNormedType.Ccoeff), (byte)TemplateMatchNormedType.Ccoeff)
                });

            // Resource.Gradient is used both here for HoughMode.Gradient and for
            // MorphologicalOperations.Gradient, so changing that resource string changes both
            // labels.
            _processParamTypeMapper.Add(
                typeof(HoughMode),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Standard, (byte)HoughMode.Standard),
                    new ObjectWrapperModel(Resource.Probabilistic, (byte)HoughMode.Probabilistic),
                    new ObjectWrapperModel(Resource.MultiScale, (byte)HoughMode.MultiScale),
                    new ObjectWrapperModel(Resource.Gradient, (byte)HoughMode.Gradient),
                    new ObjectWrapperModel(Resource.GradientAlt, (byte)HoughMode.GradientAlt)
                });

            _processParamTypeMapper.Add(
                typeof(OcrMode),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(nameof(OcrMode.Lstm), (byte)OcrMode.Lstm),
                    new ObjectWrapperModel(nameof(OcrMode.Tesseract), (byte)OcrMode.Tesseract),
                    new ObjectWrapperModel(Resource.Combined, (byte)OcrMode.Combined)
                });

            _processParamTypeMapper.Add(
                typeof(OcrLanguage),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.English, (byte)OcrLanguage.English),
                    new ObjectWrapperModel(Resource.Spanish, (byte)OcrLanguage.Spanish)
                });

            _processParamTypeMapper.Add(
                typeof(BlobCountSweepMode),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.AcrossThenDown, (byte)BlobCountSweepMode.AcrossThenDown),
                    new ObjectWrapperModel(Resource.AcrossThenUp, (byte)BlobCountSweepMode.AcrossThenUp),
                    new ObjectWrapperModel(Resource.DownThenAcross, (byte)BlobCountSweepMode.DownThenAcross),
                    new ObjectWrapperModel(Resource.UpThenAcross, (byte)BlobCountSweepMode.UpThenAcross),
                    new ObjectWrapperModel(Resource.UseReferencePoint, (byte)BlobCountSweepMode.UseReferencePoint),
                    new ObjectWrapperModel(Resource.Area, (byte)BlobCountSweepMode.Area)
                });

            // ORBScoreType.Fast is shown as the literal "FAST", while Harris uses its member name
            // through nameof.
            _processParamTypeMapper.Add(
                typeof(ORBScoreType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(nameof(ORBScoreType.Harris), (byte)ORBScoreType.Harris),
                    new ObjectWrapperModel("FAST", (byte)ORBScoreType.Fast),
                });

            _processParamTypeMapper.Add(
                typeof(AKAZEDescriptorType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(nameof(AKAZEDescriptorType.KazeUpright), (byte)AKAZEDescriptorType.KazeUpright),
                    new ObjectWrapperModel(nameof(AKAZEDescriptorType.Kaze), (byte)AKAZEDescriptorType.Kaze),
                    new ObjectWrapperModel(nameof(AKAZEDescriptorType.MldbUpright), (byte)AKAZEDescriptorType.MldbUpright),
                    new ObjectWrapperModel(nameof(AKAZEDescriptorType.Mldb), (byte)AKAZEDescriptorType.Mldb),
                });

            _processParamTypeMapper.Add(
                typeof(KAZEDiffusivity),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("PmG1", (byte)KAZEDiffusivity.PmG1),
                    new ObjectWrapperModel("PmG2", (byte)KAZEDiffusivity.PmG2),
                    new ObjectWrapperModel("Weickert", (byte)KAZEDiffusivity.Weickert),
                    new ObjectWrapperModel("Charbonnie", (byte)KAZEDiffusivity.Charbonnie)
                });
        }

        /// <summary>
        /// Registers the option lists for preprocess-side enums, including two from
        /// Emgu.CV.XImgproc. Those are keyed by their short names, so EnumSource must be
        /// "ThinningTypes" or "LocalBinarizationMethods", without the namespace.
        /// </summary>
        private static void FillPreprocessMapper()
        {
            // BackplaneType entries mix colour models: Hue and Value map to the HSV_ members,
            // while Luminance and Saturation map to the HSL_ members.
            _preprocessParamTypeMapper.Add(
                typeof(BackplaneType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.intensity, (byte)BackplaneType.intensity),
                    new ObjectWrapperModel(Resource.Red, (byte)BackplaneType.Red),
                    new ObjectWrapperModel(Resource.Green, (byte)BackplaneType.Green),
                    new ObjectWrapperModel(Resource.Blue, (byte)BackplaneType.Blue),
                    new ObjectWrapperModel(Resource.Hue, (byte)BackplaneType.HSV_Hue),
                    new ObjectWrapperModel(Resource.Luminance, (byte)BackplaneType.HSL_L),
                    new ObjectWrapperModel(Resource.Saturation, (byte)BackplaneType.HSL_S),
                    new ObjectWrapperModel(Resource.Value, (byte)BackplaneType.HSV_V),
                });

            _preprocessParamTypeMapper.Add(
                typeof(BlurFilterIntensity),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Gaussian, (byte)BlurFilterIntensity.Gaussian),
                    new ObjectWrapperModel(Resource.Mean, (byte)BlurFilterIntensity.Mean),
                    new ObjectWrapperModel(Resource.Median, (byte)BlurFilterIntensity.Median),
                });

            // MorphologicalOperations is a byte enum numbered from 0, so, for example, TopHat is
            // stored as (byte)6 and BlackHat as (byte)7.
            _preprocessParamTypeMapper.Add(
                typeof(MorphologicalOperations),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Dilatation, (byte)MorphologicalOperations.Dilatation),
                    new ObjectWrapperModel(Resource.Erosion, (byte)MorphologicalOperations.Erosion),
                    new ObjectWrapperModel(Resource.RemoveWhiteNoise, (byte)MorphologicalOperations.RemoveWhiteNoise),
                    new ObjectWrapperModel(Resource.RemoveBlackNoise, (byte)MorphologicalOperations.RemoveBlackNoise),
                    new ObjectWrapperModel(Resource.Gradient, (byte)MorphologicalOperations.Gradient),
                    new ObjectWrapperModel(Resource.HitOrMiss, (byte)MorphologicalOperations.HitOrMiss),
                    new ObjectWrapperModel(Resource.TopHat, (byte)MorphologicalOperations.TopHat),
                    new ObjectWrapperModel(Resource.BlackHat, (byte)MorphologicalOperations.BlackHat)
                });

            // Bitwise operator names are fixed uppercase literals; only LogicalDiff takes its text
            // from Resource.
            _preprocessParamTypeMapper.Add(
                typeof(BitwiseOperation),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("AND", (byte)BitwiseOperation.And),
                    new ObjectWrapperModel("NAND", (byte)BitwiseOperation.Nand),
                    new ObjectWrapperModel("OR", (byte)BitwiseOperation.Or),
                    new ObjectWrapperModel("NOR", (byte)BitwiseOperation.Nor),
                    new ObjectWrapperModel("XOR", (byte)BitwiseOperation.Xor),
                    new ObjectWrapperModel("XNOR", (byte)BitwiseOperation.Xnor),
                    new ObjectWrapperModel("NOT", (byte)BitwiseOperation.Not),
                    new ObjectWrapperModel(Resource.LogicalDiff, (byte)BitwiseOperation.LogicalDiff),
                });

            _preprocessParamTypeMapper.Add(
                typeof(ComparisonOperation),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.LessThan, (byte)ComparisonOperation.LessThan),
                    new ObjectWrapperModel(Resource.LessOrEqual, (byte)ComparisonOperation.LessOrEqual),
                    new ObjectWrapperModel(Resource.Equal, (byte)ComparisonOperation.Equal),
                    new ObjectWrapperModel(Resource.GreaterOrEqual, (byte)ComparisonOperation.GreaterOrEqual),
                    new ObjectWrapperModel(Resource.GreaterThan, (byte)ComparisonOperation.GreaterThan)
                });

            _preprocessParamTypeMapper.Add(
                typeof(MathOperation),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Average, (byte)MathOperation.Average),
                    new ObjectWrapperModel(Resource.Add, (byte)MathOperation.Add),
                    new ObjectWrapperModel(Resource.Divide, (byte)MathOperation.Divide),
                    new ObjectWrapperModel(Resource.Max, (byte)MathOperation.Max),
                    new ObjectWrapperModel(Resource.Min, (byte)MathOperation.Min),
                    new ObjectWrapperModel(Resource.Modulo, (byte)MathOperation.Modulo),
                    new ObjectWrapperModel(Resource.Multiply, (byte)MathOperation.Multiply),
                    new ObjectWrapperModel(Resource.Substract, (byte)MathOperation.Substract),
                    new ObjectWrapperModel(Resource.Linear, (byte)MathOperation.Linear),
                    new ObjectWrapperModel(Resource.Logarithmic, (byte)MathOperation.Logarithmic),
                    new ObjectWrapperModel(Resource.Exponential, (byte)MathOperation.Exponential),
                    new ObjectWrapperModel(Resource.Square, (byte)MathOperation.Square),
                    new ObjectWrapperModel(Resource.SquareRoot, (byte)MathOperation.SquareRoot),
                    new ObjectWrapperModel(Resource.PowerX, (byte)MathOperation.PowerX),
                    new ObjectWrapperModel(Resource.Power1X, (byte)MathOperation.Power1X)
                });

            _preprocessParamTypeMapper.Add(
                typeof(AdvancedMorphoOperation),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.RejectBorder, (byte)AdvancedMorphoOperation.RejectBorder),
                    new ObjectWrapperModel(Resource.RemoveSmallObjects, (byte)AdvancedMorphoOperation.RemoveSmallObjects),
                    new ObjectWrapperModel(Resource.RemoveBigObjects, (byte)AdvancedMorphoOperation.RemoveBigObjects),
                    new ObjectWrapperModel(Resource.FillHoles, (byte)AdvancedMorphoOperation.FillHoles),
                    new ObjectWrapperModel("Convex Hull", (byte)AdvancedMorphoOperation.ConvexHull),
                });

            _preprocessParamTypeMapper.Add(
                typeof(ContourType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.External, (byte)ContourType.External),
                    new ObjectWrapperModel(Resource.Tree, (byte)ContourType.Tree)
                });

            _preprocessParamTypeMapper.Add(
                typeof(EdgeDetectionOperation),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.HorizontalLines, (byte)EdgeDetectionOperation.HorizontalLines),
                    new ObjectWrapperModel(Resource.VerticalLines, (byte)EdgeDetectionOperation.VerticalLines),
                    new ObjectWrapperModel(nameof(EdgeDetectionOperation.Sobel), (byte)EdgeDetectionOperation.Sobel),
                    new ObjectWrapperModel(nameof(EdgeDetectionOperation.Laplacian), (byte)EdgeDetectionOperation.Laplacian),
                    new ObjectWrapperModel(nameof(EdgeDetectionOperation.Canny), (byte)EdgeDetectionOperation.Canny),
                });

            // The Emgu thinning variants get hyphenated display names that differ from their
            // member names.
            _preprocessParamTypeMapper.Add(
                typeof(Emgu.CV.XImgproc.ThinningTypes),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Zhang-Suen", (byte)Emgu.CV.XImgproc.ThinningTypes.ZhangSuen),
                    new ObjectWrapperModel("Guo-Hall", (byte)Emgu.CV.XImgproc.ThinningTypes.GuoHall),
                });

            // NICK is a literal because its member is spelled Nick; the other three entries use
            // nameof.
            _preprocessParamTypeMapper.Add(
                typeof(Emgu.CV.XImgproc.LocalBinarizationMethods),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(nameof(Emgu.CV.XImgproc.LocalBinarizationMethods.Niblack), (byte)Emgu.CV.XImgproc.LocalBinarizationMethods.Niblack),
                    new ObjectWrapperModel(nameof(Emgu.CV.XImgproc.LocalBinarizationMethods.Sauvola), (byte)Emgu.CV.XImgproc.LocalBinarizationMethods.Sauvola),
                    new ObjectWrapperModel(nameof(Emgu.CV.XImgproc.LocalBinarizationMethods.Wolf), (byte)Emgu.CV.XImgproc.LocalBinarizationMethods.Wolf),
                    new ObjectWrapperModel("NICK", (byte)Emgu.CV.XImgproc.LocalBinarizationMethods.Nick),
                });

            _preprocessParamTypeMapper.Add(
                typeof(AdaptiveThresholdType),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.AdaptiveMeanC, (byte)AdaptiveThresholdType.AdaptiveMeanC),
                    new ObjectWrapperModel(Resource.AdaptiveGaussianMeanC, (byte)AdaptiveThresholdType.AdaptiveGaussianMeanC)
                });

            _preprocessParamTypeMapper.Add(
                typeof(PixelConnectivity),
                new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Connectivity4, (byte)PixelConnectivity.Connectivity4),
                    new ObjectWrapperModel(Resource.Connectivity8, (byte)PixelConnectivity.Connectivity8)
                });
        }

        /// <summary>
        /// Produces the key format that the name indexes use: typeof(HoughMode) gives "HoughMode".
        /// A null type gives an empty string, which FillParameterEnumOptions treats as "no enum"
        /// and skips.
        /// </summary>
        public static string GetEnumSource(Type enumType) => enumType?.Name ?? string.Empty;

        /// <summary>
        /// Fills a byte parameter's DataSourceOptions from the enum named by its EnumSource. It
        /// returns without change for non-BYTE parameters and for a blank EnumSource. When
        /// checkForEmpty is true, it also returns for a parameter that already has at least one
        /// option; pass false to replace existing options. A null or empty DataSourceOptions is
        /// filled in either mode.
        /// </summary>
        public static void FillParameterEnumOptions(IParameter parameter, bool checkForEmpty = true)
        {
            if (parameter is null) throw new ArgumentNullException(nameof(parameter));

            if (parameter.DataType != DataType.BYTE) return;

            if (checkForEmpty && parameter.DataSourceOptions is not null && parameter.DataSourceOptions.Count > 0)
                return;

            string enumTypeStr = parameter.EnumSource;

            if (string.IsNullOrWhiteSpace(enumTypeStr)) return;

            // The side is chosen by runtime type alone. Any PreprocessParameter, including a
            // subclass, uses the preprocess tables, and every other IParameter uses the process
            // ones.
            bool isPreprocessEnumType = parameter is PreprocessParameter;
            Type? enumType = GetEnumType(enumTypeStr, isPreprocessEnumType);
            // An EnumSource that is not registered on the chosen side raises an error instead of
            // being skipped. For example, a process parameter naming "BackplaneType" throws here,
            // because that enum exists only in the preprocess index.
            if (enumType is null)
                throw new InvalidOperationException("Could not find \"" + enumTypeStr + "\" type");

            // Ensures the Enum.GetValues fallback in GetEnumOptions receives an enum type.
            if (!enumType.IsEnum)
                throw new ArgumentException(
                    string.Format("Type {0} is not a valid enum type.", enumType));

            // Target-typed new builds a fresh instance of DataSourceOptions' declared type from
            // the option sequence.
            parameter.DataSourceOptions = new(GetEnumOptions(enumType, isPreprocessEnumType));
        }

        /// <summary>
        /// Looks up the name only in the index for the requested side and returns null when it is
        /// absent. There is no fallback to the other side or to reflection, so only types
        /// registered in the Fill methods resolve.
        /// </summary>
        private static Type? GetEnumType(string enumTypeStr, bool isPreprocessEnumType)
        {
            if (isPreprocessEnumType)
            {
                if (_preprocessEnumTypeDictionary.ContainsKey(enumTypeStr))
                {
                    return _preprocessEnumTypeDictionary[enumTypeStr];
                }
            }
            else if (_processEnumTypeDictionary.ContainsKey(enumTypeStr))
            {
                return _processEnumTypeDictionary[enumTypeStr];
            }

            return null;
        }

        /// <summary>
        /// Returns the hand-written list for the type on the requested side when one exists.
        /// Otherwise it builds an option from every value of the enum, using ToString as the text
        /// and Convert.ToByte as the value. That sequence is lazy and is evaluated only when the
        /// caller enumerates it. Convert.ToByte throws OverflowException for any value below 0 or
        /// above 255.
        /// </summary>
        private static IEnumerable<ObjectWrapperModel> GetEnumOptions(Type enumType, bool isPreprocess)
        {
            if (isPreprocess)
            {
                if (_preprocessParamTypeMapper.ContainsKey(enumType))
                {
                    // Returns the stored list instance itself.
                    return _preprocessParamTypeMapper[enumType];
                }
            }
            else if (_processParamTypeMapper.ContainsKey(enumType))
            {
                return _processParamTypeMapper[enumType];
            }

            return Enum.GetValues(enumType)
                .Cast<object>()
                .Select(value => new ObjectWrapperModel(value.ToString(), Convert.ToByte(value)));
        }
    }
}
