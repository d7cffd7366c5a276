using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents the color filtered preprocessed parameters, including BCG operations.
/// </summary>
public class ColorFilteredBCGparameters : VisionPreprocessParameters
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
    /// The default brightness value.
    /// </summary>
    public const int BrightnessDefaultValue = 0;

    /// <summary>
    /// The default contrast value.
    /// </summary>
    public const double ContrastDefaultValue = 1d;

    /// <summary>
    /// The default gamma value.
    /// </summary>
    public const double GammaDefaultValue = 1d;

    /// <summary>
    /// The minimum brightness value.
    /// </summary>
    public const int BrightnessMinValue = -255;

    /// <summary>
    /// The maximum brightness value.
    /// </summary>
    public const int BrightnessMaxValue = 255;

    /// <summary>
    /// The minimum contrast value.
    /// </summary>
    public const double ContrastMinValue = 0.1;

    /// <summary>
    /// The maximum contrast value.
    /// </summary>
    public const double ContrastMaxValue = 60d;

    /// <summary>
    /// The minimum gamma value.
    /// </summary>
    public const double GammaMinValue = 0.1;

    /// <summary>
    /// The maximum gamma value.
    /// </summary>
    public const double GammaMaxValue = 20d;

    /// <summary>
    /// The parameter position of the color range parameter.
    /// </summary>
    public const int HSVrangePosition = 0;

    /// <summary>
    /// The parameter position of the <see cref="Brightness"/> parameter.
    /// </summary>
    public const int BrightnessPosition = 1;

    /// <summary>
    /// The parameter position of the <see cref="Contrast"/> parameter.
    /// </summary>
    public const int ContrastPosition = 2;

    /// <summary>
    /// The parameter position of the <see cref="Gamma"/> parameter.
    /// </summary>
    public const int GammaPosition = 3;

    /// <summary>
    /// The default color range value.
    /// </summary>
    public static readonly BlobColorHueRange ColorRangeDefaultValue = new BlobColorHueRange(DefaultMinHue, DefaultMaxHue, DefaultMinSaturation, DefaultMaxSaturation, DefaultMinValue, DefaultMaxValue);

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
        new(name: "brightness",
            dataType: DataType.Int32,
            defaultValue: BrightnessDefaultValue,
            minValue: BrightnessMinValue,
            maxValue: BrightnessMaxValue,
            position: BrightnessPosition
        ),
        new(name: "contrast",
            dataType: DataType.Double,
            defaultValue: ContrastDefaultValue,
            minValue: ContrastMinValue,
            maxValue: ContrastMaxValue,
            position: ContrastPosition
        ),
        new(name: "gamma",
            dataType: DataType.Double,
            defaultValue: GammaDefaultValue,
            minValue: GammaMinValue,
            maxValue: GammaMaxValue,
            position: GammaPosition
        )
    ];
    #endregion
    #region Public properties

    /// <summary>
    /// Gets the brightness value.
    /// </summary>
    public int Brightness { get; protected set; }

    /// <summary>
    /// Gets the contrast value.
    /// </summary>
    public double Contrast { get; protected set; }

    /// <summary>
    /// Gets the gamma value.
    /// </summary>
    public double Gamma { get; protected set; }

    /// <summary>
    /// Gets the color range.
    /// </summary>
    public BlobColorHueRange ColorRange { get; protected set; }

    /// <inheritdoc/>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
    {
        get { return ParameterCatalogStatic; }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorFilteredBCGparameters"/> class with default parameter values.
    /// </summary>
    public ColorFilteredBCGparameters()
    {
        // The defaults here match the catalog: brightness 0, contrast 1 and gamma 1. Contrast 1
        // and gamma 1 are the identity values of those adjustments.
        Brightness = BrightnessDefaultValue;
        Contrast = ContrastDefaultValue;
        Gamma = GammaDefaultValue;
        // The shared static default range is assigned by reference, so every default-built
        // instance points to the same range object.
        ColorRange = ColorRangeDefaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorFilteredBCGparameters"/> class.
    /// </summary>
    /// <param name="colorRange">The color range parameters.</param>
    /// <param name="brightness">The brightness value.</param>
    /// <param name="contrast">The contrast value.</param>
    /// <param name="gamma">The gamma value.</param>
    public ColorFilteredBCGparameters(BlobColorHueRange colorRange, int brightness, double contrast, double gamma)
    {
        // The range is checked for null first, so a null range throws before any numeric checks
        // run.
        ColorRange = colorRange ?? throw new ArgumentNullException(nameof(colorRange));
        // Brightness must lie in the −255 to 255 range declared in the catalog. An out-of-range
        // value throws, and nothing is assigned.
        ValidateParameterRange(nameof(brightness), brightness, BrightnessMinValue, BrightnessMaxValue);
        ValidateParameterRange(nameof(contrast), contrast, ContrastMinValue, ContrastMaxValue);
        ValidateParameterRange(nameof(gamma), gamma, GammaMinValue, GammaMaxValue);

        // The properties are assigned only after every check has passed, so a failed construction
        // leaves no partial state.
        Brightness = brightness;
        Contrast = contrast;
        Gamma = gamma;
    }
    #endregion
    #region Protected methods

    /// <inheritdoc/>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // The null check runs before indexing, so a null list throws ArgumentNullException rather
        // than a NullReferenceException.
        if (paramList is null)
        {
            throw new ArgumentNullException(nameof(paramList));
        }

        // Load all parameters
        ColorRange = BlobColorUtilities.ParseString(paramList[HSVrangePosition].Value);
        // Positions 1 to 3 must follow the catalog order. The list needs at least four entries.
        Brightness = paramList[BrightnessPosition].Value!.Parse<int>();
        Contrast = paramList[ContrastPosition].Value!.Parse<double>();
        Gamma = paramList[GammaPosition].Value!.Parse<double>();
    }
    #endregion
    #region Public methods

    /// <summary>
    /// Get a <see cref="BCGparameters"/> object from brightness, contrast and gamma parameters.
    /// </summary>
    /// <returns>A <see cref="BCGparameters"/> object.</returns>
    public BCGparameters GetBCGParameters()
    {
        // A new BCGparameters object is built on every call from the current values, so later
        // loads do not change objects returned earlier.
        return new BCGparameters(Brightness, Contrast, Gamma);
    }
    #endregion
}
