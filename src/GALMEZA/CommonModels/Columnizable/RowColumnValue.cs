namespace GALMEZA.CommonModels.Columnizable;

/// <summary>
/// One cell of a presentable table row: the column name and its value.
/// </summary>
public class RowColumnValue
{
    /// <summary>
    /// Creates a cell for the given column.
    /// </summary>
    public RowColumnValue(string columnName, object value)
    {
        ColumnName = columnName;
        Value = value;
    }

    /// <summary>Name of the column.</summary>
    public string ColumnName { get; }

    /// <summary>Value shown in the column.</summary>
    public object Value { get; }
}
