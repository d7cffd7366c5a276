using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.DB;

/// <summary>
/// An inspection operation of the catalogue and the definitions of its parameters.
/// </summary>
public class ProcessMethod
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>The operation.</summary>
    public ProcessType Type { get; set; }

    /// <summary>Parameter definitions of the operation.</summary>
    public ICollection<ProcessParameter> ProcessParameters { get; set; } = new List<ProcessParameter>();
}
