namespace GALMEZA.Vision.DB;

/// <summary>
/// One preprocess of a process: a preprocess method with its parameter values, at a position in
/// the process's chain.
/// </summary>
public class Preprocess
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>Order of the preprocess in its process's chain.</summary>
    public int Position { get; set; }

    /// <summary>Whether the preprocess runs.</summary>
    public bool IsEnabled { get; set; }

    /// <summary>Whether the preprocess prepares the image used to locate the fiducial.</summary>
    public bool IsFiducial { get; set; }

    /// <summary>Key of the process the preprocess belongs to.</summary>
    public int ProcessId { get; set; }

    /// <summary>The process the preprocess belongs to.</summary>
    public Vprocess Process { get; set; }

    /// <summary>Key of the preprocess method.</summary>
    public int PreprocessMethodId { get; set; }

    /// <summary>The preprocess method that runs.</summary>
    public PreprocessMethod PreprocessMethod { get; set; }

    /// <summary>Values of the method's parameters for this preprocess.</summary>
    public ICollection<PreprocessParamValue> PreprocessParamValues { get; set; } = new List<PreprocessParamValue>();
}
