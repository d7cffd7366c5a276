/*
 * Describes a preprocessing step that takes no settings: its parameter catalog is an empty list,
 * and loading stored values leaves the object unchanged.
 */
using System.Collections.Generic;
using System.Data.Common;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Utilities;
using GALMEZA.Vision.DB;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Models
{
    public class NormalizationPreprocessParameters : VisionPreprocessParameters
    {
        #region public properties

        #region dynamic

        /// <summary>
        /// Every instance hands back the one shared static list, so the catalog is the same across
        /// all instances.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #endregion

        #region Constructor

        public NormalizationPreprocessParameters() : base() { }

        #endregion

        #region static

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>();

        #endregion
        #region protected methods

        /// <summary>
        /// The list is never read, so any number of entries is accepted.
        /// </summary>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            
        }

        #endregion

    }
}
