using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.DB;

/// <summary>
/// An inspection operation of the catalogue.
/// </summary>
public class ProcessMethod
{
    /// <summary>The operation.</summary>
    public ProcessType Type { get; set; }
}
