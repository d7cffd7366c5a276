/*
 * Comparison operators with explicit values 0 to 4, from Less to Greater.
 */
namespace GALMEZA.Vision.Core.Models;

public enum ComparisonOperation : byte
{
    Less = 0,
    LessOrEqual = 1,
    Equal = 2,
    GreaterOrEqual = 3,
    Greater = 4
}
