namespace GALMEZA.Vision.DB;

/// <summary>
/// The value, stored as text, of one parameter of an inspection step.
/// </summary>
public class ProcessParamValue
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>The value as text.</summary>
    public string Value { get; set; }

    /// <summary>
    /// Key of the step whose result this value refers to, for parameters that take another step's
    /// result; otherwise null.
    /// </summary>
    public int? VstepResultId { get; set; }

    /// <summary>Key of the step the value belongs to.</summary>
    public int VstepId { get; set; }
}
