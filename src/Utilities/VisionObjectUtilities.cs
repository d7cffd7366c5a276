using System.Drawing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Utilities;

/// <summary>
/// Helpers over sets of vision objects.
/// </summary>
public static class VisionObjectUtilities
{
    /// <summary>
    /// Orders the objects by the sweep mode, using the centres of their shapes, and gives them
    /// the indices 0, 1, 2... in that order. Across modes order by y then x, Down/Up modes by x
    /// then y; UseReferencePoint orders by distance to the reference point (the origin when there
    /// is none) and Area from the largest to the smallest.
    /// </summary>
    /// <returns>The same objects, in the new order.</returns>
    public static List<VisionObject> RearrangeVisionObjs(IEnumerable<VisionObject> visionObjects, BlobCountSweepMode sweepMode, Point? referencePoint)
    {
        Point reference = referencePoint ?? Point.Empty;
        IEnumerable<VisionObject> ordered = sweepMode switch
        {
            BlobCountSweepMode.AcrossThenDown => visionObjects.OrderBy(o => o.ShapeInfo.Center.Y).ThenBy(o => o.ShapeInfo.Center.X),
            BlobCountSweepMode.AcrossThenUp => visionObjects.OrderByDescending(o => o.ShapeInfo.Center.Y).ThenBy(o => o.ShapeInfo.Center.X),
            BlobCountSweepMode.DownThenAcross => visionObjects.OrderBy(o => o.ShapeInfo.Center.X).ThenBy(o => o.ShapeInfo.Center.Y),
            BlobCountSweepMode.UpThenAcross => visionObjects.OrderBy(o => o.ShapeInfo.Center.X).ThenByDescending(o => o.ShapeInfo.Center.Y),
            BlobCountSweepMode.UseReferencePoint => visionObjects.OrderBy(o => Math.Pow(o.ShapeInfo.Center.X - reference.X, 2) + Math.Pow(o.ShapeInfo.Center.Y - reference.Y, 2)),
            BlobCountSweepMode.Area => visionObjects.OrderByDescending(o => o.ShapeInfo.Area),
            _ => throw new NotSupportedException($"Sweep mode '{sweepMode}' is not supported.")
        };
        List<VisionObject> result = [.. ordered];
        for (int i = 0; i < result.Count; i++)
            result[i].SetIndex(i);
        return result;
    }
}
