/*
 * Advanced morphological operations, byte-backed and numbered implicitly from zero in declared
 * order.
 */
namespace GALMEZA.Vision.Core.Models;

public enum AdvancedMorphoOperation : byte
{
    RejectBorder,
    RemoveSmallObjects,
    RemoveBigObjects,
    FillHoles,
    ConvexHull,
    TakeBiggestObject,
    FillHolesWithoutContour

}
