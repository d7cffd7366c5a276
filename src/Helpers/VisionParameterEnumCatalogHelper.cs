/*
 * Maps vision enum types to ordered lists of label and byte value pairs, and uses that table to
 * fill the selectable options of an enum-typed parameter. A static constructor builds the table
 * once, then derives a second lookup from its keys, indexed by each type's short name.
 * FillParameterEnumOptions checks the parameter and resolves its EnumSource string through the
 * name lookup. It then fetches that type's list from the table and assigns it to
 * DataSourceOptions. Outside the constructor, only the two private Try methods read the
 * dictionaries, and callers need no setup because the runtime runs the static constructor before
 * first use.
 */
using Emgu.CV.XImgproc;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Extensions;
using GALMEZA.MVVM;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Properties;
using Serilog;
using Serilog.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GALMEZA.Vision.Core.Helpers
{
    /// <summary>
    /// Holds no state apart from two dictionaries that the static constructor fills and later code
    /// only reads.
    /// </summary>
    public static class VisionParameterEnumCatalogHelper
    {
        #region Fields

        /// <summary>
        /// Keyed by enum Type. Each value lists the options offered for that type in the order
        /// written below, and each option pairs a display label with a byte value.
        /// </summary>
        private static readonly Dictionary<Type, IEnumerable<ObjectWrapperModel>> _visionParamEnumCatalog;

        /// <summary>
        /// Keyed by Type.Name, the short name without namespace, with the default case-sensitive
        /// string comparer. So an EnumSource of "HoughMode" resolves, while a namespace-qualified
        /// or differently cased name does not.
        /// </summary>
        private static readonly Dictionary<string, Type> _visionParamEnumTypeDic;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once before the class is first used. If anything in it throws, every later use of
        /// the class fails with TypeInitializationException.
        /// </summary>
        static VisionParameterEnumCatalogHelper()
        {
            // The index initializer assigns through the dictionary indexer, so listing the same
            // type twice would keep the later list instead of throwing. Values are not always
            // zero-based or contiguous, and list order need not follow value order: OcrMode lists
            // 1 before 0, BitwiseOperation places 7 before 6, ContourType offers only 0 and 3, and
            // AKAZEDescriptorType starts at 2. The byte, not the position, pairs each label with
            // its value, and entries are passed on in list order. Labels come from Resource
            // properties or from literal strings; Resource.Gradient labels both HoughMode 3 and
            // MorphologicalOperation 4.
            _visionParamEnumCatalog = new Dictionary<Type, IEnumerable<ObjectWrapperModel>>
            {
                [typeof(TemplateMatchNormedType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Sqdiff", (byte)0),
                    new ObjectWrapperModel("Ccorr", (byte)1),
                    new ObjectWrapperModel("Ccoeff", (byte)2)
                },
                [typeof(HoughMode)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Standard, (byte)0),
                    new ObjectWrapperModel(Resource.Probabilistic, (byte)1),
                    new ObjectWrapperModel(Resource.MultiScale, (byte)2),
                    new ObjectWrapperModel(Resource.Gradient, (byte)3),
                    new ObjectWrapperModel(Resource.GradientAlt, (byte)4)
                },
                [typeof(OcrMode)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Lstm", (byte)1),
                    new ObjectWrapperModel("Tesseract", (byte)0),
                    new ObjectWrapperModel(Resource.Combined, (byte)2)
                },
                [typeof(OcrLanguage)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.English, (byte)0),
                    new ObjectWrapperModel(Resource.Spanish, (byte)1),
                    new ObjectWrapperModel("OCR-A", (byte)2),
                    new ObjectWrapperModel("MICR", (byte)3)
                },
                [typeof(ImageFlipType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.NoFlip, (byte)0),
                    new ObjectWrapperModel(Resource.FlipTypeHorizontal, (byte)1),
                    new ObjectWrapperModel(Resource.FlipTypeVertical, (byte)2),
                    new ObjectWrapperModel(Resource.FlipTypeBoth, (byte)3)
                },
                [typeof(ImageRotationType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.NoRotation, (byte)0),
                    new ObjectWrapperModel(Resource.Rotate90Clockwise, (byte)1),
                    new ObjectWrapperModel(Resource.Rotate180, (byte)2),
                    new ObjectWrapperModel(Resource.Rotate90CounterClockwise, (byte)3)
                },
                [typeof(ImageCharacterWhiteListType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.WholeCharacterSet, (byte)0),
                    new ObjectWrapperModel(Resource.DigitsSetOnly, (byte)1),
                    new ObjectWrapperModel(Resource.CustomCharacterSet, (byte)2)
                },
                [typeof(BlobCountSweepMode)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.AcrossThenDown, (byte)0),
                    new ObjectWrapperModel(Resource.AcrossThenUp, (byte)1),
                    new ObjectWrapperModel(Resource.DownThenAcross, (byte)2),
                    new ObjectWrapperModel(Resource.UpThenAcross, (byte)3),
                    new ObjectWrapperModel(Resource.UseReferencePoint, (byte)4),
                    new ObjectWrapperModel(Resource.Area, (byte)5)
                },
                [typeof(ORBScoreType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Harris", (byte)0),
                    new ObjectWrapperModel("FAST", (byte)1)
                },
                [typeof(AKAZEDescriptorType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("KazeUpright", (byte)2),
                    new ObjectWrapperModel("Kaze", (byte)3),
                    new ObjectWrapperModel("MldbUpright", (byte)4),
                    new ObjectWrapperModel("Mldb", (byte)5)
                },
                [typeof(KAZEDiffusivity)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("PmG1", (byte)0),
                    new ObjectWrapperModel("PmG2", (byte)1),
                    new ObjectWrapperModel("Weickert", (byte)2),
                    new ObjectWrapperModel("Charbonnie", (byte)3)
                },
                [typeof(BackplaneType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.intensity, (byte)0),
                    new ObjectWrapperModel(Resource.Red, (byte)1),
                    new ObjectWrapperModel(Resource.Green, (byte)2),
                    new ObjectWrapperModel(Resource.Blue, (byte)3),
                    new ObjectWrapperModel(Resource.Hue, (byte)4),
                    new ObjectWrapperModel(Resource.Luminance, (byte)5),
                    new ObjectWrapperModel(Resource.Saturation, (byte)6),
                    new ObjectWrapperModel(Resource.Value, (byte)7)
                },
                [typeof(BlurFilterIntensity)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Gaussian, (byte)1),
                    new ObjectWrapperModel(Resource.Mean, (byte)2),
                    new ObjectWrapperModel(Resource.Median, (byte)3),
                    new ObjectWrapperModel("Min", (byte)4),
                    new ObjectWrapperModel("Max", (byte)5)
                },
                [typeof(MorphologicalOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Dilatation, (byte)0),
                    new ObjectWrapperModel(Resource.Erosion, (byte)1),
                    new ObjectWrapperModel(Resource.RemoveWhiteNoise, (byte)2),
                    new ObjectWrapperModel(Resource.RemoveBlackNoise, (byte)3),
                    new ObjectWrapperModel(Resource.Gradient, (byte)4),
                    new ObjectWrapperModel(Resource.HitOrMiss, (byte)5),
                    new ObjectWrapperModel(Resource.TopHat, (byte)6),
                    new ObjectWrapperModel(Resource.BlackHat, (byte)7)
                },
                [typeof(BitwiseOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("AND", (byte)0),
                    new ObjectWrapperModel("NAND", (byte)1),
                    new ObjectWrapperModel("OR", (byte)2),
                    new ObjectWrapperModel("NOR", (byte)3),
                    new ObjectWrapperModel("XOR", (byte)4),
                    new ObjectWrapperModel("XNOR", (byte)5),
                    new ObjectWrapperModel("NOT", (byte)7),
                    new ObjectWrapperModel(Resource.LogicalDiff, (byte)6)
                },
                [typeof(ComparisonOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.LessThan, (byte)0),
                    new ObjectWrapperModel(Resource.LessOrEqual, (byte)1),
                    new ObjectWrapperModel(Resource.Equal, (byte)2),
                    new ObjectWrapperModel(Resource.GreaterOrEqual, (byte)3),
                    new ObjectWrapperModel(Resource.GreaterThan, (byte)4)
                },
                [typeof(MathOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Average, (byte)0),
                    new ObjectWrapperModel(Resource.Add, (byte)1),
                    new ObjectWrapperModel(Resource.Divide, (byte)2),
                    new ObjectWrapperModel(Resource.Max, (byte)3),
                    new ObjectWrapperModel(Resource.Min, (byte)4),
                    new ObjectWrapperModel(Resource.Modulo, (byte)5),
                    new ObjectWrapperModel(Resource.Multiply, (byte)6),
                    new ObjectWrapperModel(Resource.Substract, (byte)7),
                    new ObjectWrapperModel(Resource.Linear, (byte)8),
                    new ObjectWrapperModel(Resource.Logarithmic, (byte)9),
                    new ObjectWrapperModel(Resource.Exponential, (byte)10),
                    new ObjectWrapperModel(Resource.Square, (byte)11),
                    new ObjectWrapperModel(Resource.SquareRoot, (byte)12),
                    new ObjectWrapperModel(Resource.PowerX, (byte)13),
                    new ObjectWrapperModel(Resource.Power1X, (byte)14)
                },
                [typeof(AdvancedMorphoOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.RejectBorder, (byte)0),
                    new ObjectWrapperModel(Resource.RemoveSmallObjects, (byte)1),
                    new ObjectWrapperModel(Resource.RemoveBigObjects, (byte)2),
                    new ObjectWrapperModel(Resource.FillHoles, (byte)3),
                    new ObjectWrapperModel("Convex Hull", (byte)4),
                    new ObjectWrapperModel(Resource.TakeBiggestObject, (byte)5),
                    new ObjectWrapperModel(Resource.FillHolesNoContour, (byte)6)
                },
                [typeof(ContourType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.External, (byte)0),
                    new ObjectWrapperModel(Resource.Tree, (byte)3)
                },
                [typeof(EdgeDetectionOperation)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.HorizontalLines, (byte)0),
                    new ObjectWrapperModel(Resource.VerticalLines, (byte)1),
                    new ObjectWrapperModel("Sobel", (byte)2),
                    new ObjectWrapperModel("Laplacian", (byte)3),
                    new ObjectWrapperModel("Canny", (byte)4)
                },
                [typeof(ThinningTypes)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Zhang-Suen", (byte)0),
                    new ObjectWrapperModel("Guo-Hall", (byte)1)
                },
                [typeof(LocalBinarizationMethods)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel("Niblack", (byte)0),
                    new ObjectWrapperModel("Sauvola", (byte)1),
                    new ObjectWrapperModel("Wolf", (byte)2),
                    new ObjectWrapperModel("NICK", (byte)3)
                },
                [typeof(AdaptiveThresholdType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.AdaptiveMeanC, (byte)0),
                    new ObjectWrapperModel(Resource.AdaptiveGaussianMeanC, (byte)1)
                },
                [typeof(PixelConnectivity)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.Connectivity4, (byte)0),
                    new ObjectWrapperModel(Resource.Connectivity8, (byte)1)
                },
                [typeof(EdgeScanDirection)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.LeftToRight, (byte)0),
                    new ObjectWrapperModel(Resource.RightToLeft, (byte)1),
                    new ObjectWrapperModel(Resource.TopToBottom, (byte)2),
                    new ObjectWrapperModel(Resource.BottomToTop, (byte)3)
                },
                [typeof(EdgeTransitionDirections)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.DarkToLight, (byte)1),
                    new ObjectWrapperModel(Resource.LightToDark, (byte)2),
                    new ObjectWrapperModel(Resource.BothTransitions, (byte)3)
                },
                [typeof(EdgeWidthSelectionMode)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.OuterGap, (byte)0),
                    new ObjectWrapperModel(Resource.InnerGap, (byte)1),
                    new ObjectWrapperModel(Resource.UsingIndexes, (byte)2)
                },
                [typeof(EdgePitchType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.GapPitch, (byte)0),
                    new ObjectWrapperModel(Resource.CenterPitch, (byte)1)
                },
                [typeof(ColorValidRangeType)] = new List<ObjectWrapperModel>
                {
                    new ObjectWrapperModel(Resource.ColorInsideRange, (byte)0),
                    new ObjectWrapperModel(Resource.ColorOutsideRange, (byte)1)
                }
            };

            // Builds the name lookup from the catalog keys. ToDictionary throws ArgumentException
            // on a repeated key, so adding two enum types that share a short name from different
            // namespaces would make this constructor fail.
            _visionParamEnumTypeDic = _visionParamEnumCatalog.Keys.ToDictionary(k => k.Name, v => v);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when catalog options were assigned. It returns false without changing
        /// the parameter when the parameter is not of Enum data type, has a blank EnumSource, or
        /// already holds options while checkForEmpty is true. Passing false for checkForEmpty makes
        /// it replace any existing options. It throws for a null parameter, for an EnumSource name
        /// that is not a catalog key, and for a resolved type that is not an enum.
        /// </summary>
        public static bool FillParameterEnumOptions(IParameter parameter, bool checkForEmpty = true)
        {
            if (parameter is null) { throw new ArgumentNullException(nameof(parameter)); }
            // A non-enum parameter is not treated as an error; it simply yields false, so callers
            // can pass any parameter through without filtering first.
            if (parameter.DataType != DataType.Enum) { return false; }

            // EnumSource holds the short name of the enum type whose options should be loaded.
            var enumSourceTypeName = parameter.EnumSource;
            // A null, empty or whitespace-only EnumSource names no type to look up, so the
            // parameter is left unchanged.
            if (string.IsNullOrWhiteSpace(enumSourceTypeName)) { return false; }
            // A null options collection counts as empty, so only a non-null collection with at
            // least one item blocks refilling. For example, a parameter that already holds three
            // options keeps them and gets false back, unless checkForEmpty is false.
            if (checkForEmpty && parameter.DataSourceOptions != null && parameter.DataSourceOptions.Count > 0) { return false; }

            // The name must match a catalog key's short name exactly: "HoughMode" resolves, while
            // "houghMode" or a fully qualified name throws here with the requested name in the
            // message.
            if (!TryGetEnumType(enumSourceTypeName, out Type enumSourceType)) { throw new InvalidOperationException($"Could not find \"{enumSourceTypeName}\" type."); }
            // Checks that the resolved type is an enum and reports the type itself in the
            // exception message if it is not.
            if (!enumSourceType.IsEnum) { throw new ArgumentException($"Type \"{enumSourceType}\" is not a valid enum type."); }

            // Looks up the resolved Type in the catalog to get its labelled options.
            if (!TryGetEnumOptions(enumSourceType, out IEnumerable<ObjectWrapperModel> options))
            {
                // Fallback: use enum names and values
                parameter.DataSourceOptions = new(Enum.GetValues(enumSourceType).Cast<object>().Select(value => new ObjectWrapperModel(value.ToString(), Convert.ToInt32(value))));

                return false;
            }

            // Assigns a new collection built from the catalog list, so the parameter receives the
            // options in the order the constructor wrote them.
            parameter.DataSourceOptions = new(options);

            // True tells the caller that DataSourceOptions now holds the catalog labels for the
            // enum named by EnumSource.
            return true;
        }

        /// <summary>
        /// Case-sensitive lookup by short type name; on a miss, enumType is set to null and the
        /// method returns false.
        /// </summary>
        private static bool TryGetEnumType(string enumSourceName, out Type enumType)
        {
            return _visionParamEnumTypeDic.TryGetValue(enumSourceName, out enumType);
        }

        /// <summary>
        /// Matches on the exact Type object; on a miss, the out collection is null and the method
        /// returns false.
        /// </summary>
        private static bool TryGetEnumOptions(Type enumType, out IEnumerable<ObjectWrapperModel> enumObjCollection)
        {
            return _visionParamEnumCatalog.TryGetValue(enumType, out enumObjCollection);
        }
        #endregion
    }
}
