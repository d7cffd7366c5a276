/*
 * Converts between the text form of six HSV bounds and BlobColorHueRange, and builds the six
 * bounds from an expected HSV colour plus tolerances. ParseParamValue passes a parameter's Value
 * string to ParseString. ParseString reads the first six comma-separated integers as hue,
 * saturation and value lower/upper bounds in that order. GenerateTuple rounds each bound of the
 * percentage ranges to an integer.
 */
using System;
using System.Text.RegularExpressions;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Models;
using Serilog;

namespace GALMEZA.Vision.Core.Utilities;

public static class BlobColorUtilities
{
    public static BlobColorHueRange? ParseString(this string input)
    {
        if (string.IsNullOrEmpty(input))
            throw new ArgumentException("'input' cannot be null or empty.", nameof(input));

        // The pattern is not anchored, so text around the numbers is allowed. For example "(10,
        // 20, 30,40, 50, 60)" gives hue 10–20, saturation 30–40 and value 50–60. Fewer than six
        // numbers do not match.
        Match? match = Regex.Match(input, @"(\d+),\s*(\d+),\s*(\d+),\s*(\d+),\s*(\d+),\s*(\d+)");

        // A failed match is logged as a warning and returns null. Null or empty input throws
        // instead.
        if (!match.Success || match.Groups.Count != 7)
        {
            Log.Warning("Unable to parse the DB tuple string: \"{TupleStr}\"", input);
            return null;
        }


        int hl = match.Groups[1].Value.Parse<int>();
        int hu = match.Groups[2].Value.Parse<int>();
        int sl = match.Groups[3].Value.Parse<int>();
        int su = match.Groups[4].Value.Parse<int>();
        int vl = match.Groups[5].Value.Parse<int>();
        int vu = match.Groups[6].Value.Parse<int>();

        return new BlobColorHueRange(hl, hu, sl, su, vl, vu);
    }

    public static BlobColorHueRange? ParseParamValue(IParamValue paramValue)
    {
        if (paramValue == null)
            throw new ArgumentNullException(nameof(paramValue));

        return ParseString(paramValue.Value);
    }

    /// <summary>
    /// Generates an instance of System.Tuple{int, int, int, int, int, int}, based on an instance of <see cref="HSVRange"/> generated from the expectedHSV and its tolerances
    /// </summary>
    public static Tuple<int, int, int, int, int, int> GenerateTuple(HSV expectedHSV, HSVtolerance tolerances)
    {
        if (expectedHSV == null)
            throw new ArgumentNullException(nameof(expectedHSV));

        if (tolerances == null)
            throw new ArgumentNullException(nameof(tolerances));

        HSVRange? hsVranges = HSVRange.GetRangeValues(expectedHSV, tolerances).GetPercentageRanges();

        // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5 becomes 14.
        var hl = (int)Math.Round(hsVranges.HueRanges.FirstRange.Min);
        var hu = (int)Math.Round(hsVranges.HueRanges.FirstRange.Max);
        var sl = (int)Math.Round(hsVranges.SaturationRange.Min);
        var su = (int)Math.Round(hsVranges.SaturationRange.Max);
        var vl = (int)Math.Round(hsVranges.ValueRange.Min);
        var vu = (int)Math.Round(hsVranges.ValueRange.Max);

        return new Tuple<int, int, int, int, int, int>(hl, hu, sl, su, vl, vu);
    }
}
