namespace GALMEZA.Vision.DB;

/// <summary>
/// A preprocess operation of the catalogue and the definitions of its parameters.
/// </summary>
public class PreprocessMethod
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>The operation.</summary>
    public PreprocessType Type { get; set; }

    /// <summary>Parameter definitions of the operation.</summary>
    public ICollection<PreprocessParameter> PreprocessParameters { get; set; } = new List<PreprocessParameter>();

    /// <summary>Preprocesses that run this operation.</summary>
    public ICollection<Preprocess> Preprocesses { get; set; } = new List<Preprocess>();
}
