/*
 * Builds a BoundingBox from a box's four edges plus a margin, passing them in the order bottom,
 * right, left, top.
 */
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Extensions;

public static class IBoxExtensions
{
    public static BoundingBox GetSelfLimitsWithMargin(this IBox box, double margin)
    {
        return new BoundingBox(box.Bottom, box.Right, box.Left, box.Top, margin);
    }
}
