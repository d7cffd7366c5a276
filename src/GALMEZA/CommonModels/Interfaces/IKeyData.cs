namespace GALMEZA.CommonModels.Interfaces;

/// <summary>
/// An element identified by a numeric key.
/// </summary>
public interface IKeyData
{
    /// <summary>Key of the element.</summary>
    int Id { get; }
}
