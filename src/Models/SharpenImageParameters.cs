/*
 * Holds the pixel connectivity setting for a sharpening step. It starts at 4-connectivity and is
 * replaced by the stored value when parameters are loaded. A single-entry static catalog describes
 * that setting with its enum type and default.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public class SharpenImageParameters : VisionPreprocessParameters
    {
        #region constants

        public const PixelConnectivity ConnectivityDefaultValue = PixelConnectivity.Connectivity4;
        /// <summary>
        /// Index of the connectivity value in the list handed to LoadParameters.
        /// </summary>
        public const int ConnectivityPosition = 0;

        #endregion

        #region public properties

        #region dynamic

        public PixelConnectivity Connectivity { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #endregion

        #region Constructor

        public SharpenImageParameters() : base()
        {
            Connectivity = PixelConnectivity.Connectivity4;
        }

        #endregion

        #region static

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>()
            {
                {new ParameterBase("pixelConnectivity",DataType.UInt32,PixelConnectivity.Connectivity4, null, null,ParityType.None,true,typeof(PixelConnectivity))},
            };

        #endregion

        #region protected methods

        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Only element 0 is read, so the list needs at least one entry; its value is parsed
            // into the PixelConnectivity enum.
            Connectivity = paramList[ConnectivityPosition].Value.Parse<PixelConnectivity>();
        }

        #endregion


    }
}
