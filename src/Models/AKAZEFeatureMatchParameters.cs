using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV.Features2D;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.DataValidation;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameter set for matching AKAZE features
    /// </summary>
    public class AKAZEFeatureMatchParameters : FeatureMatchParametersBase
    {
        /// <summary>
        /// Position of descriptor type value in the parameter list
        /// </summary>
        public const int DescriptorTypePosition = MaxBasePosition + 1;
        /// <summary>
        /// Position of the descriptor size value in the parameter list
        /// </summary>
        public const int DescriptorSizePosition = DescriptorTypePosition + 1;
        /// <summary>
        /// Position of the descriptor channel value in the parameter list
        /// </summary>
        public const int DescriptorChannelsPosition = DescriptorSizePosition + 1;
        /// <summary>
        /// Position of the threshold value in the parameter list
        /// </summary>
        public const int ThresholdPosition = DescriptorChannelsPosition + 1;
        /// <summary>
        /// Position of the Octaves value in the parameter list
        /// </summary>
        public const int OctavesPosition = ThresholdPosition + 1;
        /// <summary>
        /// Position of the octave layers value in the parameter list
        /// </summary>
        public const int OctaveLayersPosition = OctavesPosition + 1;
        /// <summary>
        /// Position of the diffusivity value in the parameter list
        /// </summary>
        public const int DiffusivityPosition = OctaveLayersPosition + 1;
        
        /// <summary>
        /// The default value for the descriptor type
        /// </summary>
        public const AKAZEDescriptorType DescriptorTypeDefaultValue = AKAZEDescriptorType.Mldb;

        /// <summary>
        /// The default size of the descriptor
        /// </summary>
        public const int DescriptorSizeDefaultValue = 0; // size of descriptor is automatically selected

        /// <summary>
        /// The default number of descriptor channels
        /// </summary>
        public const int DescriptorChannelsDefaultValue = 3;

        /// <summary>
        /// The default detector threshold
        /// </summary>
        public const double ThresholdDefaultValue = 1E-3;

        /// <summary>
        /// The default number of octaves in the detector
        /// </summary>
        public const int OctavesDefaultValue = 4;

        /// <summary>
        /// The default number of octave layers
        /// </summary>
        public const int OctaveLayersDefaultValue = 4;
        /// <summary>
        /// The default diffusivity type
        /// </summary>
        public const KAZEDiffusivity DiffusivityDefaultValue = KAZEDiffusivity.PmG2;

        /// <inheritdoc />
        public override FeatureDetectorType FeatureDetectorType => FeatureDetectorType.AKAZE;

        /// <inheritdoc />
        public override DistanceType MatcherDistanceType =>
            DescriptorType is AKAZEDescriptorType.Kaze or AKAZEDescriptorType.KazeUpright ? DistanceType.L2 : DistanceType.Hamming;
        /// <inheritdoc />
        protected override int DetectorExpectedCount => 7;

        /// <summary>
        /// Gets the AKAZE descriptor type
        /// </summary>
        public AKAZEDescriptorType DescriptorType { get; protected set; }
        /// <summary>
        /// Gets the size of the descriptor
        /// </summary>
        public int DescriptorSize { get; protected set; }
        /// <summary>
        /// Gets the number of channels to use in the descriptor
        /// </summary>
        public int DescriptorChannels { get; protected set; }
        /// <summary>
        /// Gets the detector threshold
        /// </summary>
        public double Threshold { get; protected set; }
        /// <summary>
        /// Gets the number of octaves
        /// </summary>
        public int Octaves { get; protected set; }
        /// <summary>
        /// Gets the number of sublevels per octave
        /// </summary>
        public int OctaveLayers { get; protected set; }
        /// <summary>
        /// Gets the diffusivity parameter
        /// </summary>
        public KAZEDiffusivity Diffusivity { get; protected set; }
        /// <summary>
        /// Get this tool's parameter catalog
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
        /// <summary>
        /// The parameter definitions for this vision tool's parameter set
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase>  ParameterCatalogStatic = new List<ParameterBase>(ParametersCatalogBase)
        {
            new ParameterBase("descriptorType", DataType.Enum,(byte)DescriptorTypeDefaultValue, enumType:typeof(AKAZEDescriptorType), position:DescriptorTypePosition),
            new ParameterBase("descriptorSize", DataType.Int32,DescriptorSizeDefaultValue, minValue:0, maxValue:int.MaxValue, position:DescriptorSizePosition),
            new ParameterBase("descriptorChannels", DataType.Int32,DescriptorChannelsDefaultValue, minValue:1, maxValue:3, position:DescriptorChannelsPosition),
            new ParameterBase("threshold", DataType.Double,ThresholdDefaultValue, minValue:ThresholdDefaultValue, maxValue:1.0, position:ThresholdPosition),
            new ParameterBase("octaves", DataType.Int32,OctavesDefaultValue, minValue:2, maxValue:10, position:OctavesPosition),
            new ParameterBase("octaveLayers", DataType.Int32,OctaveLayersDefaultValue, minValue:2, maxValue:10, position:OctaveLayersPosition),
            new ParameterBase("diffusivityType", DataType.Enum,(byte)DiffusivityDefaultValue, enumType:typeof(KAZEDiffusivity), position:DiffusivityPosition),        
        };

        /// <summary>
        /// Create a default AKAZE parameter set
        /// </summary>
        public AKAZEFeatureMatchParameters()
        {
            // The base default constructor runs first and sets the shared matching values. This
            // body then fills only the AKAZE detector values.
            DescriptorType = DescriptorTypeDefaultValue;
            // A size of 0 leaves the descriptor size to automatic selection, which is why the
            // catalog minimum for descriptorSize is 0.
            DescriptorSize = DescriptorSizeDefaultValue;
            DescriptorChannels = DescriptorChannelsDefaultValue;
            // The default threshold is also the catalog minimum, so the default sits at the lowest
            // allowed value.
            Threshold = ThresholdDefaultValue;
            Octaves = OctavesDefaultValue;
            OctaveLayers = OctaveLayersDefaultValue;
            Diffusivity = DiffusivityDefaultValue;
        }
        /// <summary>
        /// Create a set of AKAZE feature match parameters with the specified parameter values
        /// </summary>
        /// <param name="minValidKeyPoints">The minimum valid key points found in the image.</param>
        /// <param name="uniquenessThreshold">The uniqueness threshold.</param>
        /// <param name="scaleIncrement">The scale increment in detecting key points.</param>
        /// <param name="rotationBins">The rotation bin size.</param>
        /// <param name="ransacThreshold">The RANSAC reprojection threshold.</param>
        /// <param name="descriptorType">The AKAZE descriptor type</param>
        /// <param name="descriptorSize">The size of the descriptor</param>
        /// <param name="descriptorChannels">The number of channels to use in the descriptor</param>
        /// <param name="threshold">The detector threshold</param>
        /// <param name="octaves">The number of octaves</param>
        /// <param name="octaveLayers">The number of sublevels per octave</param>
        /// <param name="diffusivity">The diffusivity type</param>
        public AKAZEFeatureMatchParameters(int minValidKeyPoints, double uniquenessThreshold,
            double scaleIncrement, int rotationBins, double ransacThreshold
            , AKAZEDescriptorType descriptorType, int descriptorSize, int descriptorChannels,
            double threshold, int octaves, int octaveLayers, KAZEDiffusivity diffusivity) : base(minValidKeyPoints, uniquenessThreshold, scaleIncrement, rotationBins
            , ransacThreshold)
        {
            // The shared matching values go through the base constructor first. The detector
            // values are assigned afterwards, unchecked.
            DescriptorType = descriptorType;
            DescriptorSize = descriptorSize;
            DescriptorChannels = descriptorChannels;
            Threshold = threshold;
            Octaves = octaves;
            OctaveLayers = octaveLayers;
            Diffusivity = diffusivity;
        }

        /// <summary>
        /// Copy another set of parameters
        /// </summary>
        /// <param name="basedOn">The parameters to copy</param>
        /// <exception cref="ArgumentNullException">Throws an exception if basedOn is null</exception>
        public AKAZEFeatureMatchParameters(AKAZEFeatureMatchParameters basedOn) : base(basedOn)
        {
            // The base(basedOn) call runs before this line and throws ArgumentNullException itself
            // for a null source, so this check only repeats that rule.
            if (basedOn == null) throw new ArgumentNullException(nameof(basedOn));
            // All members are value types. The copy, together with the base copy, is therefore
            // complete and shares nothing with basedOn.
            DescriptorType = basedOn.DescriptorType;
            DescriptorSize = basedOn.DescriptorSize;
            DescriptorChannels = basedOn.DescriptorChannels;
            Threshold = basedOn.Threshold;
            Octaves = basedOn.Octaves;
            OctaveLayers = basedOn.OctaveLayers;
            Diffusivity = basedOn.Diffusivity;
        }

        /// <summary>
        ///  Load the detector parameters from the database parameter list
        /// </summary>
        /// <param name="paramList">The AKAZE detector parameter values</param>
        protected override void LoadDetectorParameters(IList<ProcessParamValue> paramList)
        {
            // Detector values follow the shared values. Positions 5 to 11 start at MaxBasePosition
            // + 1, giving seven entries, which matches DetectorExpectedCount. The full stored list
            // therefore needs at least twelve entries.
            DescriptorType = paramList[DescriptorTypePosition].Value.Parse<AKAZEDescriptorType>();
            DescriptorSize = paramList[DescriptorSizePosition].Value.Parse<int>();
            DescriptorChannels = paramList[DescriptorChannelsPosition].Value.Parse<int>();
            Threshold = paramList[ThresholdPosition].Value.Parse<double>();
            Octaves = paramList[OctavesPosition].Value.Parse<int>();
            OctaveLayers = paramList[OctaveLayersPosition].Value.Parse<int>();
            // Diffusivity is read last at position 11. Adding a detector value means adding a
            // position after it and raising DetectorExpectedCount to match.
            Diffusivity = paramList[DiffusivityPosition].Value.Parse<KAZEDiffusivity>();
        }

        /// <inheritdoc />
        public override object Clone() => new AKAZEFeatureMatchParameters(this);
    }
}
