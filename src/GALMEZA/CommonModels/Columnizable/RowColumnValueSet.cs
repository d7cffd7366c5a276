namespace GALMEZA.CommonModels.Columnizable;

/// <summary>
/// A titled row of presentable values. Rows of numbered objects carry their index; other rows (summaries) carry none.
/// </summary>
public class RowColumnValueSet
{
    private RowColumnValueSet(int? index, string title, IEnumerable<RowColumnValue> values)
    {
        Index = index;
        Title = title;
        Values = values.ToList();
    }

    /// <summary>Index of the object the row belongs to, or null for a row with no index.</summary>
    public int? Index { get; }

    /// <summary>Title of the row.</summary>
    public string Title { get; }

    /// <summary>Cells of the row, in column order.</summary>
    public IReadOnlyList<RowColumnValue> Values { get; }

    /// <summary>
    /// Creates the row of a numbered object.
    /// </summary>
    public static RowColumnValueSet GetIndexableSet(int index, string title, IEnumerable<RowColumnValue> values)
    {
        return new RowColumnValueSet(index, title, values);
    }

    /// <summary>
    /// Creates a row that belongs to no numbered object.
    /// </summary>
    public static RowColumnValueSet GetNonIndexableSet(string title, IEnumerable<RowColumnValue> values)
    {
        return new RowColumnValueSet(null, title, values);
    }
}
