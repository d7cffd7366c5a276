namespace GALMEZA.Vision.DB;

/// <summary>
/// A vision model: the root of a tree of processes.
/// </summary>
public class Vmodel
{
    /// <summary>Key.</summary>
    public int Id { get; set; }
}
