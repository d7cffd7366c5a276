using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the blob colour step: the HSV range to measure, the share of the ROI it must
/// cover, and an optional range whose pixels are left out of the count.
/// </summary>
public class BlobColorParameters : VisionProcessParameters
{
    public static readonly BlobColorHueRange ColorRangeDefaultValue = new(0, 30, 0, 100, 0, 100);
    public static readonly BlobColorHueRange ColorRangeToExcludeDefaultValue = new(0, 360, 0, 100, 0, 10);
    public const double AreaPercentageDefaultValue = 50;
    public const bool InvertHueRangeDefaultValue = false;
    public const bool ExcludeColorRangeEnabledDefaultValue = false;

    public const int ColorRangePosition = 0;
    public const int AreaPercentagePosition = 1;
    public const int InvertHueRangePosition = 2;
    public const int ExcludeColorRangeEnabledPosition = 3;
    public const int ColorRangeToExcludePosition = 4;

    /// <summary>
    /// The colour range to measure (percentage scale).
    /// </summary>
    public BlobColorHueRange ColorRange { get; protected set; }

    /// <summary>
    /// Minimum share of the ROI, in percent, the colour must cover.
    /// </summary>
    public double AreaPercentage { get; protected set; }

    /// <summary>
    /// True to measure the hues outside the hue range instead of inside it.
    /// </summary>
    public bool InvertHueRange { get; protected set; }

    /// <summary>
    /// True to leave the pixels of <see cref="ColorRangeToExclude"/> out of the count.
    /// </summary>
    public bool ExcludeColorRangeEnabled { get; protected set; }

    /// <summary>
    /// The colour range whose pixels are left out (percentage scale).
    /// </summary>
    public BlobColorHueRange ColorRangeToExclude { get; protected set; }

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("colorRange", DataType.ColorHSV, new Tuple<int, int, int, int, int, int>(0, 30, 0, 100, 0, 100), 0, 360, position: ColorRangePosition),
        new("areaPercentage", DataType.Double, AreaPercentageDefaultValue, 0.0, 100.0, position: AreaPercentagePosition),
        new("invertHueRange", DataType.Boolean, InvertHueRangeDefaultValue, position: InvertHueRangePosition),
        new("excludeColorRange", DataType.Boolean, ExcludeColorRangeEnabledDefaultValue, position: ExcludeColorRangeEnabledPosition),
        new("colorRangeToExclude", DataType.ColorHSV, new Tuple<int, int, int, int, int, int>(0, 360, 0, 100, 0, 10), 0, 360, position: ColorRangeToExcludePosition),
    };

    public BlobColorParameters()
    {
        ColorRange = ColorRangeDefaultValue;
        AreaPercentage = AreaPercentageDefaultValue;
        InvertHueRange = InvertHueRangeDefaultValue;
        ExcludeColorRangeEnabled = ExcludeColorRangeEnabledDefaultValue;
        ColorRangeToExclude = ColorRangeToExcludeDefaultValue;
    }

    public BlobColorParameters(BlobColorParameters basedOn)
    {
        ColorRange = basedOn.ColorRange;
        AreaPercentage = basedOn.AreaPercentage;
        InvertHueRange = basedOn.InvertHueRange;
        ExcludeColorRangeEnabled = basedOn.ExcludeColorRangeEnabled;
        ColorRangeToExclude = basedOn.ColorRangeToExclude;
    }

    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        ColorRange = BlobColorUtilities.ParseString(paramList[ColorRangePosition].Value);
        AreaPercentage = paramList[AreaPercentagePosition].Value.Parse<double>();
        InvertHueRange = paramList[InvertHueRangePosition].Value.Parse<bool>();
        ExcludeColorRangeEnabled = paramList[ExcludeColorRangeEnabledPosition].Value.Parse<bool>();
        ColorRangeToExclude = BlobColorUtilities.ParseString(paramList[ColorRangeToExcludePosition].Value);
    }

    public override object Clone() => new BlobColorParameters(this);
}
