namespace GALMEZA.CommonModels.Interfaces;

/// <summary>
/// A parameter value as stored text.
/// </summary>
public interface IParamValue
{
    /// <summary>Stored text of the value.</summary>
    string Value { get; }
}
