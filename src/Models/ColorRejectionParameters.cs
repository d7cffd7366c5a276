/*
 * Holds the settings for a color-based rejection step: a pixel-count limit and an HSV range with
 * hue, saturation and value bounds. The catalog stores the range as a single ColorHSV entry. Its
 * default is a six-integer tuple built from the same constants as ColorRangeDefaultValue.
 * LoadParameters turns the stored string for that entry back into a BlobColorHueRange.
 */
using System.Collections.Generic;

using static GALMEZA.CommonModels.DataType;
using static GALMEZA.CommonModels.ParityType;
using static GALMEZA.Vision.Core.Utilities.BlobColorUtilities;
using static GALMEZA.Extensions.ParsingExtensions;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class ColorRejectionParameters : VisionProcessParameters
{
    public const int DefaultMinHue = 0, DefaultMaxHue = 30;
    public const int DefaultMinSaturation = 0, DefaultMaxSaturation = 100;
    public const int DefaultMinValue = 0, DefaultMaxValue = 100;
    
    /// <summary>
    /// Built once and assigned to every instance made by the parameterless constructor.
    /// </summary>
    public static readonly BlobColorHueRange ColorRangeDefaultValue = new(DefaultMinHue, DefaultMaxHue,
        DefaultMinSaturation, DefaultMaxSaturation, DefaultMinValue, DefaultMaxValue);

    public const int MaxPixelCountDefaultValue = 100;

    public const int MaxPixelCountPosition = 0;
    public const int HSVrangePosition = 1;

    public int MaxPixelCount { get; protected set; }
    public BlobColorHueRange ColorRange { get; protected set; }
    
    /// <summary>
    /// Here maxPixelCount takes position 0, unlike in the brightness parameters. The HSV entry at
    /// position 1 takes 0 and 360 as its bounds, which is the usual degree range of hue.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new ("maxPixelCount", DataType.Int32, MaxPixelCountDefaultValue, 0, 10000000, canBeModified:false, position: MaxPixelCountPosition),
        new ("HUELimits", ColorHSV, new System.Tuple<int, int, int, int, int, int>(DefaultMinHue, DefaultMaxHue,
            DefaultMinSaturation, DefaultMaxSaturation, DefaultMinValue, DefaultMaxValue), 0, 360, position: HSVrangePosition)
    };
    
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public ColorRejectionParameters()
    {
        MaxPixelCount = MaxPixelCountDefaultValue;
        ColorRange = ColorRangeDefaultValue;
    }

    public ColorRejectionParameters(int maxPixelCount, BlobColorHueRange range)
    {
        MaxPixelCount = maxPixelCount;
        // A null range throws ArgumentNullException instead of being stored.
        ColorRange = range ?? throw new System.ArgumentNullException(nameof(range));
    }
    
    public ColorRejectionParameters(ColorRejectionParameters basedOn)
    {
        MaxPixelCount = basedOn.MaxPixelCount;
        ColorRange = basedOn.ColorRange;
    }

    public override object Clone() => new ColorRejectionParameters(this);
    
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        MaxPixelCount = paramList[MaxPixelCountPosition].Value.Parse<int>();
        // The stored HSV value is read as a string and converted by ParseString, and the result is
        // assigned directly as the range.
        ColorRange = paramList[HSVrangePosition].Value.ParseString();
    }
}
