/*
 * Names the radius or angle being resized, with None as zero.
 */
namespace GALMEZA.Vision.Core.Models;

public enum AngleResizeType
{
    None = 0,
    OuterRadius,
    InnerRadius,
    ThetaStart,
    ThetaEnd
}
