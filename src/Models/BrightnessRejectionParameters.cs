/*
 * Holds the three integer settings for a brightness-based rejection step: a lower and an upper
 * brightness bound and a pixel-count limit. The static catalog gives each setting a name, a
 * default, a range and a list position. LoadParameters reads stored values back by those same
 * positions, so the catalog order and the position constants must stay in step.
 */
using System.Collections.Generic;

using static GALMEZA.CommonModels.DataType;
using static GALMEZA.CommonModels.ParityType;
using static GALMEZA.Extensions.ParsingExtensions;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class BrightnessRejectionParameters : VisionProcessParameters
{
    public const int MinDefaultValue = 0;
    /// <summary>
    /// byte.MaxValue is 255, so the default window of 0 to 255 covers the full 8-bit range. The
    /// catalog uses the same pair as the allowed bounds for both brightness settings.
    /// </summary>
    public const int MaxDefaultValue = byte.MaxValue;
    public const int MaxPixelCountDefaultValue = 100;

    public const int MinValuePosition = 0;
    public const int MaxValuePosition = 1;
    public const int MaxPixelCountPosition = 2;

    public int MinValue { get; protected set; }
    public int MaxValue { get; protected set; }
    public int MaxPixelCount { get; protected set; }
    
    /// <summary>
    /// Entries are listed in position order. maxPixelCount is marked canBeModified: false, defaults
    /// to 100 and allows values up to 10000000.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("minBrightness", DataType.Int32, MinDefaultValue, MinDefaultValue, MaxDefaultValue, position: MinValuePosition),
        new("maxBrightness", DataType.Int32, MaxDefaultValue, MinDefaultValue, MaxDefaultValue, position: MaxValuePosition),
        new("maxPixelCount", DataType.Int32, MaxPixelCountDefaultValue, MinDefaultValue, 10000000, canBeModified:false, position: MaxPixelCountPosition),
    };
    
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public BrightnessRejectionParameters()
    {
        MinValue = MinDefaultValue;
        MaxValue = MaxDefaultValue;
        MaxPixelCount = MaxPixelCountDefaultValue;
    }
    
    public BrightnessRejectionParameters(int minValue, int maxValue, int maxPixelCount)
    {
        MinValue = minValue;
        MaxValue = maxValue;
        MaxPixelCount = maxPixelCount;
    }
    
    public BrightnessRejectionParameters(BrightnessRejectionParameters basedOn)
    {
        MinValue = basedOn.MinValue;
        MaxValue = basedOn.MaxValue;
        MaxPixelCount = basedOn.MaxPixelCount;
    }

    /// <summary>
    /// Each position constant indexes straight into paramList, so the list must hold at least three
    /// entries ordered as in the catalog. A shorter list fails at the indexer.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        MinValue = paramList[MinValuePosition].Value.Parse<int>();
        MaxValue = paramList[MaxValuePosition].Value.Parse<int>();
        MaxPixelCount = paramList[MaxPixelCountPosition].Value.Parse<int>();
    }
    
    public override object Clone() => new BrightnessRejectionParameters(this);
}
