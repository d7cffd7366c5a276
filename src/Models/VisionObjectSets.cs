/*
 * Collects VisionObjectSet groups in registration order and flattens them for callers. Some
 * Register and RegisterRange overloads add existing sets, which are stored by reference. The
 * others wrap vision objects in a new set with a point or ROI offset and return that set. ForEach
 * and GetVisionObjectList read the local or offset lists of every registered set.
 */
using System.Drawing;
using System.Runtime.Versioning;
using System.Collections.ObjectModel;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;
using Serilog;

namespace GALMEZA.Vision.Core.Models;

public class VisionObjectSets
{
    protected List<VisionObjectSet> ObjectSet { get; }

    public int Count => ObjectSet.Count;

    public VisionObjectSets()
    {
        ObjectSet = new List<VisionObjectSet>();
    }

    public bool Any() => ObjectSet.Count != 0;

    public void Register(VisionObjectSet visionObjectSet)
    {
        ObjectSet.Add(visionObjectSet);
    }

    public void RegisterRange(IEnumerable<VisionObjectSet> visionObjectSets)
    {
        ObjectSet.AddRange(visionObjectSets);
    }

    public void RegisterRange(VisionObjectSets visionObjectSets)
    {
        ObjectSet.AddRange(visionObjectSets.ObjectSet);
    }

    public VisionObjectSet Register(VisionObject visionObject, Point? offset = default)
    {
        ArgumentNullException.ThrowIfNull(visionObject, nameof(visionObject));

        return RegisterRange(new[] { visionObject }, offset);
    }

    [SupportedOSPlatform("windows")]
    public VisionObjectSet Register(VisionObject visionObject, IRoiDefinition? roi)
    {
        ArgumentNullException.ThrowIfNull(visionObject, nameof(visionObject));

        return RegisterRange(new[] { visionObject }, roi);
    }

    public VisionObjectSet RegisterRange(IEnumerable<VisionObject> visionObjects, Point? offset = default)
    {
        ArgumentNullException.ThrowIfNull(visionObjects, nameof(visionObjects));

        // The input is copied into a new list before being wrapped read-only, so later changes to
        // the caller's sequence don't reach the set; a null offset becomes Point.Empty.
        var list = new List<VisionObject>();
        list.AddRange(visionObjects);

        var set = new VisionObjectSet(new ReadOnlyCollection<VisionObject>(list), offset ?? Point.Empty);
        ObjectSet.Add(set);

        return set;
    }

    [SupportedOSPlatform("windows")]
    public VisionObjectSet RegisterRange(IEnumerable<VisionObject> visionObjects, IRoiDefinition? roi)
    {
        ArgumentNullException.ThrowIfNull(visionObjects, nameof(visionObjects));

        var set = new VisionObjectSet(visionObjects, roi);
        ObjectSet.Add(set);

        return set;
    }

    public void ForEach(Action<VisionObject> action)
    {
        // For each set the action runs on every offset clone and then on every local object, so
        // each registered object is visited twice, once in each coordinate form.
        foreach (var set in ObjectSet)
        {
            set.OffsetedObjects.ForEach(x => action.Invoke(x));
            set.LocalObjects.ForEach(x => action.Invoke(x));
        }
    }

    public List<VisionObject> GetOffsetedVisionObjectList()
    {
        return GetVisionObjectList(offseted: true);

    }

    public List<VisionObject> GetVisionObjectList(bool offseted)
    {
        // Flattens across sets in registration order: false gives the local objects, true gives
        // the offset clones.
        return (offseted == false) ? ObjectSet.SelectMany(c => c.LocalObjects).ToList()
                                   : ObjectSet.SelectMany(c => c.OffsetedObjects).ToList();
    }
}
