/*
 * Holds the settings of a line count step: the lowest and highest line counts that pass, and the
 * settings of the fast line detector and of the drawn result. Every stored value has a default
 * constant, a position constant and a catalog entry. The parameterless constructor sets the
 * defaults, the copy constructor copies each value, and LoadParameters reads them back from a
 * stored list by position. LineColor stands apart: the parameterless constructor sets it to red
 * and the copy constructor copies it, but it is never stored or loaded, while CannyUseL2Gradient
 * is always false.
 */
using System.Drawing;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the line count step: the accepted count range and the fast line detector
/// settings. The defaults of the detector are those of OpenCV's FastLineDetector.
/// </summary>
public class LineCountParameters : VisionProcessParameters, IFastLineDetectionParameters
{
    /// <summary>
    /// The constructor and the catalog share these defaults; with MinCount 0 and MaxCount 10, the
    /// step passes for any count from 0 to 10 lines.
    /// </summary>
    public const uint MinCountDefaultValue = 0;
    public const uint MaxCountDefaultValue = 10;
    public const int LengthThresholdDefaultValue = 10;
    public const double DistanceThresholdDefaultValue = 1.414213562;
    public const bool MergeLinesDefaultValue = false;
    public const int CannyKernelSizeDefaultValue = 3;
    public const int CannyLowerThresholdDefaultValue = 50;
    /// <summary>
    /// Both Canny threshold defaults are 50, so the lower and upper thresholds start out equal.
    /// </summary>
    public const int CannyUpperThresholdDefaultValue = 50;
    public const int LineThicknessDefaultValue = 2;
    public const bool UseOriginalBackgroundDefaultValue = true;
    public const int MaxLinesAllowedDefaultValue = 100;

    /// <summary>
    /// The positions are plain indices 0 to 10 into the stored list. Each must match the order of
    /// the catalog entries and of the reads in LoadParameters, so a stored list needs all 11
    /// entries.
    /// </summary>
    public const int MinCountPosition = 0;
    public const int MaxCountPosition = 1;
    public const int LengthThresholdPosition = 2;
    public const int DistanceThresholdPosition = 3;
    public const int MergeLinesPosition = 4;
    public const int CannyKernelSizePosition = 5;
    public const int CannyLowerThresholdPosition = 6;
    public const int CannyUpperThresholdPosition = 7;
    public const int LineThicknessPosition = 8;
    public const int UseOriginalBackgroundPosition = 9;
    public const int MaxLinesAllowedPosition = 10;

    /// <summary>
    /// Minimum number of lines for the step to pass.
    /// </summary>
    public uint MinCount { get; protected set; }

    /// <summary>
    /// Maximum number of lines for the step to pass.
    /// </summary>
    public uint MaxCount { get; protected set; }

    /// <summary>
    /// The catalog range is 0 to 10000, with a default of 10.
    /// </summary>
    public int LengthThreshold { get; protected set; }

    /// <summary>
    /// The catalog range is 0.0 to 100.0.
    /// </summary>
    public double DistanceThreshold { get; protected set; }

    public bool MergeLines { get; protected set; }

    /// <summary>
    /// The catalog allows odd sizes from 3 to 7, so 3, 5 or 7.
    /// </summary>
    public int CannyKernelSize { get; protected set; }

    public int CannyLowerThreshold { get; protected set; }

    public int CannyUpperThreshold { get; protected set; }

    /// <summary>
    /// The fast line detector has no L2 gradient option.
    /// </summary>
    public bool CannyUseL2Gradient => false;

    /// <summary>
    /// Thickness of the drawn lines; the catalog range is 1 to 15.
    /// </summary>
    public int LineThickness { get; protected set; }

    public bool UseOriginalBackground { get; protected set; }

    /// <summary>
    /// The catalog range is 1 to 5000, with a default of 100.
    /// </summary>
    public int MaxLinesAllowed { get; protected set; }

