using GALMEZA.Utilities;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// An HSV colour range. On the percentage scale saturation and value go from 0 to 100; on the
/// computation scale (that of a 32-bit float HSV image) saturation goes from 0 to 1 and value from
/// 0 to 255. Hue is in degrees (0 to 360) on both.
/// </summary>
public class HSVRange
{
    /// <summary>
    /// The hue ranges, in degrees.
    /// </summary>
    public HueTestableRanges HueRanges { get; private set; }

    /// <summary>
    /// The saturation range.
    /// </summary>
    public Range<double> SaturationRange { get; }

    /// <summary>
    /// The value range.
    /// </summary>
    public Range<double> ValueRange { get; }

    /// <summary>
    /// True when saturation and value are on the percentage scale.
    /// </summary>
    public bool IsPercentage { get; }

    /// <summary>
    /// Creates a range from its three components.
    /// </summary>
    public HSVRange(HueTestableRanges hueRanges, Range<double> saturationRange, Range<double> valueRange, bool isPercentage)
    {
        HueRanges = hueRanges;
        SaturationRange = saturationRange;
        ValueRange = valueRange;
        IsPercentage = isPercentage;
    }

    /// <summary>
    /// The range on the computation scale (saturation 0-1, value 0-255).
    /// </summary>
    public HSVRange GetComputationRanges() => !IsPercentage ? this : new HSVRange(HueRanges,
        new Range<double>(HSV.ToComputableSaturation(SaturationRange.Min), HSV.ToComputableSaturation(SaturationRange.Max)),
        new Range<double>(HSV.ToComputableValue(ValueRange.Min), HSV.ToComputableValue(ValueRange.Max)), false);

    /// <summary>
    /// The range on the percentage scale (saturation and value 0-100).
    /// </summary>
    public HSVRange GetPercentageRanges() => IsPercentage ? this : new HSVRange(HueRanges,
        new Range<double>(HSV.ToPercentageSaturation(SaturationRange.Min), HSV.ToPercentageSaturation(SaturationRange.Max)),
        new Range<double>(HSV.ToPercentageValue(ValueRange.Min), HSV.ToPercentageValue(ValueRange.Max)), true);

    /// <summary>
    /// Replaces a single hue range by its complement on the hue circle (two ranges), so the
    /// colours outside it are selected. Nothing changes when two hue ranges are already set.
    /// </summary>
    public void InvertOnSingleRange()
    {
        if (HueRanges.SecondRange is not null) return;
        HueRanges = new HueTestableRanges(new Range<double>(0, HueRanges.FirstRange.Min), new Range<double>(HueRanges.FirstRange.Max, 360));
    }

    /// <summary>
    /// The percentage range around an expected colour: each lower bound is the colour minus its
    /// lower offset and each upper bound the colour plus its upper offset. Saturation and value are
    /// clamped to 0-100; a hue range that crosses 0 or 360 is split into two ranges.
    /// </summary>
    public static HSVRange GetRangeValues(HSV expectedHSV, HSVtolerance tolerances)
    {
        HSV hsv = expectedHSV.ToPercentageHSV();
        double hueMin = hsv.Hue - tolerances.HueLowerOffset, hueMax = hsv.Hue + tolerances.HueUpperOffset;
        HueTestableRanges hues = (hueMin, hueMax) switch
        {
            _ when hueMax - hueMin >= 360 => new(new Range<double>(0, 360), null),
            _ when hueMin < 0 => new(new Range<double>(0, hueMax), new Range<double>(hueMin + 360, 360)),
            _ when hueMax > 360 => new(new Range<double>(hueMin, 360), new Range<double>(0, hueMax - 360)),
            _ => new(new Range<double>(hueMin, hueMax), null)
        };
        var saturation = new Range<double>(Math.Max(0, hsv.Saturation - tolerances.SaturationLowerOffset), Math.Min(100, hsv.Saturation + tolerances.SaturationUpperOffset));
        var value = new Range<double>(Math.Max(0, hsv.Value - tolerances.ValueLowerOffset), Math.Min(100, hsv.Value + tolerances.ValueUpperOffset));
        return new HSVRange(hues, saturation, value, true);
    }
}
