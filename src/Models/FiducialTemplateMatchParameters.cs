/*
 * Holds the settings of a template match step that can also correct for rotation. It adds to the
 * shared template match values a flag that turns angle compensation on, plus the Canny and
 * blob-limit settings for the contour blob detection that measures the angle. Each stored value
 * has a default constant, a position constant and a catalog entry. The constructors set or copy
 * the values, and LoadParameters reads them by position after the base class has read its own. The
 * display and count-check members of the blob detection interface return fixed values and are
 * never stored.
 */
using System.Drawing;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the fiducial template match step: the shared match values, whether the rotation
/// is compensated, and the contour blob detection that measures the rotation. The blobs are always
/// located as minimum-area rectangles, because only those carry a rotation.
/// </summary>
public class FiducialTemplateMatchParameters : TemplateMatchParametersBase, IContourBasedBlobDetectionParameters
{
    /// <summary>
    /// The parameterless constructor and the catalog entries below both use these defaults, so
    /// changing one changes both.
    /// </summary>
    public const bool CompensateAngleDefaultValue = true;
    public const bool ApplyCannyDefaultValue = true;
    public const int CannyKernelSizeDefaultValue = 3;
    public const int CannyLowerThresholdDefaultValue = 50;
    public const int CannyUpperThresholdDefaultValue = 100;
    public const bool CannyUseL2GradientDefaultValue = false;
    public const int MaxBlobsAllowedDefaultValue = 50;

    /// <summary>
    /// These positions continue right after the last base position, so the fiducial values sit
    /// after the base ones in the stored list. Each one must keep the same index as its catalog
    /// entry and its read in LoadParameters.
    /// </summary>
    public const int CompensateAnglePosition = BaseMaxPosition + 1;
    public const int ApplyCannyPosition = CompensateAnglePosition + 1;
    public const int CannyKernelSizePosition = ApplyCannyPosition + 1;
    public const int CannyLowerThresholdPosition = CannyKernelSizePosition + 1;
    public const int CannyUpperThresholdPosition = CannyLowerThresholdPosition + 1;
    public const int CannyUseL2GradientPosition = CannyUpperThresholdPosition + 1;
    public const int MaxBlobsAllowedPosition = CannyUseL2GradientPosition + 1;

    /// <summary>
    /// True to measure the rotation from the blobs and match again on the rotated image.
    /// </summary>
    public bool CompensateAngle { get; protected set; }

    public bool ApplyCanny { get; protected set; }

    /// <summary>
    /// The catalog allows odd sizes from 3 to 7, so 3, 5 or 7.
    /// </summary>
    public int CannyKernelSize { get; protected set; }

    public int CannyLowerThreshold { get; protected set; }

    public int CannyUpperThreshold { get; protected set; }

    public bool CannyUseL2Gradient { get; protected set; }

    /// <summary>
    /// The catalog range is 1 to 5000, with a default of 50.
    /// </summary>
    public int MaxBlobsAllowed { get; protected set; }

    /// <summary>
    /// Always true: the rotation is read from minimum-area rectangles.
    /// </summary>
    public bool GetMinAreaRectangle => true;

    /// <summary>
    /// The drawing members from here to SweepDirection are fixed values with no catalog entry, so
    /// stored parameters cannot change them.
    /// </summary>
    public int LineThickness => 1;

    public Color LineColor => Color.Cyan;

    public bool ShowIndices => false;

    public BlobCountSweepMode SweepDirection => BlobCountSweepMode.AcrossThenDown;

    /// <summary>
    /// The blob count is not judged, so any count is accepted.
    /// </summary>
    public uint ExpectedMin => 0;

    /// <summary>
    /// Together with ExpectedMin this spans the whole uint range, so no blob count can fall outside
    /// it.
    /// </summary>
    public uint ExpectedMax => uint.MaxValue;

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// The base entries followed by the fiducial ones.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>(ParameterCatalogBase)
    {
        new("compensateAngle", DataType.Boolean, CompensateAngleDefaultValue, position: CompensateAnglePosition),
        new("applyCanny", DataType.Boolean, ApplyCannyDefaultValue, position: ApplyCannyPosition),
        new("kernelSize", DataType.Int32, CannyKernelSizeDefaultValue, 3, 7, ParityType.Odd, position: CannyKernelSizePosition),
        new("cannyLowerThreshold", DataType.Int32, CannyLowerThresholdDefaultValue, 0, 500, position: CannyLowerThresholdPosition),
        new("cannyUpperThreshold", DataType.Int32, CannyUpperThresholdDefaultValue, 0, 500, position: CannyUpperThresholdPosition),
        new("cannyUseL2Gradient", DataType.Boolean, CannyUseL2GradientDefaultValue, position: CannyUseL2GradientPosition),
        new("maxBlobsAllowed", DataType.Int32, MaxBlobsAllowedDefaultValue, 1, 5000, position: MaxBlobsAllowedPosition),
    };

    /// <summary>
    /// The base values come from the base parameterless constructor, which runs first; only the
    /// fiducial values are set here.
    /// </summary>
    public FiducialTemplateMatchParameters()
    {
        CompensateAngle = CompensateAngleDefaultValue;
        ApplyCanny = ApplyCannyDefaultValue;
        CannyKernelSize = CannyKernelSizeDefaultValue;
        CannyLowerThreshold = CannyLowerThresholdDefaultValue;
        CannyUpperThreshold = CannyUpperThresholdDefaultValue;
        CannyUseL2Gradient = CannyUseL2GradientDefaultValue;
        MaxBlobsAllowed = MaxBlobsAllowedDefaultValue;
    }

    /// <summary>
    /// Copies every stored value, the base ones through the base copy constructor; the fixed
    /// members need no copying.
    /// </summary>
    public FiducialTemplateMatchParameters(FiducialTemplateMatchParameters basedOn) : base(basedOn)
    {
        CompensateAngle = basedOn.CompensateAngle;
        ApplyCanny = basedOn.ApplyCanny;
        CannyKernelSize = basedOn.CannyKernelSize;
        CannyLowerThreshold = basedOn.CannyLowerThreshold;
        CannyUpperThreshold = basedOn.CannyUpperThreshold;
        CannyUseL2Gradient = basedOn.CannyUseL2Gradient;
        MaxBlobsAllowed = basedOn.MaxBlobsAllowed;
    }

    /// <summary>
    /// The base class reads its positions first, and paramList must then hold an entry at every
    /// index up to MaxBlobsAllowedPosition.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        base.LoadParameters(paramList);
        CompensateAngle = paramList[CompensateAnglePosition].Value.Parse<bool>();
        ApplyCanny = paramList[ApplyCannyPosition].Value.Parse<bool>();
        CannyKernelSize = paramList[CannyKernelSizePosition].Value.Parse<int>();
        CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<int>();
        CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<int>();
        CannyUseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
        MaxBlobsAllowed = paramList[MaxBlobsAllowedPosition].Value.Parse<int>();
    }

    /// <summary>
    /// Builds the clone through the copy constructor, so later loads into either object leave the
    /// other unchanged.
    /// </summary>
    public override object Clone() => new FiducialTemplateMatchParameters(this);
}
