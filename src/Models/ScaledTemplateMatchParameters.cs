/*
 * Template-match parameters with no settings beyond the base's type and percentage; the catalog
 * reuses the base's two-entry list unchanged.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels.Parameter;


namespace GALMEZA.Vision.Core.Models
{
    public class ScaledTemplateMatchParameters : TemplateMatchParametersBase
    {
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            ParameterCatalogBase;

        public ScaledTemplateMatchParameters() { }

        public ScaledTemplateMatchParameters(TemplateMatchNormedType matchType,
            double percentage) : base(matchType, percentage) { }

        public ScaledTemplateMatchParameters(ScaledTemplateMatchParameters basedOn)
            : base(basedOn) { }

        /// <summary>
        /// Goes through the copy constructor so the copy keeps this derived type along with the
        /// source's match type and percentage.
        /// </summary>
        public override object Clone()
        {
            return new ScaledTemplateMatchParameters(this);
        }
    }
}
