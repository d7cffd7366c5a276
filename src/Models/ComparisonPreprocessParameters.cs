using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents the comparison preprocess pixel value-based parameter class.
/// </summary>
public class ComparisonPreprocessParameters : VisionPreprocessParameters, IPixelValuedPreprocessParameters<byte>
{
    #region Constants
    /// <summary>
    /// The default value of the <see cref="Operation"/> property.
    /// </summary>
    public const ComparisonOperation OperationDefaultValue = ComparisonOperation.GreaterOrEqual;

    /// <summary>
    /// The default value of the <see cref="Red"/> property.
    /// </summary>
    public const byte RedDefaultValue = 0;

    /// <summary>
    /// The default value of the <see cref="Green"/> property.
    /// </summary>
    public const byte GreenDefaultValue = 0;

    /// <summary>
    /// The default value of the <see cref="Blue"/> property.
    /// </summary>
    public const byte BlueDefaultValue = 0;

    // Position constants
    public const int OperationPosition = 0;
    /// <summary>
    /// These positions index both the catalog and the stored rows. The operation comes first,
    /// followed by the red, green and blue channels.
    /// </summary>
    public const int RedPosition = 1;
    public const int GreenPosition = 2;
    public const int BluePosition = 3;

    // Min/Max constants
    public const byte ChannelMinValue = 0;
    /// <summary>
    /// Byte channels cannot fall outside 0–255, so range checks against these limits always pass
    /// for byte arguments. The limits are still stated for the catalog.
    /// </summary>
    public const byte ChannelMaxValue = 255;

    /// <summary>
    /// Constant array that contains the catalog of the parameters list.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
            new ParameterBase(name: "operation",
                dataType: DataType.Enum,
                defaultValue: OperationDefaultValue,
                enumType: typeof(ComparisonOperation),
                position: OperationPosition
            ),
            new ParameterBase(name: "Red",
                dataType: DataType.Byte,
                defaultValue: RedDefaultValue,
                minValue: ChannelMinValue,
                maxValue: ChannelMaxValue,
                position: RedPosition
            ),
            new ParameterBase(name: "Green",
                dataType: DataType.Byte,
                defaultValue: GreenDefaultValue,
                minValue: ChannelMinValue,
                maxValue: ChannelMaxValue,
                position: GreenPosition
            ),
            new ParameterBase(name: "Blue",
                dataType: DataType.Byte,
                defaultValue: BlueDefaultValue,
                minValue: ChannelMinValue,
                maxValue: ChannelMaxValue,
                position: BluePosition
            )
        ];
    #endregion
    #region Public properties

    /// <summary>
    /// Gets the comparison operation of this <see cref="ComparisonPreprocessParameters"/> object.
    /// </summary>
    public ComparisonOperation Operation { get; protected set; }

    /// <inheritdoc/>
    public byte Red { get; protected set; }

    /// <inheritdoc/>
    public byte Green { get; protected set; }

    /// <inheritdoc/>
    public byte Blue { get; protected set; }

    /// <inheritdoc/>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
    {
        get { return ParameterCatalogStatic; }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ComparisonPreprocessParameters"/> class with default parameter values.
    /// </summary>    
    public ComparisonPreprocessParameters()
    {
        Operation = OperationDefaultValue;
        Red = RedDefaultValue;
        Green = GreenDefaultValue;
        Blue = BlueDefaultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ComparisonPreprocessParameters"/> class.
    /// </summary>
    /// <param name="operation">The logical operation.</param>
    /// <param name="red">The red channel value.</param>
    /// <param name="green">The green channel value.</param>
    /// <param name="blue">The blue channel value.</param>
    public ComparisonPreprocessParameters(ComparisonOperation operation, byte red, byte green, byte blue)
    {
        // Undeclared comparison values are rejected before any assignment.
        ValidateEnumValue(operation);
        ValidateParameterRange(nameof(red), red, ChannelMinValue, ChannelMaxValue);
        ValidateParameterRange(nameof(green), green, ChannelMinValue, ChannelMaxValue);
        ValidateParameterRange(nameof(blue), blue, ChannelMinValue, ChannelMaxValue);

        // Assignment happens only after all the validation above has succeeded.
        Operation = operation;
        Red = red;
        Green = green;
        Blue = blue;
    }
    #endregion
    #region Protected methods

    /// <inheritdoc/>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // The list must hold at least four entries ordered as in the catalog. Each channel parses
        // to a byte, which keeps it within 0–255.
        Operation = paramList[OperationPosition].Value!.Parse<ComparisonOperation>();
        Red = paramList[RedPosition].Value!.Parse<byte>();
        Green = paramList[GreenPosition].Value!.Parse<byte>();
        Blue = paramList[BluePosition].Value!.Parse<byte>();
    }
    #endregion
    #region Public methods

    /// <summary>
    /// Returns the average value of <see cref="Red"/>, <see cref="Green"/>, and <see cref="Blue"/> properties.
    /// </summary>
    /// <returns>The value of the pixel as an average of the three RGB bitmap channels.</returns>
    public byte GetAverageValue()
    {
        // The sum is divided as a double, so the byte addition cannot wrap. For example, 10+20+31
        // = 61, and 61/3 ≈ 20.33, which rounds to 20. The result is always 0–255, because the
        // average of bytes cannot leave that range.
        return (byte)Math.Clamp(Math.Round((Blue + Green + Red) / 3d), ChannelMinValue, ChannelMaxValue);
    }
    #endregion
}
