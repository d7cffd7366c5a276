using System.ComponentModel.DataAnnotations.Schema;
using GALMEZA.CommonModels.Interfaces;

namespace GALMEZA.Vision.DB;

/// <summary>
/// A vision process of a model: a chain of preprocesses and the inspection steps that run on its image.
/// </summary>
public class Vprocess : ITreeGroupable
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>Name of the process, unique in its model.</summary>
    public string Name { get; set; }

    /// <summary>Key of the model the process belongs to.</summary>
    public int VmodelId { get; set; }

    /// <summary>The model the process belongs to (null while not loaded).</summary>
    [ForeignKey(nameof(VmodelId))]
    public Vmodel ParentNode { get; set; }

    /// <summary>
    /// Parent set by code when <see cref="ParentNode"/> is missing (for example on a deleted process); not stored.
    /// </summary>
    [NotMapped]
    public Vmodel ExplicitParentNode { get; set; }

    /// <summary>Whether the process reads its reference image from an explicit path.</summary>
    public bool HasExplicitReferencePath { get; set; }

    /// <summary>Explicit paths of the images the process captures.</summary>
    public List<string> ExplicitCapturePaths { get; set; } = new();

    /// <summary>Preprocesses of the process, ordered by their Position.</summary>
    public ICollection<Preprocess> Preprocesses { get; set; } = new List<Preprocess>();

    /// <summary>Inspection steps of the process.</summary>
    public ICollection<Vstep> Vsteps { get; set; } = new List<Vstep>();
}
