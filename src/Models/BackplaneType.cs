/*
 * Byte-backed plane choices, from intensity through single color channels to hue, luminance,
 * saturation and value.
 */
namespace GALMEZA.Vision.Core.Models;

public enum BackplaneType : byte
{
    Intensity,
    Red,
    Green,
    Blue,
    Hue,
    Luminance,
    Saturation,
    Value,
}
