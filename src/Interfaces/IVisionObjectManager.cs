/*
 * Writable object manager: add or replace results by step id, remove them, clear everything, and
 * list all objects.
 */
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IVisionObjectManager : IReadableVisionObjectManager
{
    void AddOrReplace(int stepId, IProcessResult result);
    bool Remove(int stepId);
    void Clear();
    List<VisionObject> GetAllObjects();
}
