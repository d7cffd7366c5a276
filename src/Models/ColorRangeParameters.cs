using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents the parameters for color range preprocessing.
/// </summary>
public class ColorRangeParameters : VisionPreprocessParameters
{
    #region Constants
    /// <summary>
    /// The default minimum hue limit.
    /// </summary>
    public const int DefaultMinHue = 0;

    /// <summary>
    /// The default maximum hue limit.
    /// </summary>
    public const int DefaultMaxHue = 30;

    /// <summary>
    /// The default minimum saturation limit.
    /// </summary>
    public const int DefaultMinSaturation = 0;

    /// <summary>
    /// The default maximum saturation limit.
    /// </summary>
    public const int DefaultMaxSaturation = 100;

    /// <summary>
    /// The minimum Value default min limit.
    /// </summary>
    public const int DefaultMinValue = 0;

    /// <summary>
    /// The maximum Value default max limit.
    /// </summary>
    public const int DefaultMaxValue = 100;

    /// <summary>
    /// The default color range value.
    /// </summary>
    public static readonly BlobColorHueRange ColorRangeDefaultValue = new(DefaultMinHue, DefaultMaxHue, DefaultMinSaturation, DefaultMaxSaturation, DefaultMinValue, DefaultMaxValue);

    /// <summary>
    /// The default type of application of the color range.
    /// </summary>
    public static readonly ColorValidRangeType ApplicationTypeDefaultValue = ColorValidRangeType.InsideRange;

    /// <summary>
    /// The parameter position of the color range parameter.
    /// </summary>
    public const int HSVrangePosition = 0;

    /// <summary>
    /// The parameter position of the color range application type parameter.
    /// </summary>
    public const int ApplicationTypePosition = 1;

    /// <summary>
    /// The constant parameter static catalog.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
    [
        new(name: "HUELimits",
            dataType: DataType.ColorHSV,
            defaultValue: new Tuple<int, int, int, int, int, int>(DefaultMinHue, DefaultMaxHue, DefaultMinSaturation, DefaultMaxSaturation, DefaultMinValue, DefaultMaxValue),
            minValue: MinimalHSVvalue,
            maxValue: MaximalHSVvalue,
            position: HSVrangePosition
        ),
        new(name: "colorValidRangeType",
            dataType: DataType.Enum,
            defaultValue: ApplicationTypeDefaultValue,
            minValue: (int)ColorValidRangeType.InsideRange,
            maxValue: (int)ColorValidRangeType.OutsideRange,
            enumType: typeof(ColorValidRangeType),
            position: ApplicationTypePosition
        )
    ];
    #endregion
    #region Public properties

    /// <summary>
    /// Gets the color range filtering reference.
    /// </summary>
    public BlobColorHueRange ColorRange { get; protected set; }

    /// <summary>
    /// Gets the color range filtering application type.
    /// </summary>
    public ColorValidRangeType ApplicationType { get; protected set; }

    /// <inheritdoc/>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
    {
        get { return ParameterCatalogStatic; }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="ColorRangeParameters"/> class.
    /// </summary>
    /// <remarks>
    /// All parameter values are initialized with default values.
    /// </remarks>
    public ColorRangeParameters()
    {
        // These defaults select hue 0–30 with saturation and value 0–100, applied inside the
        // range.
        ColorRange = ColorRangeDefaultValue;
        ApplicationType = ApplicationTypeDefaultValue;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="ColorRangeParameters"/> class.
    /// </summary>
    /// <param name="range">The color range filtering reference value.</param>
    /// <param name="type">The type of the color range filtering application.</param>
    public ColorRangeParameters(BlobColorHueRange range, ColorValidRangeType type)
    {
        // A null range throws before the type check, so that failure is reported first.
        ColorRange = range ?? throw new ArgumentNullException(nameof(range));

        // This rejects enum values that are not declared, such as a cast integer like 7. It keeps
        // the type within the InsideRange to OutsideRange span declared in the catalog.
        if (!Enum.IsDefined(type))
        {
            throw new ArgumentException("Invalid application type.", nameof(type));
        }

        ApplicationType = type;
    }
    #endregion
    #region Protected methods

    /// <inheritdoc/>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // Load parameters
        ColorRange = BlobColorUtilities.ParseString(paramList[HSVrangePosition].Value);
        // The list must hold at least two entries, with the range at index 0 and the application
        // type at index 1.
        ApplicationType = paramList[ApplicationTypePosition].Value!.Parse<ColorValidRangeType>();
    }
    #endregion
}
