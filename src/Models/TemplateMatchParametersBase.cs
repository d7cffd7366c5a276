/*
 * Holds the match type and threshold percentage shared by template-match parameter sets, set from
 * defaults, explicit values, another instance or a positional list of stored values.
 * LoadParameters reads values by fixed index, and the catalog tags each entry with the same
 * position constants, so index 0 must stay the type and index 1 the percentage.
 */
using System;
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;


namespace GALMEZA.Vision.Core.Models
{
    public abstract class TemplateMatchParametersBase : VisionProcessParameters, ITemplateMatchParameters
    {
        public const TemplateMatchNormedType MatchTypeDefaultValue = TemplateMatchNormedType.Ccoeff;
        /// <summary>
        /// The private setter means only the constructors and LoadParameters can change the match
        /// type.
        /// </summary>
        public TemplateMatchNormedType MatchType { get; private set; }
        public const double PercentageDefaultValue = 80;
        public double Percentage { get; set; }
        public const int MatchTypePosition = 0;
        public const int PercentagePosition = 1;
        /// <summary>
        /// Highest index the base uses, equal to PercentagePosition.
        /// </summary>
        public const int BaseMaxPosition = 1;

        public TemplateMatchParametersBase()
        {
            MatchType = MatchTypeDefaultValue;
            Percentage = PercentageDefaultValue;
        }

        public TemplateMatchParametersBase(TemplateMatchNormedType matchType, double percentage)
        {
            MatchType = matchType;
            Percentage = percentage;
        }

        public TemplateMatchParametersBase(TemplateMatchParametersBase basedOn)
        {
            // A null source throws instead of silently falling back to the defaults.
            if (basedOn == null)
            {
                throw new ArgumentNullException(nameof(basedOn));
            }

            MatchType = basedOn.MatchType;
            Percentage = basedOn.Percentage;
        }

        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            // A shorter list throws.
            MatchType = paramList[MatchTypePosition].Value.Parse<TemplateMatchNormedType>();
            Percentage = paramList[PercentagePosition].Value.Parse<double>();
        }

        /// <summary>
        /// Entries are built from the same default and position constants the class uses, so they
        /// stay in step with LoadParameters.
        /// </summary>
        protected static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogBase =
            new List<ParameterBase> {
                new ParameterBase("Type", DataType.Enum, MatchTypeDefaultValue, 0, 2,
                    ParityType.None, true, typeof(TemplateMatchNormedType), false, false, null,
                    MatchTypePosition),
                new ParameterBase("Percentage", DataType.Double, PercentageDefaultValue, 0.0, 100.0,
                    ParityType.Unlimited, true, null, true, false, null, PercentagePosition)
            };
    }
}
