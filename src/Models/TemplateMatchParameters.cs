using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the template match step: only the shared match type and minimum percentage.
/// </summary>
public class TemplateMatchParameters : TemplateMatchParametersBase
{
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// The two base entries.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = ParameterCatalogBase;

    /// <summary>
    /// Starts with the base defaults.
    /// </summary>
    public TemplateMatchParameters() { }

    public TemplateMatchParameters(TemplateMatchParameters basedOn) : base(basedOn) { }

    public override object Clone() => new TemplateMatchParameters(this);
}
