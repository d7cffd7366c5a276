/*
 * Histogram equalization preprocessing has no parameters: its catalog is empty and LoadParameters
 * leaves state untouched, whatever list it receives.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;

using GALMEZA.Extensions;

using System.Collections.Generic;


namespace GALMEZA.Vision.Core.Models;

public class HistogramEqualizationParameters : VisionPreprocessParameters
{
    /// <summary>
    /// ParameterCatalog returns this same empty collection for every instance.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = [];

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public HistogramEqualizationParameters() : base()
    {
    }

    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
    }
}
