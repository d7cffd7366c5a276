/*
 * Bit 1 marks the vertical axis and bit 0 the reversed sense. For example, BottomToTop is 3, with
 * both bits set.
 */
namespace GALMEZA.Vision.Core.Models;

public enum EdgeScanDirection : int
{
    LeftToRight = 0,
    RightToLeft = 0b001,
    
    TopToBottom = 0b010,
    BottomToTop = 0b011
}
