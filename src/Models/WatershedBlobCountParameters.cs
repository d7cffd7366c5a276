/*
 * Extends the shared blob-detection settings with three watershed options: a kernel size and two
 * flags for binarizing and inverting values. The catalog starts as a copy of BlobCatalogBase, with
 * these entries appended at positions 6 to 8. Every constructor and LoadParameters let the base
 * handle the shared fields first, then set the watershed ones.
 */
using System.Collections.Generic;
using System.Drawing;

using static GALMEZA.CommonModels.DataType;
using static GALMEZA.CommonModels.ParityType;
using static GALMEZA.Vision.Core.Models.BlobDetectionParametersBase;
using static GALMEZA.Extensions.ParsingExtensions;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class WatershedBlobCountParameters : BlobDetectionParametersBase
{
    public const int KernelSizeDefaultValue = 3;
    public const bool BinarizeDefaultValue = true;
    public const bool InvertValuesDefaultValue = false;

    /// <summary>
    /// Indices 6 to 8 come after the entries copied from BlobCatalogBase. If the base catalog's
    /// length changes, these must be renumbered to stay aligned with LoadParameters.
    /// </summary>
    public const int KernelSizePosition = 6;
    public const int BinarizePosition = 7;
    public const int InvertValuesPosition = 8;

    public int KernelSize { get; protected set; }
    public bool Binarize { get; protected set; }
    public bool InvertValues { get; protected set; }
    
    /// <summary>
    /// kernelSize is restricted to odd values from 3 to 7, so it can be 3, 5 or 7. The base list is
    /// copied into a new List before the three entries are added, so BlobCatalogBase itself is left
    /// unchanged.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>(BlobCatalogBase)
    {
        new ("kernelSize", DataType.Int32, KernelSizeDefaultValue, 3, 7, Odd, position: KernelSizePosition),
        new ("binarize", DataType.Boolean, BinarizeDefaultValue, position: BinarizePosition),
        new ("InvertValues", DataType.Boolean, InvertValuesDefaultValue, position: InvertValuesPosition),
    };
    
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public WatershedBlobCountParameters()
    {
        // Watershed
        KernelSize = KernelSizeDefaultValue;
        Binarize = BinarizeDefaultValue;
        InvertValues = InvertValuesDefaultValue;
    }
    
    public WatershedBlobCountParameters(bool showIndices, bool getMinAreaRectangle, int maxBlobsAllowed,
        BlobCountSweepMode sweepDirection, uint expectedMin, uint expectedMax, Color lineColor, 
        int kernelSize, bool binarize, bool invertValues)
        : base(showIndices, getMinAreaRectangle, maxBlobsAllowed, sweepDirection, expectedMin, expectedMax, lineColor)
    {
        // Watershed
        KernelSize = kernelSize;
        Binarize = binarize;
        InvertValues = invertValues;
    }
    
    public WatershedBlobCountParameters(WatershedBlobCountParameters basedOn)
        : base(basedOn)
    {
        System.ArgumentNullException.ThrowIfNull(basedOn);

        // Watershed
        KernelSize = basedOn.KernelSize;
        Binarize = basedOn.Binarize;
        InvertValues = basedOn.InvertValues;
    }
    
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        // Runs first, so the shared blob fields are filled before the entries at positions 6 to 8
        // are parsed.
        base.LoadParameters(paramList);

        // Watershed
        KernelSize = paramList[KernelSizePosition].Value.Parse<int>();
        Binarize = paramList[BinarizePosition].Value.Parse<bool>();
        InvertValues = paramList[InvertValuesPosition].Value.Parse<bool>();
    }
    
    public override object Clone() => new WatershedBlobCountParameters(this);
}
