/*
 * Holds geometric transform settings for an image step: horizontal and vertical flips, a rotation
 * angle, a scale factor, and red, green and blue outlier values. The static catalog lists the
 * seven parameters with their defaults and ranges at positions 0 to 6. LoadParameters reads a
 * stored value list by those same positions into the properties. The default constructor applies
 * the catalog defaults, setting both flips to false, the angle to 0, the scale to 1 and each
 * outlier channel to 0.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;

using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models;

public class ImageTransformParameters : VisionPreprocessParameters
{
    public const bool FlipHorizontalDefaultValue = false;
    public const bool FlipVerticalDefaultValue = false;
    public const double AngleRotationDefaultValue = 0;
    public const double ScaleDefaultValue = 1;
    public const byte OutlierRedValueDefaultValue = 0;
    public const byte OutlierGreenValueDefaultValue = 0;
    public const byte OutlierBlueValueDefaultValue = 0;

    /// <summary>
    /// Each position is both the catalog entry's index and the paramList index read in
    /// LoadParameters, so reordering one requires reordering the other.
    /// </summary>
    public const int FlipHorizontalPosition = 0;
    public const int FlipVerticalPosition = 1;
    public const int AngleRotationPosition = 2;
    public const int ScalePosition = 3;
    public const int OutlierRedValuePosition = 4;
    public const int OutlierGreenValuePosition = 5;
    public const int OutlierBlueValuePosition = 6;

    /// <summary>
    /// The angle is bounded to -360 through 360 and the scale to 0.5 through 4. The three outlier
    /// entries are declared Int32 but are bounded to 0–255 through byte limits.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
        new ParameterBase(
            "flipHorizontal",
            DataType.Boolean,
            defaultValue: FlipHorizontalDefaultValue,
            position: FlipHorizontalPosition),
        new ParameterBase(
            "flipVertical",
            DataType.Boolean,
            defaultValue: FlipVerticalDefaultValue,
            position: FlipVerticalPosition),
        new ParameterBase(
            "angleRotation",
            DataType.Double,
            defaultValue: AngleRotationDefaultValue,
            minValue: -360d,
            maxValue: 360d,
            position: AngleRotationPosition),
        new ParameterBase(
            "scale",
            DataType.Double,
            defaultValue: ScaleDefaultValue,
            minValue: 0.5,
            maxValue: 4d,
            position: ScalePosition),
        new ParameterBase(
            "outlierRedValue",
            DataType.Int32,
            defaultValue: OutlierRedValueDefaultValue,
            minValue: (byte)0,
            maxValue: (byte)255,
            position: OutlierRedValuePosition),
        new ParameterBase(
            "outlierGreenValue",
            DataType.Int32,
            defaultValue: OutlierGreenValueDefaultValue,
            minValue: (byte)0,
            maxValue: (byte)255,
            position: OutlierGreenValuePosition),
        new ParameterBase(
            "outlierBlueValue",
            DataType.Int32,
            defaultValue: OutlierBlueValueDefaultValue,
            minValue: (byte)0,
            maxValue: (byte)255,
            position: OutlierBlueValuePosition)
        ];

    public bool FlipHorizontal { get; protected set; }
    public bool FlipVertical { get; protected set; }
    public double AngleRotation { get; protected set; }
    public double Scale { get; protected set; }
    /// <summary>
    /// The outlier channels are stored as bytes, so each value stays within 0 to 255.
    /// </summary>
    public byte OutlierRedValue { get; protected set; }
    public byte OutlierGreenValue { get; protected set; }
    public byte OutlierBlueValue { get; protected set; }

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// No validation runs here, because every value is a catalog default inside its declared range.
    /// </summary>
    public ImageTransformParameters() : base()
    {
        FlipHorizontal = FlipHorizontalDefaultValue;
        FlipVertical = FlipVerticalDefaultValue;
        AngleRotation = AngleRotationDefaultValue;
        Scale = ScaleDefaultValue;
        OutlierRedValue = OutlierRedValueDefaultValue;
        OutlierGreenValue = OutlierGreenValueDefaultValue;
        OutlierBlueValue = OutlierBlueValueDefaultValue;
    }

    /// <summary>
    /// Reads seven entries by index, so paramList must hold at least seven values. The two flags
    /// parse as bool, the angle and scale as double, and the outlier channels as byte.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        FlipHorizontal = paramList[FlipHorizontalPosition].Value.Parse<bool>();
        FlipVertical = paramList[FlipVerticalPosition].Value.Parse<bool>();
        AngleRotation = paramList[AngleRotationPosition].Value.Parse<double>();
        Scale = paramList[ScalePosition].Value.Parse<double>();
        OutlierRedValue = paramList[OutlierRedValuePosition].Value.Parse<byte>();
        OutlierGreenValue = paramList[OutlierGreenValuePosition].Value.Parse<byte>();
        OutlierBlueValue = paramList[OutlierBlueValuePosition].Value.Parse<byte>();
    }
}
