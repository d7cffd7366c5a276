/*
 * Record of six integer bounds for hue, saturation and value, which it turns into an HSVRange for
 * blob colour checks.
 */
using System;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities;

public record BlobColorHueRange(int HueLower, int HueUpper, int SaturationLower, int SaturationUpper, int ValueLower, int ValueUpper)
{
    /// <summary>
    /// Copy constructor that rejects null and copies each of the six bounds.
    /// </summary>
    public BlobColorHueRange(BlobColorHueRange basedOn)
    {
        if (basedOn == null) throw new ArgumentNullException(nameof(basedOn));
        HueLower = basedOn.HueLower;
        HueUpper = basedOn.HueUpper;
        SaturationLower = basedOn.SaturationLower;
        SaturationUpper = basedOn.SaturationUpper;
        ValueLower = basedOn.ValueLower;
        ValueUpper = basedOn.ValueUpper;
    }

    /// <summary>
    /// Generates an instance of HSVRange
    /// </summary>
    public HSVRange GetHSVranges()
    {
        var valueRange = new Range<double>(ValueLower, ValueUpper);
        var saturationRange = new Range<double>(SaturationLower, SaturationUpper);

        // Only one hue range is given, and the second slot is left null.
        HueTestableRanges? hueTestableRange = new(new Range<double>(HueLower, HueUpper), null);

        return new HSVRange(hueTestableRange, saturationRange,valueRange, true);
    }
}
