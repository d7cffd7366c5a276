using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

using System.Drawing;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters for the contour + Canny edge‑detection algorithm.
/// </summary>
public class ContourBlobCountParameters
    : BlobDetectionParametersBase, IContourBasedBlobDetectionParameters
{
    /// <summary>
    /// These defaults are shared with the parameterless constructor. The catalogue repeats true and
    /// 3 as literals, so change both places together.
    /// </summary>
    public const bool ApplyCannyDefaultValue = true;
    public const int LineThicknessDefaultValue = 3;
    /// <summary>
    /// Indices into the stored value list read by LoadParameters. Each must equal the position
    /// given to the same catalogue entry, or a stored value is read into the wrong property.
    /// </summary>
    public const int ApplyCannyPosition = 6;
    public const int KernelSizePosition = 7;
    public const int CannyLowerThresholdPosition = 8;
    public const int CannyUpperThresholdPosition = 9;
    public const int CannyUseL2GradientPosition = 10;
    public const int LineThicknessPosition = 11;

    /// <summary>
    /// Gets a value indicating whether to apply the Canny edge detector before finding contours.
    /// </summary>
    public bool ApplyCanny { get; protected set; }

    /// <summary>
    /// Gets the aperture size (odd, between 3 and 7) for the Sobel operator used by Canny.
    /// </summary>
    public int CannyKernelSize { get; protected set; }

    /// <summary>
    /// Gets the lower hysteresis threshold for Canny.
    /// </summary>
    public int CannyLowerThreshold { get; protected set; }

    /// <summary>
    /// Gets the upper hysteresis threshold for Canny.
    /// </summary>
    public int CannyUpperThreshold { get; protected set; }

    /// <summary>
    /// Gets a value indicating whether to use L2 gradient magnitude for Canny (default: L1).
    /// </summary>
    public bool CannyUseL2Gradient { get; protected set; }

    /// <summary>
    /// Gets the drawn line thickness for processed contours.
    /// </summary>
    public int LineThickness { get; protected set; }

    /// <summary>
    /// Static parameter catalogue (includes base parameters + contour specific ones).
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>(BlobCatalogBase)
            {
                new("applyCanny", DataType.Boolean, ApplyCannyDefaultValue, position: ApplyCannyPosition),
                new("kernelSize", DataType.Int32, 3, 3, 7, ParityType.Odd, position: KernelSizePosition),
                new("cannyLowerThreshold", DataType.Int32, 50, 0, 500, position: CannyLowerThresholdPosition),
                new("cannyUpperThreshold", DataType.Int32, 100, 0, 500, position: CannyUpperThresholdPosition),
                new("cannyUseL2Gradient", DataType.Boolean, false, position: CannyUseL2GradientPosition),
                new("lineThickness", DataType.Int32, LineThicknessDefaultValue, 1, 15, ParityType.Odd, position: LineThicknessPosition)
            };

    /// <summary>
    /// Parameter catalogue for contour based blob detection.
    /// </summary>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public ContourBlobCountParameters() : base()
    {
        ApplyCanny = ApplyCannyDefaultValue;
        // These match the catalogue defaults for kernelSize, cannyLowerThreshold,
        // cannyUpperThreshold and cannyUseL2Gradient. The kernel size must stay odd within 3 to 7,
        // which allows only 3, 5 or 7.
        CannyKernelSize = 3;
        CannyLowerThreshold = 50;
        CannyUpperThreshold = 100;
        CannyUseL2Gradient = false;
        LineThickness = LineThicknessDefaultValue;
    }

    public ContourBlobCountParameters(
        bool showIndices,
        bool getMinAreaRectangle,
        int maxBlobsAllowed,
        BlobCountSweepMode sweepDirection,
        uint expectedMin,
        uint expectedMax,
        Color lineColor,
        bool applyCanny,
        int cannyKernelSize,
        int cannyLowerThreshold,
        int cannyUpperThreshold,
        bool cannyUseL2Gradient,
        int lineThickness)
        : base(showIndices, getMinAreaRectangle, maxBlobsAllowed, sweepDirection,
               expectedMin, expectedMax, lineColor)
    {
        // Values are stored as given, without checking them against the catalogue ranges or
        // parity.
        ApplyCanny = applyCanny;
        CannyKernelSize = cannyKernelSize;
        CannyLowerThreshold = cannyLowerThreshold;
        CannyUpperThreshold = cannyUpperThreshold;
        CannyUseL2Gradient = cannyUseL2Gradient;
        LineThickness = lineThickness;
    }

    public ContourBlobCountParameters(ContourBlobCountParameters basedOn)
        : base(basedOn)
    {
        if (basedOn == null)
        {
            throw new ArgumentNullException(nameof(basedOn));
        }
        // All six values are ints or bools, so the copy keeps no link to the source.
        ApplyCanny = basedOn.ApplyCanny;
        CannyKernelSize = basedOn.CannyKernelSize;
        CannyLowerThreshold = basedOn.CannyLowerThreshold;
        CannyUpperThreshold = basedOn.CannyUpperThreshold;
        CannyUseL2Gradient = basedOn.CannyUseL2Gradient;
        LineThickness = basedOn.LineThickness;
    }

    /// <inheritdoc/>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        // The base loads its own entries first. The list must hold at least twelve entries, up to
        // index 11, or indexing throws.
        base.LoadParameters(paramList);
        ApplyCanny = paramList[ApplyCannyPosition].Value.Parse<bool>();
        CannyKernelSize = paramList[KernelSizePosition].Value.Parse<int>();
        CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<int>();
        CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<int>();
        CannyUseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
        LineThickness = paramList[LineThicknessPosition].Value.Parse<int>();
    }

    public override object Clone()
    {
        // Clone goes through the copy constructor, so a property added here must also be copied
        // there.
        return new ContourBlobCountParameters(this);
    }
}
