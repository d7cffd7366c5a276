namespace GALMEZA.Extensions;

/// <summary>
/// Extensions on sequences and lists.
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Returns a new list with a copy of each element: elements that are <see cref="ICloneable"/> are cloned,
    /// others (value types, immutable objects) are taken as they are.
    /// </summary>
    public static IEnumerable<T> GetCopy<T>(this IEnumerable<T> source)
    {
        return source.Select(item => item is ICloneable cloneable ? (T)cloneable.Clone() : item).ToList();
    }

    /// <summary>
    /// Whether all elements are equal to each other; an empty sequence counts as equal.
    /// </summary>
    public static bool HasEqualElements<T>(this IEnumerable<T> source)
    {
        return source.Distinct().Count() <= 1;
    }

    /// <summary>
    /// Calls the action with the elements of both lists that share an index, up to the length of the shorter list.
    /// </summary>
    public static void IterateAction<T1, T2>(this IList<T1> first, IList<T2> second, Action<T1, T2> action)
    {
        int count = Math.Min(first.Count, second.Count);
        for (int i = 0; i < count; i++)
        {
            action(first[i], second[i]);
        }
    }
}
