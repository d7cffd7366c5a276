/*
 * Holds an arithmetic operation choice and one operand value for each of the red, green and blue
 * channels, each in 0 to 255, for a pixel math preprocessing step. Instances come from the
 * defaults (Add with all channels 0), from the constructor that checks its arguments, from four
 * static helpers, or from LoadParameters. LoadParameters parses a stored list in the order given
 * by the Position constants, and the static catalog uses the same positions. GetAverageValue
 * reduces the three channels to one rounded and clamped number.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class MathOperationParameters : VisionPreprocessParameters, IPixelValuedPreprocessParameters<double>
{
    //Defaults
    public const MathOperation OperationDefaultValue = MathOperation.Add;
    public const double RedDefaultValue = 0;
    public const double GreenDefaultValue = 0;
    public const double BlueDefaultValue = 0;

    //Params
    public const int OperationPosition = 0;
    public const int RedPosition = 1;
    public const int GreenPosition = 2;
    public const int BluePosition = 3;

    /// <summary>
    /// These bounds are used by the constructor checks, by the catalog entries and by the clamp in
    /// GetAverageValue.
    /// </summary>
    public const double ChannelMinValue = 0;
    public const double ChannelMaxValue = byte.MaxValue;

    #region Constructors
    public MathOperationParameters()
    {
        Operation = OperationDefaultValue;
        Red = RedDefaultValue;
        Green = GreenDefaultValue;
        Blue = BlueDefaultValue;
    }

    /// <summary>
    /// The enum is checked first, then each channel against 0 to 255; properties are assigned only
    /// after all four check calls return.
    /// </summary>
    public MathOperationParameters(MathOperation operation, double red, double green, double blue)
    {
        ValidateEnumValue(operation);
        ValidateParameterRange(nameof(red), red, ChannelMinValue, ChannelMaxValue);
        ValidateParameterRange(nameof(green), green, ChannelMinValue, ChannelMaxValue);
        ValidateParameterRange(nameof(blue), blue, ChannelMinValue, ChannelMaxValue);

        Operation = operation;
        Red = red;
        Green = green;
        Blue = blue;
    }

    /// <summary>
    /// Each of these helpers builds an instance for one operation and sets all three channels to
    /// zero, which falls within the channel bounds.
    /// </summary>
    public static MathOperationParameters GenerateLogaritmicParameters() {
        return new MathOperationParameters(MathOperation.Logarithmic, 0, 0, 0);
    }

    public static MathOperationParameters GenerateExponentialParameters() {
        return new MathOperationParameters(MathOperation.Exponential, 0, 0, 0);
    }

    public static MathOperationParameters GenerateSquareParameters() {
        return new MathOperationParameters(MathOperation.Square, 0, 0, 0);
    }

    public static MathOperationParameters GenerateSquareRootParameters() {
        return new MathOperationParameters(MathOperation.SquareRoot, 0, 0, 0);
    }
    #endregion

    #region Properties
    public MathOperation Operation { get; protected set; }
    public double Red { get; protected set; }
    public double Green { get; protected set; }
    public double Blue { get; protected set; }
    #endregion

    #region Static Instances
    /// <summary>
    /// The operation entry passes the enum type, while the channel entries take their names from
    /// nameof, giving "Red", "Green" and "Blue".
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("operation",
            DataType.Enum,
            OperationDefaultValue,
            null,
            null,
            ParityType.None,
            true,
           typeof(MathOperation),
            position: OperationPosition),

        new(nameof(Red),
            DataType.Double,
            RedDefaultValue,
            ChannelMinValue,
            ChannelMaxValue,
            ParityType.None,
            true,
            position: RedPosition),

        new(nameof(Green),
            DataType.Double,
            GreenDefaultValue,
            ChannelMinValue,
            ChannelMaxValue,
            ParityType.None,
            true,
            position: GreenPosition),

        new(nameof(Blue),
            DataType.Double,
            BlueDefaultValue,
            ChannelMinValue,
            ChannelMaxValue,
            ParityType.None,
            true,
            position: BluePosition)
    };
    #endregion

    #region PixelValuedPreprocessParameters
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// Reads four values by position with no range check, so channels loaded here can fall outside
    /// the bounds the constructor enforces.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        Operation = paramList[OperationPosition].Value.Parse<MathOperation>();
        Red = paramList[RedPosition].Value.Parse<double>();
        Green = paramList[GreenPosition].Value.Parse<double>();
        Blue = paramList[BluePosition].Value.Parse<double>();
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Averages the three channels, rounds to three decimals, then clamps to 0 to 255. Example: Red
    /// 10, Green 20 and Blue 31 give 61 / 3 = 20.333…, which rounds to 20.333. Math.Round with a
    /// digit count rounds midpoints to even by default. The clamp keeps the result in range even
    /// when the stored channels were loaded without checks.
    /// </summary>
    public double GetAverageValue()
    {
        var avg = Math.Round((Blue + Green + Red) / 3, 3);
        return Math.Clamp(avg, ChannelMinValue, ChannelMaxValue);
    }
    #endregion
}
