/*
 * Flags enum where Both equals DarkToLight OR LightToDark, so Both tests true for either flag.
 */
namespace GALMEZA.Vision.Core.Models;

[Flags]
public enum EdgeTransitionDirections : byte
{
    DarkToLight = 0b01,
    LightToDark = 0b10,
    Both = 0b11
}
