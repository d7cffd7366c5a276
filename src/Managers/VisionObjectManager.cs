using System.Collections.Concurrent;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Managers;

/// <summary>
/// Keeps the result of each inspection step under the step's id, so that later steps can read the
/// objects and the judgement of earlier ones.
/// </summary>
public class VisionObjectManager : IVisionObjectManager
{
    private readonly ConcurrentDictionary<int, IProcessResult> _results = new();

    /// <inheritdoc />
    public void AddOrReplace(int stepId, IProcessResult result) => _results[stepId] = result;

    /// <inheritdoc />
    public bool Remove(int stepId) => _results.TryRemove(stepId, out _);

    /// <inheritdoc />
    public void Clear() => _results.Clear();

    /// <inheritdoc />
    public bool Contains(int stepId) => _results.ContainsKey(stepId);

    /// <summary>
    /// Objects of the step's result, or null when the step has no result or its result has no objects.
    /// </summary>
    public IReadOnlyList<VisionObject> GetRegisteredObjects(int stepId)
        => _results.TryGetValue(stepId, out var result) ? result.Objects?.ToList() : null;

    /// <summary>
    /// Judgement of the step's result; false when the step has no result.
    /// </summary>
    public bool GetRegisteredResult(int stepId) => _results.TryGetValue(stepId, out var result) && result.Judge();

    /// <summary>
    /// Objects of all registered results, in the order of their step ids.
    /// </summary>
    public List<VisionObject> GetAllObjects()
        => _results.OrderBy(r => r.Key).SelectMany(r => r.Value.Objects ?? []).ToList();
}
