/*
 * Holds a group of vision objects in two forms: as given, in local coordinates, and as clones
 * shifted by one offset. The offset comes either from an explicit point or from an ROI's
 * GetRoiOffset, and a null ROI gives Point.Empty. Both lists are built once, in the constructor.
 */
using System.Drawing;
using System.Threading.Channels;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Models;
using Serilog;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.Models;

public class VisionObjectSet
{
    public Point Offset { get; }
    public List<VisionObject> LocalObjects { get; }
    public List<VisionObject> OffsetedObjects { get; }

    public VisionObjectSet(IEnumerable<VisionObject> objects, Point offset)
    {
        if (objects == null)
            throw new InvalidOperationException("Object set is null.");

        Offset = offset;
        LocalObjects = objects.ToList();
        OffsetedObjects = GetOffsetedObjects(LocalObjects, Offset).ToList();
    }

    [SupportedOSPlatform("windows")]
    public VisionObjectSet(IEnumerable<VisionObject> objects, IRoiDefinition? roi)
    {
        if (objects == null)
            throw new InvalidOperationException("Object set is null.");

        Offset = roi is not null ? roi.GetRoiOffset() : Point.Empty;
        LocalObjects = objects.ToList();
        OffsetedObjects = GetOffsetedObjects(LocalObjects, Offset).ToList();
    }

    private static IEnumerable<VisionObject> GetOffsetedObjects(List<VisionObject> objects, Point offset)
    {
        if (objects.Count == 0)
            yield break;

        foreach (var o in objects)
        {
            // Each object is cloned before AddOffset so that the shift never touches LocalObjects;
            // the iterator is lazy, and ToList in the constructors runs it exactly once.
            var copy = o.Clone() as VisionObject;
            copy.AddOffset(offset);
            yield return copy;
        }
    }
}
