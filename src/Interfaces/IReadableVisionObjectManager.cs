/*
 * Read-only lookup keyed by step id for registered objects, a registered result flag and presence.
 */
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IReadableVisionObjectManager
{
    IReadOnlyList<VisionObject> GetRegisteredObjects(int stepId);
    bool GetRegisteredResult(int stepId);
    bool Contains(int stepId);
}
