using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents the parameters for a preprocessing bitwise operation.
/// </summary>
public class BitwiseParameters : VisionPreprocessParameters
{
    #region Constants
    /// <summary>
    /// The default value for the <see cref="Operation"/> property.
    /// </summary>
    public const BitwiseOperation OperationDefaultValue = BitwiseOperation.NOT;

    /// <summary>
    /// The default value for the <see cref="SecondBitmapPath"/> property.
    /// </summary>
    public const string BitmapPathDefaultValue = "";

    /// <summary>
    /// The default value for the <see cref="UsePixelValue"/> property.
    /// </summary>
    public const bool UsePixelValueDefaultValue = true;

    /// <summary>
    /// The default value for the <see cref="RedValue"/> property.
    /// </summary>
    public const byte RedDefaultValue = 0;

    /// <summary>
    /// The default value for the <see cref="GreenValue"/> property.
    /// </summary>
    public const byte GreenDefaultValue = 0;

    /// <summary>
    /// The default value for the <see cref="BlueValue"/> property.
    /// </summary>
    public const byte BlueDefaultValue = 0;

    // Position constants
    public const int OperationPosition = 0;
    /// <summary>
    /// Each position is the index of the setting in both the catalog and the stored row list read
    /// by LoadParameters. Changing one without the other makes values load into the wrong property.
    /// </summary>
    public const int BitmapPathPosition = 1;
    public const int UsePixelValuePosition = 2;
    public const int RedPosition = 3;
    public const int GreenPosition = 4;
    public const int BluePosition = 5;

    /// <summary>
    /// Constant array that contains the catalog of the parameters list.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
            new ParameterBase(name: "operation",
                dataType: DataType.Enum,
                defaultValue: OperationDefaultValue,
                enumType: typeof(BitwiseOperation),
                position: OperationPosition
            ),
            new ParameterBase(name: "bitmap2",
                dataType: DataType.Imagepath,
                defaultValue: BitmapPathDefaultValue,
                position: BitmapPathPosition
            ),
            new ParameterBase(name: "UsePixelValue",
                dataType: DataType.Boolean,
                defaultValue: UsePixelValueDefaultValue,
                position: UsePixelValuePosition
            ),
            new ParameterBase(name: "Red",
                dataType: DataType.Byte,
                defaultValue: RedDefaultValue,
                minValue: (byte)0,
                maxValue: (byte)255,
                position: RedPosition
            ),
            new ParameterBase(name: "Green",
                dataType: DataType.Byte,
                defaultValue: GreenDefaultValue,
                minValue: (byte)0,
                maxValue: (byte)255,
                position: GreenPosition
            ),
            new ParameterBase(name: "Blue",
                dataType: DataType.Byte,
                defaultValue: BlueDefaultValue,
                minValue: (byte)0,
                maxValue: (byte)255,
                position: BluePosition
            )
        ];
    #endregion
    #region Public properties
    /// <summary>
    /// Gets the bitwise operation of this <see cref="BitwiseParameters"/> object.
    /// </summary>
    public BitwiseOperation Operation { get; protected set; }

    /// <summary>
    /// Gets the shared path of the secondary bitmap, applicable to <see cref="Core.Utilities.VisionPreprocessUtilities.ApplyBitwiseOperationAsync(byte[], ClassMatch, BitwiseParameters, System.Threading.CancellationToken)"/> operation.
    /// </summary>
    public string SecondBitmapPath { get; protected set; }

    /// <summary>
    /// Gets the boolean value that determines whether use a custom color to compute bitwise operation.
    /// </summary>
    /// /// <remarks>
    /// If false, uses a specific <see cref="Models.ClassMatch"/>, having the bitmap specified by <see cref="SecondBitmapPath"/> property.
    /// </remarks>
    public bool UsePixelValue { get; protected set; }

    /// <summary>
    /// Gets the red channel value of this <see cref="BitwiseParameters"/> object.
    /// </summary>
    public byte RedValue { get; protected set; }

    /// <summary>
    /// Gets the green channel value of this <see cref="BitwiseParameters"/> object.
    /// </summary>
    public byte GreenValue { get; protected set; }

    /// <summary>
    /// Gets the blue channel value of this <see cref="BitwiseParameters"/> object.
    /// </summary>
    public byte BlueValue { get; protected set; }

    /// <inheritdoc/>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
    {
        // All instances share one static catalog, so it must not hold per-instance state.
        get { return ParameterCatalogStatic; }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BitwiseParameters"/> class with default parameter values.
    /// </summary>
    public BitwiseParameters()
    {
        // The defaults mirror the catalog entries, so a fresh instance describes the same settings
        // that the catalog advertises.
        Operation = OperationDefaultValue;
        SecondBitmapPath = BitmapPathDefaultValue;
        // With the default of true, the custom RGB colour is used rather than a second bitmap, so
        // the empty default path is not needed.
        UsePixelValue = UsePixelValueDefaultValue;
        RedValue = RedDefaultValue;
        GreenValue = GreenDefaultValue;
        BlueValue = BlueDefaultValue;
    }
    #endregion
    #region Protected methods

    /// <inheritdoc/>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // The row list is indexed by position, so it must hold at least six entries ordered as in
        // the catalog. A shorter list throws while reading it.
        Operation = paramList[OperationPosition].Value!.Parse<BitwiseOperation>();
        // The path is taken as stored, without parsing. An empty path is kept as it is.
        SecondBitmapPath = paramList[BitmapPathPosition].Value;
        UsePixelValue = paramList[UsePixelValuePosition].Value!.Parse<bool>();
        // Parsing to byte limits each channel to 0–255, the same range the catalog declares.
        RedValue = paramList[RedPosition].Value!.Parse<byte>();
        GreenValue = paramList[GreenPosition].Value!.Parse<byte>();
        BlueValue = paramList[BluePosition].Value!.Parse<byte>();
    }
    #endregion
}
