/*
 * How an edge width is chosen: outer gap, inner gap or by indexes, valued 0 to 2.
 */
namespace GALMEZA.Vision.Core.Models;

public enum EdgeWidthSelectionMode : int
{
    OuterGap = 0,
    InnerGap = 1,
    UsingIndexes = 2,
}
