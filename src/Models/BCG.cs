/*
 * Selects brightness, contrast or gamma, or all of them together.
 */
namespace GALMEZA.Vision.Core.Models;

public enum BCG : int
{
    All,
    Brightness,
    Contrast,
    Gamma
}
