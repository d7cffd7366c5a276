/*
 * Stretches or compresses a channel value around the middle of the byte range. GetContrastedColor
 * can return values outside 0..255, and ValidateColor clamps them back.
 */
namespace GALMEZA.Vision.Core.Extensions;

public static class ColorExtensions
{
    public static double GetContrastedColor(this double color, double contrastLevel)
    {
        // Scales the distance from mid-range by contrastLevel, so 200 at level 2 gives ((200/255 -
        // 0.5) * 2 + 0.5) * 255 = 272.5, which is above 255.
        return ((((color / (double)byte.MaxValue) - 0.5) * contrastLevel) + 0.5) * byte.MaxValue;
    }

    public static double GetContrastedColor(this byte color, double contrastLevel)
    {
        return GetContrastedColor((double)color, contrastLevel);
    }

    public static double ValidateColor(this double color)
    {
        if (color > byte.MaxValue)
        {
            color = byte.MaxValue;
        }
        else if (color < byte.MinValue)
        {
            color = byte.MinValue;
        }

        return color;
    }
}
