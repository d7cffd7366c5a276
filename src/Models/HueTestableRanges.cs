using GALMEZA.Utilities;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// One or two hue ranges, in degrees; the second one is set when a range wraps around 0/360.
/// </summary>
/// <param name="FirstRange">The first hue range.</param>
/// <param name="SecondRange">The second hue range, or null when there is only one.</param>
public record HueTestableRanges(Range<double> FirstRange, Range<double>? SecondRange)
{
    /// <summary>
    /// The ranges that are set, first one first.
    /// </summary>
    public List<Range<double>> ToRangeList() => SecondRange is null ? [FirstRange] : [FirstRange, SecondRange];
}
