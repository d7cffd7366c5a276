using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GALMEZA.MVVM;

/// <summary>
/// Base of models that notify bound views when a property changes.
/// </summary>
public abstract class BindableBase : INotifyPropertyChanged
{
    /// <summary>Raised after a property value has changed.</summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Stores the value and raises PropertyChanged when it differs from the stored one.
    /// Returns whether the value changed.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(storage, value))
        {
            return false;
        }

        storage = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}
