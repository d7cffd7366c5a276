using System.Collections.ObjectModel;
using GALMEZA.MVVM;

namespace GALMEZA.CommonModels.Interfaces;

/// <summary>
/// A stored parameter that a user edits, with the list of options offered for it.
/// </summary>
public interface IParameter
{
    /// <summary>Kind of value.</summary>
    DataType DataType { get; }

    /// <summary>Short name of the enum type whose members are the options, or empty for none.</summary>
    string EnumSource { get; }

    /// <summary>Options offered for the value (display text and value), or null when not filled yet.</summary>
    ObservableCollection<ObjectWrapperModel> DataSourceOptions { get; set; }
}
