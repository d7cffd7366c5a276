namespace GALMEZA.MVVM;

/// <summary>
/// One option of a choice list: the text shown and the value it stands for.
/// </summary>
public class ObjectWrapperModel
{
    /// <summary>
    /// Creates an option.
    /// </summary>
    public ObjectWrapperModel(string displayText, object value)
    {
        DisplayText = displayText;
        Value = value;
    }

    /// <summary>Text shown for the option.</summary>
    public string DisplayText { get; }

    /// <summary>Value the option stands for.</summary>
    public object Value { get; }
}
