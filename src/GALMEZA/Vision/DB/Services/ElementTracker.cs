namespace GALMEZA.Vision.DB.Services;

/// <summary>
/// A tracked element with its change state: its current data and the data it had when loaded.
/// </summary>
/// <typeparam name="T">Type of the element.</typeparam>
public class ElementTracker<T>
{
    /// <summary>The element as it is now.</summary>
    public T CurrentData { get; }

    /// <summary>Change state of the element.</summary>
    public ElementState State { get; }

    /// <summary>The element as it was loaded (for an added element, the same values as the current data).</summary>
    public T OriginalData { get; }

    /// <summary>
    /// Creates a tracker.
    /// </summary>
    public ElementTracker(T currentData, ElementState state, T originalData)
    {
        CurrentData = currentData;
        State = state;
        OriginalData = originalData;
    }
}
