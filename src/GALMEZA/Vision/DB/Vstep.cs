using GALMEZA.CommonModels.Interfaces;

namespace GALMEZA.Vision.DB;

/// <summary>
/// An inspection step of a process: its search zones, its parameter values and its last result.
/// </summary>
public class Vstep : IKeyData
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>Key of the process the step belongs to.</summary>
    public int ProcessId { get; set; }

    /// <summary>The process the step belongs to.</summary>
    public Vprocess Process { get; set; }

    /// <summary>Whether the last run passed; null when it gave no judgement or never ran.</summary>
    public bool? IsPassed { get; set; }

    /// <summary>Search zones (ROIs) of the step.</summary>
    public ICollection<SearchZone> SearchZones { get; set; } = new List<SearchZone>();

    /// <summary>Parameter values of the step's process method.</summary>
    public ICollection<ProcessParamValue> ProcessParamValues { get; set; } = new List<ProcessParamValue>();

    /// <summary>
    /// Records the judgement of the last run.
    /// </summary>
    /// <param name="isPassed">True when passed, false when failed, null when there is no judgement.</param>
    public void SetPassedState(bool? isPassed) => IsPassed = isPassed;
}
