/*
 * Whether a color counts as valid inside or outside a range.
 */
namespace GALMEZA.Vision.Core.Models;

public enum ColorValidRangeType : int
{
    InsideRange,
    OutsideRange
}
