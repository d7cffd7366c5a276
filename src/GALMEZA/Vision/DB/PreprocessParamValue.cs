namespace GALMEZA.Vision.DB;

/// <summary>
/// The value, stored as text, of one parameter of a preprocess.
/// </summary>
public class PreprocessParamValue : ICloneable
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>The value as text.</summary>
    public string Value { get; set; }

    /// <summary>Key of the parameter definition.</summary>
    public int PreprocessParameterId { get; set; }

    /// <summary>The parameter definition.</summary>
    public PreprocessParameter PreprocessParameter { get; set; }

    /// <summary>Key of the preprocess the value belongs to.</summary>
    public int PreprocessId { get; set; }

    /// <summary>The preprocess the value belongs to.</summary>
    public Preprocess Preprocess { get; set; }

    /// <summary>
    /// Creates a value for a parameter of a preprocess (both keys may be 0 for a value not yet
    /// stored, its navigations then tell the links).
    /// </summary>
    public PreprocessParamValue(int preprocessParameterId, int preprocessId, string value)
    {
        PreprocessParameterId = preprocessParameterId;
        PreprocessId = preprocessId;
        Value = value;
    }

    /// <summary>
    /// A copy with the same keys, value and links; changing the copy's value leaves this one unchanged.
    /// </summary>
    public object Clone() => MemberwiseClone();
}
