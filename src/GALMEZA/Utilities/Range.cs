namespace GALMEZA.Utilities;

/// <summary>
/// A closed or open interval between <see cref="Min"/> and <see cref="Max"/>.
/// </summary>
public class Range<T> where T : IComparable<T>
{
    /// <summary>
    /// Creates the range from <paramref name="min"/> to <paramref name="max"/>.
    /// </summary>
    public Range(T min, T max)
    {
        Min = min;
        Max = max;
    }

    /// <summary>Lower bound.</summary>
    public T Min { get; set; }

    /// <summary>Upper bound.</summary>
    public T Max { get; set; }

    /// <summary>
    /// Whether the lower bound does not exceed the upper bound.
    /// </summary>
    public bool IsValid() => Min.CompareTo(Max) <= 0;

    /// <summary>
    /// Whether the value lies inside the range; with <paramref name="inclusive"/> the bounds count as inside.
    /// </summary>
    public bool Contains(T value, bool inclusive)
    {
        return inclusive
            ? Min.CompareTo(value) <= 0 && value.CompareTo(Max) <= 0
            : Min.CompareTo(value) < 0 && value.CompareTo(Max) < 0;
    }

    /// <summary>
    /// Whether both bounds of the other range lie inside this range (see <see cref="Contains"/>).
    /// </summary>
    public bool ContainsRange(Range<T> other, bool inclusive)
    {
        return Contains(other.Min, inclusive) && Contains(other.Max, inclusive);
    }

    /// <summary>
    /// Returns the range as "[Min, Max]".
    /// </summary>
    public override string ToString() => $"[{Min}, {Max}]";
}
