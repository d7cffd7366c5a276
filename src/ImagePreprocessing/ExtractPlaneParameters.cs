/*
 * Holds the settings of an image preprocessing step that picks its target plane. The catalog
 * describes one enum parameter, and LoadParameters fills Backplane from the first value it
 * receives.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;
namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    public class ExtractPlaneParameters : VisionPreprocessParameters
    {
        #region Base

        /// <summary>
        /// Every instance returns the same static catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
        #endregion

        /// <summary>
        /// Its single entry, "ep_plane", is typed by BackplaneType and sits at
        /// BackplaneTypePosition.
        /// </summary>
        public static IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
        {
            new ParameterBase("ep_plane", DataType.Enum, 7, (byte)0, (byte)255, ParityType.None, true, typeof(BackplaneType)),
        };

        /// <summary>
        /// 平面的目標為底板或是光
        /// </summary>
        public BackplaneType Backplane { get; protected set; } = BackplaneType.Value;        /// <summary>
        /// 平面的目標為底板或是光的設定值預設
        /// </summary>
        public const BackplaneType BackplaneTypeDefaultValue = BackplaneType.Value;

	/// <summary>
	/// 平面的目標為底板或是光的在參數清單的位置
	/// </summary>
        public const int BackplaneTypePosition = 0;



        


        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Index 0 is the slot BackplaneTypePosition names, so paramList needs at least one
            // entry; until this runs, Backplane stays BackplaneType.Value.
            Backplane = paramList[0].Value.Parse<BackplaneType>();
        }
    }
}
