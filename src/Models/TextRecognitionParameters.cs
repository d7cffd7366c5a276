/*
 * Holds the settings of the text recognition step as properties with protected setters. The
 * parameterless constructor sets each property to its default constant. The copy constructor
 * copies another instance, and Clone relies on it. LoadParameters later overwrites every property
 * from the stored values, reading each one at its position constant. The catalog gives each stored
 * value its name, type, default, bounds and position, so its order must agree with the position
 * constants. Enum values are held as integers in the catalog and parsed back into enums when
 * loaded.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the text recognition step: the expected text and how it is compared, the OCR
/// engine, language and character white list, and the flip, rotation and per-character blob
/// segmentation applied before reading.
/// </summary>
public class TextRecognitionParameters : VisionProcessParameters
{
    /// <summary>
    /// Defaults shared by the parameterless constructor and the catalog entries; the enum defaults
    /// enter the catalog cast to int.
    /// </summary>
    public const OcrMode EngineModeDefaultValue = OcrMode.LstmOnly;
    public const string ExpectedTextDefaultValue = "Hello World";
    public const OcrLanguage LanguageDefaultValue = OcrLanguage.English;
    public const bool RemoveSpacesDefaultValue = false;
    public const bool UseRegexDefaultValue = false;
    public const ImageCharacterWhiteListType WhiteListTypeDefaultValue = ImageCharacterWhiteListType.WholeSet;
    public const string CustomWhileListDefaultValue = "";
    public const bool UseBlobSegmentationDefaultValue = false;
    public const ImageFlipType ImageFlipTypeDefaultValue = ImageFlipType.None;
    public const ImageRotationType RotationTypeDefaultValue = ImageRotationType.None;

    /// <summary>
    /// Indices into the stored value list, 0 to 9. Each must equal the position of the matching
    /// catalog entry, because LoadParameters reads the list by index. Two entries with the same
    /// position would make LoadParameters read the same stored value into two properties.
    /// </summary>
    public const int EngineModePosition = 0;
    public const int ExpectedTextPosition = 1;
    public const int LanguagePosition = 2;
    public const int RemoveSpacesPosition = 3;
    public const int UseRegexPosition = 4;
    public const int WhiteListTypePosition = 5;
    public const int CustomWhileListPosition = 6;
    public const int UseBlobSegmentationPosition = 7;
    public const int ImageFlipTypePosition = 8;
    public const int RotationTypePosition = 9;

    public OcrMode EngineMode { get; protected set; }

    /// <summary>
    /// The expected text, or a regular expression when <see cref="UseRegex"/> is set.
    /// </summary>
    public string ExpectedText { get; protected set; }

    public OcrLanguage Language { get; protected set; }

    /// <summary>
    /// True to remove every white space from the text read before comparing it.
    /// </summary>
    public bool RemoveSpaces { get; protected set; }

    public bool UseRegex { get; protected set; }

    public ImageCharacterWhiteListType WhiteListType { get; protected set; }

    /// <summary>
    /// The characters allowed when <see cref="WhiteListType"/> is Custom.
    /// </summary>
    public string CustomWhileList { get; protected set; }

    /// <summary>
    /// True to read one character per blob, falling back to reading the whole ROI.
    /// </summary>
    public bool UseBlobSegmentation { get; protected set; }

    public ImageFlipType ImageFlipType { get; protected set; }

    public ImageRotationType RotationType { get; protected set; }

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// Each enum entry passes its default and two members of its enum as integers, together with
    /// the enum type, so the stored integer can be mapped back to a member. Only the custom white
    /// list entry is marked canBeNull, which matches the null fallback in LoadParameters.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("EngineMode", DataType.Enum, (int)EngineModeDefaultValue, (int)OcrMode.TesseractOnly, (int)OcrMode.Default, enumType: typeof(OcrMode), position: EngineModePosition),
        new("ExpectedText", DataType.String, ExpectedTextDefaultValue, position: ExpectedTextPosition),
        new("Language", DataType.Enum, (int)LanguageDefaultValue, (int)OcrLanguage.English, (int)OcrLanguage.MCR, enumType: typeof(OcrLanguage), position: LanguagePosition),
        new("RemoveSpaces", DataType.Boolean, RemoveSpacesDefaultValue, position: RemoveSpacesPosition),
        new("UseRegex", DataType.Boolean, UseRegexDefaultValue, position: UseRegexPosition),
        new("WhiteListType", DataType.Enum, (int)WhiteListTypeDefaultValue, (int)ImageCharacterWhiteListType.WholeSet, (int)ImageCharacterWhiteListType.Custom, enumType: typeof(ImageCharacterWhiteListType), position: WhiteListTypePosition),
        new("CustomWhiteList", DataType.String, CustomWhileListDefaultValue, canBeNull: true, position: CustomWhileListPosition),
        new("UseBlobSegmentation", DataType.Boolean, UseBlobSegmentationDefaultValue, position: UseBlobSegmentationPosition),
        new("ImageFlipType", DataType.Enum, (int)ImageFlipTypeDefaultValue, (int)ImageFlipType.None, (int)ImageFlipType.Both, enumType: typeof(ImageFlipType), position: ImageFlipTypePosition),
        new("RotationType", DataType.Enum, (int)RotationTypeDefaultValue, (int)ImageRotationType.None, (int)ImageRotationType.Rotate90CounterClockwise, enumType: typeof(ImageRotationType), position: RotationTypePosition),
    };

    /// <summary>
    /// Gives every property its default constant, so an instance can be used before any model is
    /// loaded.
    /// </summary>
    public TextRecognitionParameters()
    {
        EngineMode = EngineModeDefaultValue;
        ExpectedText = ExpectedTextDefaultValue;
        Language = LanguageDefaultValue;
        RemoveSpaces = RemoveSpacesDefaultValue;
        UseRegex = UseRegexDefaultValue;
        WhiteListType = WhiteListTypeDefaultValue;
        CustomWhileList = CustomWhileListDefaultValue;
        UseBlobSegmentation = UseBlobSegmentationDefaultValue;
        ImageFlipType = ImageFlipTypeDefaultValue;
        RotationType = RotationTypeDefaultValue;
    }

    /// <summary>
    /// Copies all ten properties one by one. The strings are shared between the two instances,
    /// which is fine because .NET strings are immutable.
    /// </summary>
    public TextRecognitionParameters(TextRecognitionParameters basedOn)
    {
        EngineMode = basedOn.EngineMode;
        ExpectedText = basedOn.ExpectedText;
        Language = basedOn.Language;
        RemoveSpaces = basedOn.RemoveSpaces;
        UseRegex = basedOn.UseRegex;
        WhiteListType = basedOn.WhiteListType;
        CustomWhileList = basedOn.CustomWhileList;
        UseBlobSegmentation = basedOn.UseBlobSegmentation;
        ImageFlipType = basedOn.ImageFlipType;
        RotationType = basedOn.RotationType;
    }

    /// <summary>
    /// Reached through LoadFromModel with the process parameter values. The list is indexed
    /// directly, so a list with fewer than ten entries fails at the indexer rather than falling
    /// back to defaults.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        EngineMode = paramList[EngineModePosition].Value.Parse<OcrMode>();
        // The expected text is stored as it is, without parsing, and has no null fallback, unlike
        // the custom white list below.
        ExpectedText = paramList[ExpectedTextPosition].Value;
        Language = paramList[LanguagePosition].Value.Parse<OcrLanguage>();
        RemoveSpaces = paramList[RemoveSpacesPosition].Value.Parse<bool>();
        UseRegex = paramList[UseRegexPosition].Value.Parse<bool>();
        WhiteListType = paramList[WhiteListTypePosition].Value.Parse<ImageCharacterWhiteListType>();
        // A null stored value becomes an empty string, so CustomWhileList is never null after
        // loading.
        CustomWhileList = paramList[CustomWhileListPosition].Value ?? string.Empty;
        UseBlobSegmentation = paramList[UseBlobSegmentationPosition].Value.Parse<bool>();
        ImageFlipType = paramList[ImageFlipTypePosition].Value.Parse<ImageFlipType>();
        RotationType = paramList[RotationTypePosition].Value.Parse<ImageRotationType>();
    }

    /// <summary>
    /// Clone goes through the copy constructor. A property that is added to the class but not
    /// copied there will be left at its type's default in every clone.
    /// </summary>
    public override object Clone() => new TextRecognitionParameters(this);
}
