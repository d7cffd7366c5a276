namespace GALMEZA.CommonModels.Interfaces;

/// <summary>
/// An element that can be placed in a named tree.
/// </summary>
public interface ITreeGroupable
{
    /// <summary>Name shown for the element in the tree.</summary>
    string Name { get; }
}
