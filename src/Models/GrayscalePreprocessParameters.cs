/*
 * Grayscale preprocessing takes no parameters: its catalog is empty and LoadParameters reads
 * nothing, so any list passed in is ignored.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;

using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models;

public class GrayscalePreprocessParameters : VisionPreprocessParameters
{
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = [];

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
    }

    public GrayscalePreprocessParameters() : base() { }
}
