/*
 * Holds the settings of a Canny-style edge step: a blur kernel size, a sigma value and a flag for
 * the L2 gradient. Defaults are kernel 3, sigma 0.33 and L2 off. The static catalog gives the
 * kernel size a range of 3 to 7 with odd parity and sigma a range of 0.05 to 3. These values can
 * be replaced from a position-indexed list.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;
using System.Diagnostics.Tracing;

namespace GALMEZA.Vision.Core.Models
{
    public class StatisticalCannyParameters : VisionPreprocessParameters
    {
        #region constants

        /// <summary>
        /// A byte constant, the same width as the Byte data type declared for kernelSize in the
        /// catalog; BlurKernelSize stores it as an int.
        /// </summary>
        public const byte KernelSizeDefaultValue = 3;
        public const double SigmaDefaultValue = 0.33;

        public const int KernelSizePosition = 0;
        public const int SigmaPosition = 1;
        public const int CannyUseL2GradientPosition = 2;

        public const int KernelSizeMinValue = 3;
        public const int KernelSizeMaxValue = 7;
        public const double SigmaMinValue = 0.05;
        public const double SigmaMaxValue = 3;

        #endregion

        #region public properties

        #region dynamic

        public int BlurKernelSize { get; protected set; }

        public double Sigma { get; protected set; }

        public bool UseL2Gradient { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;



        #endregion

        #endregion

        #region Constructor

        public StatisticalCannyParameters() : base()
        {
            BlurKernelSize = KernelSizeDefaultValue;
            Sigma = SigmaDefaultValue;
            UseL2Gradient = false;
        }

        /// <summary>
        /// Arguments are stored as given; the catalog limits and odd parity are not checked in this
        /// constructor.
        /// </summary>
        public StatisticalCannyParameters(int blurKernelSize, double sigma, bool useL2Gradient) : base()
        {
            BlurKernelSize = blurKernelSize;
            Sigma = sigma;
            UseL2Gradient = useL2Gradient;
        }

        #endregion

        #region static

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>()
            {
                {new ParameterBase("kernelSize",DataType.Byte, KernelSizeDefaultValue, KernelSizeMinValue, KernelSizeMaxValue, ParityType.Odd,true,null,false,false,null,KernelSizePosition)},
                {new ParameterBase("sigma",DataType.Double,SigmaDefaultValue,SigmaMinValue,SigmaMaxValue,ParityType.None,true,null,false,false,null,SigmaPosition)},
                {new ParameterBase("cannyUseL2Gradient",DataType.Boolean,false,null,null,ParityType.None,true,null,false,false,null,CannyUseL2GradientPosition)},
            };

        #endregion

        #region protected methods

        /// <summary>
        /// Reads positions 0, 1 and 2, so the list needs at least three entries; the kernel size is
        /// parsed as int even though its catalog type is Byte.
        /// </summary>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            BlurKernelSize = paramList[KernelSizePosition].Value.Parse<int>();
            Sigma = paramList[SigmaPosition].Value.Parse<double>();
            UseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
        }

        #endregion

    }
}