    /// <summary>
    /// Colour the found lines are drawn in; it has no catalog entry.
    /// </summary>
    public Color LineColor { get; protected set; }

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// MinCount and MaxCount are the only entries marked required, and both allow the full uint
    /// range; the other entries carry their own bounds and defaults.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("MinCount", DataType.UInt32, MinCountDefaultValue, 0, uint.MaxValue, isRequired: true, position: MinCountPosition),
        new("MaxCount", DataType.UInt32, MaxCountDefaultValue, 0, uint.MaxValue, isRequired: true, position: MaxCountPosition),
        new("lengthThreshold", DataType.Int32, LengthThresholdDefaultValue, 0, 10000, position: LengthThresholdPosition),
        new("distanceThreshold", DataType.Double, DistanceThresholdDefaultValue, 0.0, 100.0, position: DistanceThresholdPosition),
        new("mergeLines", DataType.Boolean, MergeLinesDefaultValue, position: MergeLinesPosition),
        new("kernelSize", DataType.Int32, CannyKernelSizeDefaultValue, 3, 7, ParityType.Odd, position: CannyKernelSizePosition),
        new("cannyLowerThreshold", DataType.Int32, CannyLowerThresholdDefaultValue, 0, 500, position: CannyLowerThresholdPosition),
        new("cannyUpperThreshold", DataType.Int32, CannyUpperThresholdDefaultValue, 0, 500, position: CannyUpperThresholdPosition),
        new("lineThickness", DataType.Int32, LineThicknessDefaultValue, 1, 15, position: LineThicknessPosition),
        new("useOriginalBackground", DataType.Boolean, UseOriginalBackgroundDefaultValue, position: UseOriginalBackgroundPosition),
        new("maxLinesAllowed", DataType.Int32, MaxLinesAllowedDefaultValue, 1, 5000, position: MaxLinesAllowedPosition),
    };

    /// <summary>
    /// Sets every stored value to its default, and sets LineColor to red; apart from the copy
    /// constructor, this is the only place LineColor gets a value.
    /// </summary>
    public LineCountParameters()
    {
        MinCount = MinCountDefaultValue;
        MaxCount = MaxCountDefaultValue;
        LengthThreshold = LengthThresholdDefaultValue;
        DistanceThreshold = DistanceThresholdDefaultValue;
        MergeLines = MergeLinesDefaultValue;
        CannyKernelSize = CannyKernelSizeDefaultValue;
        CannyLowerThreshold = CannyLowerThresholdDefaultValue;
        CannyUpperThreshold = CannyUpperThresholdDefaultValue;
        LineThickness = LineThicknessDefaultValue;
        UseOriginalBackground = UseOriginalBackgroundDefaultValue;
        MaxLinesAllowed = MaxLinesAllowedDefaultValue;
        LineColor = Color.Red;
    }

    /// <summary>
    /// Copies each value, LineColor included, so a copy draws in the same colour as its source.
    /// </summary>
    public LineCountParameters(LineCountParameters basedOn)
    {
        MinCount = basedOn.MinCount;
        MaxCount = basedOn.MaxCount;
        LengthThreshold = basedOn.LengthThreshold;
        DistanceThreshold = basedOn.DistanceThreshold;
        MergeLines = basedOn.MergeLines;
        CannyKernelSize = basedOn.CannyKernelSize;
        CannyLowerThreshold = basedOn.CannyLowerThreshold;
        CannyUpperThreshold = basedOn.CannyUpperThreshold;
        LineThickness = basedOn.LineThickness;
        UseOriginalBackground = basedOn.UseOriginalBackground;
        MaxLinesAllowed = basedOn.MaxLinesAllowed;
        LineColor = basedOn.LineColor;
    }

    /// <summary>
    /// Reads the 11 values by position. LineColor is not read, so it keeps whatever value the
    /// object already had, for example red after the parameterless constructor.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        MinCount = paramList[MinCountPosition].Value.Parse<uint>();
        MaxCount = paramList[MaxCountPosition].Value.Parse<uint>();
        LengthThreshold = paramList[LengthThresholdPosition].Value.Parse<int>();
        DistanceThreshold = paramList[DistanceThresholdPosition].Value.Parse<double>();
        MergeLines = paramList[MergeLinesPosition].Value.Parse<bool>();
        CannyKernelSize = paramList[CannyKernelSizePosition].Value.Parse<int>();
        CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<int>();
        CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<int>();
        LineThickness = paramList[LineThicknessPosition].Value.Parse<int>();
        UseOriginalBackground = paramList[UseOriginalBackgroundPosition].Value.Parse<bool>();
        MaxLinesAllowed = paramList[MaxLinesAllowedPosition].Value.Parse<int>();
    }

    /// <summary>
    /// Builds the clone through the copy constructor, so it carries LineColor along with every
    /// stored value.
    /// </summary>
    public override object Clone() => new LineCountParameters(this);
}
