/*
 * Character whitelist scope: the whole set, digits only, or a custom set.
 */
namespace GALMEZA.Vision.Core.Models;

public enum ImageCharacterWhiteListType : int
{
    WholeSet,
    DigitsOnly,
    Custom
}
