using System;
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Models
{
  /// <summary>
  /// Parameters defined for hough line based center line detection with edge detection.
  /// </summary>
  public class CenterLineParameters : HoughVisionProcessParametersBase, IEdgeDetectionParameters
  {
    /// <summary>
    /// Index of the 'Kernel Size' parameter.
    /// </summary>
    public const int KernelSizePosition = 5;

    /// <summary>
    /// Index of the 'Low Threshold' parameter.
    /// </summary>
    public const int CannyLowerThresholdPosition = 6;

    /// <summary>
    /// Index of the 'Up Threshold' parameter.
    /// </summary>
    public const int CannyUpperThresholdPosition = 7;

    /// <summary>
    /// Index of the 'Use L2 Gradient' parameter.
    /// </summary>
    public const int CannyUseL2GradientPosition = 8;

    /// <summary>
    /// Defines the fixed Canny Edge Detector parameter metadata, extending the Hough set.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
      new List<ParameterBase>(ParameterCatalogBase)
      {
        new ParameterBase("kernelSize", DataType.UInt32, 3, 3, 7, ParityType.Odd, position: KernelSizePosition),
        new ParameterBase("cannyLowThresh", DataType.UInt32, 50, byte.MinValue, byte.MaxValue, position: CannyLowerThresholdPosition),
        new ParameterBase("cannyUpThresh", DataType.UInt32, 100, byte.MinValue, byte.MaxValue, position: CannyUpperThresholdPosition),
        new ParameterBase("cannyUseL2Gradient", DataType.Boolean, false, position: CannyUseL2GradientPosition)
      };

    /// <summary>
    /// Size of the kernel used by Edge detection.
    /// </summary>
    public int CannyKernelSize { get; protected set; }

    /// <summary>
    /// Low threshold used by Edge Detection.
    /// </summary>
    public int CannyLowerThreshold { get; protected set; }

    /// <summary>
    /// Upper threshold used by Edge Detection.
    /// </summary>
    public int CannyUpperThreshold { get; protected set; }

    /// <summary>
    /// True if the more precise L2 norm is to be used in the calculation of the Edge Gradient.
    /// </summary>
    public bool CannyUseL2Gradient { get; protected set; }

    /// <summary>
    /// Get the parameter catalog for this parameter set.
    /// </summary>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// Creates a parameter set with default values.
    /// </summary>
    public CenterLineParameters()
    {
      // Set defaults
      CannyKernelSize = 3;
      // These defaults mirror the catalogue entries: kernel 3, low 50, upper 100, and L2 off.
      CannyLowerThreshold = 50;
      CannyUpperThreshold = 100;
      CannyUseL2Gradient = false;
    }

    /// <summary>
    /// Creates a new center line parameter set from explicit values.
    /// </summary>
    /// <param name="rhoResolution">Minimum distance from line to the origin for line to be detected.</param>
    /// <param name="thetaResolution">Minimum angle from line to x or y axis for line to be detected.</param>
    /// <param name="intersectionsThreshold">Determines the number of intersections in the Hough Lines needed for a line to be detected</param>
    /// <param name="minLineLength">Determines the minimum number of pixels a line fit needs to be before it is considered a line.</param>
    /// <param name="maxGapBetweenLines">Determines the maximum number of pixels that can be between two line segments before the line ends.</param>
    /// <param name="cannyKernelSize">The size of the kernel used by edge detection.</param>
    /// <param name="cannyLowerThreshold">The size of the lower edge detection threshold.</param>
    /// <param name="cannyUpperThreshold">The size of the upper edge detection threshold.</param>
    /// <param name="cannyUseL2Gradient">True to use the L2 norm for the edge gradient.</param>
    public CenterLineParameters(double rhoResolution, double thetaResolution, int intersectionsThreshold,
                                int minLineLength, int maxGapBetweenLines, int cannyKernelSize, int cannyLowerThreshold,
                                int cannyUpperThreshold, bool cannyUseL2Gradient) : base(rhoResolution, thetaResolution,
                                                                        intersectionsThreshold, minLineLength,
                                                                        maxGapBetweenLines)
    {
      // These are stored unchecked. The catalogue expects an odd kernel size from 3 to 7 and
      // thresholds from 0 to 255.
      CannyKernelSize = cannyKernelSize;
      CannyLowerThreshold = cannyLowerThreshold;
      CannyUpperThreshold = cannyUpperThreshold;
      CannyUseL2Gradient = cannyUseL2Gradient;
    }

    /// <summary>
    /// Creates a new instance of the parameters from existing parameters.
    /// </summary>
    /// <param name="basedOn">The parameters</param>
    public CenterLineParameters(CenterLineParameters basedOn)
      : base(basedOn)
    {
      // This runs after base(basedOn), so the base constructor sees a null argument first.
      if (basedOn is null) throw new ArgumentNullException(nameof(basedOn));
      CannyKernelSize = basedOn.CannyKernelSize;
      CannyLowerThreshold = basedOn.CannyLowerThreshold;
      CannyUpperThreshold = basedOn.CannyUpperThreshold;
      CannyUseL2Gradient = basedOn.CannyUseL2Gradient;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
      // The Hough settings are loaded first; the edge values follow at positions 5..8. paramList
      // is not null-checked here, and a list with fewer than 9 entries fails at the indexer.
      base.LoadParameters(paramList);
      CannyKernelSize = paramList[KernelSizePosition].Value.Parse<int>();
      CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<int>();
      CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<int>();
      // Stored as a boolean in the catalogue, so the value must parse as bool.
      CannyUseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
    }

    /// <summary>
    /// Creates a parameter set that duplicates this instance.
    /// </summary>
    /// <returns>A new center line parameter set.</returns>
    public override object Clone()
    {
      // This uses the copy constructor, so both the Hough and edge-detection values carry over.
      return new CenterLineParameters(this);
    }
  }
}
