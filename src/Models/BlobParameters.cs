/*
 * Holds the settings for blob-related vision steps: Canny edge settings, an intensity range with a
 * background flag, and an abstract base of blob-detection settings. Each class pairs typed
 * properties with a static catalog of ParameterBase entries that give each setting's name, type,
 * default, range and position. LoadParameters reads a list of stored values by those same
 * positions and parses each one into its property. Each class has constructors for defaults,
 * explicit values or a copy, and Clone, where present, goes through the copy constructor. Catalog
 * and loader share the position constants, so the stored value list must be ordered by position,
 * not by catalog list order.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Canny edge-detection settings, which also meet the IEdgeDetectionParameters contract. Values
    /// come from a constructor or from LoadParameters.
    /// </summary>
    public class BlobInfoParameters : VisionProcessParameters, Interfaces.IEdgeDetectionParameters
    {
        public int CannyKernelSize { get; protected set; }
        public int CannyLowerThreshold { get; protected set; }
        public int CannyUpperThreshold { get; protected set; }
        public bool CannyUseL2Gradient { get; protected set; }
        /// <summary>
        /// ApplyCanny is the only property here with a public setter, so callers can switch the
        /// Canny step without reloading; the other values change only through constructors or
        /// LoadParameters.
        /// </summary>
        public bool ApplyCanny { get; set; }
        public const bool ApplyCannyDefaultValue = true;

        /// <summary>
        /// Returns the shared static list, so every instance describes the same catalog and no
        /// per-instance copy is built.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
        /// <summary>
        /// The catalog entries limit kernelSize to odd values from 3 to 7 (that is, 3, 5 or 7) and
        /// both thresholds to 0–500. Each position argument is the index LoadParameters reads for
        /// that setting.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
        {
            new ParameterBase
            (
                name:"kernelSize",
                dataType: DataType.Int32,
                defaultValue: 3,
                minValue: 3,
                maxValue: 7,
                parityType:ParityType.Odd,
                canBeModified: true,
                position:CannyKernelSizePosition
            ),
            new ParameterBase
            (
                name:"cannyLowerThreshold",
                dataType: DataType.Int32,
                defaultValue: 50,
                minValue: 0,
                maxValue: 500,
                parityType: ParityType.None,
                canBeModified: true,
                position:CannyLowerThresholdPosition
            ),
            new ParameterBase(
                name:"cannyUpperThreshold",
                dataType: DataType.Int32,
                defaultValue: 100,
                minValue: 0,
                maxValue: 500,
                parityType: ParityType.None,
                canBeModified: true,
                position:CannyUpperThresholdPosition
            ),
            new ParameterBase(
                name:"cannyUseL2Gradient",
                dataType: DataType.Boolean,
                defaultValue: false,
                minValue: null,
                maxValue: null,
                parityType: ParityType.None,
                canBeModified: true,
                position:CannyUseL2GradientPosition
            ),
            new ParameterBase(
                name:"applyCanny",
                dataType:DataType.Boolean,
                defaultValue: ApplyCannyDefaultValue,
                canBeModified:true,
                position:ApplyCannyPosition
            )
        };
        /// <summary>
        /// Each position is chained from the one before it, so the five settings take indices 0 to
        /// 4. For example, ApplyCannyPosition = 0+1+1+1+1 = 4. Inserting a new constant in the
        /// chain shifts every later index, and stored value lists would then need reordering.
        /// </summary>
        public const int CannyKernelSizePosition = 0;
        public const int CannyLowerThresholdPosition = CannyKernelSizePosition + 1;
        public const int CannyUpperThresholdPosition = CannyLowerThresholdPosition + 1;
        public const int CannyUseL2GradientPosition = CannyUpperThresholdPosition + 1;
        public const int ApplyCannyPosition = CannyUseL2GradientPosition + 1;

        /// <summary>
        /// These defaults match the catalog defaults (3, 50, 100, false, true). A change to one set
        /// should also be made in the other.
        /// </summary>
        public BlobInfoParameters()
        {
            CannyKernelSize = 3;
            CannyLowerThreshold = 50;
            CannyUpperThreshold = 100;
            CannyUseL2Gradient = false;
            ApplyCanny = true;
        }
        /// <summary>
        /// Stores the arguments as given, with no check against the catalog ranges or the
        /// odd-kernel rule.
        /// </summary>
        public BlobInfoParameters(int kernelSize, int cannyLowerThreshold, int cannyUpperThreshold, bool cannyUseL2Gradient, bool applyCanny)
        {
            CannyKernelSize = kernelSize;
            CannyLowerThreshold = cannyLowerThreshold;
            CannyUpperThreshold = cannyUpperThreshold;
            CannyUseL2Gradient = cannyUseL2Gradient;
            ApplyCanny = applyCanny;
        }
        /// <summary>
        /// Copies all five values from another instance. Clone depends on this constructor, and a
        /// null source throws before any field is set.
        /// </summary>
        public BlobInfoParameters(BlobInfoParameters basedOn)
        {
            if (basedOn is null)
            {
                throw new ArgumentNullException(nameof(basedOn));
            }

            CannyKernelSize = basedOn.CannyKernelSize;
            CannyLowerThreshold = basedOn.CannyLowerThreshold;
            CannyUpperThreshold = basedOn.CannyUpperThreshold;
            CannyUseL2Gradient = basedOn.CannyUseL2Gradient;
            ApplyCanny = basedOn.ApplyCanny;
        }
        /// <summary>
        /// Reads each setting by its position constant and converts the stored value with Parse.
        /// The list must have at least five entries in position order. A shorter list fails at the
        /// indexer, and a value of the wrong kind fails in Parse.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            if (paramList is null)
            {
                throw new ArgumentNullException(nameof(paramList));
            }

            CannyKernelSize = (paramList[CannyKernelSizePosition].Value).Parse<int>();
            CannyLowerThreshold = (paramList[CannyLowerThresholdPosition].Value).Parse<int>();
            CannyUpperThreshold = (paramList[CannyUpperThresholdPosition].Value).Parse<int>();
            CannyUseL2Gradient = (paramList[CannyUseL2GradientPosition].Value).Parse<bool>();
            ApplyCanny = (paramList[ApplyCannyPosition].Value).Parse<bool>();
        }

        /// <summary>
        /// Returns a separate instance made by the copy constructor, typed as object.
        /// </summary>
        public override object Clone()
        {
            return new BlobInfoParameters(this);
        }
    }
    /// <summary>
    /// Intensity limits for blob selection, held as bytes, plus a flag for whether the background
    /// is used.
    /// </summary>
    public class BlobIntensityParameters : VisionProcessParameters
    {
        /// <summary>
        /// These defaults are int constants but are assigned to byte properties. This compiles
        /// because 50 and 200 are constants within the byte range.
        /// </summary>
        public const int MinDefaultValue = 50;
        public const int MaxDefaultValue = 200;
        public const bool UseBackgroundDefaultValue = false;
        public byte Min { get; protected set; }
        public byte Max { get; protected set; }
        public bool UseBackground { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
        /// <summary>
        /// The first two names come from nameof, so they read "Min" and "Max", while the third uses
        /// a literal with a space. Renaming the properties therefore changes the catalog names.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
        {
            new ParameterBase
            (
                name:nameof(Min),
                dataType: DataType.Byte,
                defaultValue: MinDefaultValue,
                minValue: 0,
                maxValue: byte.MaxValue,
                parityType: ParityType.None,
                canBeModified: true,
                position:MinPosition
            ),
            new ParameterBase
            (
                name:nameof(Max),
                dataType: DataType.Byte,
                defaultValue: MaxDefaultValue,
                minValue: 0,
                maxValue:byte.MaxValue,
                parityType:ParityType.None,
                canBeModified: true,
                position:MaxPosition
            ),
            new ParameterBase
            (
                name:"Use Background",
                dataType:DataType.Boolean,
                defaultValue: UseBackgroundDefaultValue,
                canBeModified:true,
                position:UseBackgroundPosition
            )
        };
        /// <summary>
        /// Unlike the chained constants elsewhere, these positions are fixed literals 0, 1 and 2,
        /// matching the entry order above.
        /// </summary>
        public const int MinPosition = 0;
        public const int MaxPosition = 1;
        public const int UseBackgroundPosition = 2;

        public BlobIntensityParameters()
        {
            Min = MinDefaultValue;
            Max = MaxDefaultValue;
            UseBackground = UseBackgroundDefaultValue;
        }
        /// <summary>
        /// Takes the bounds as given; nothing here checks that min is not above max.
        /// </summary>
        public BlobIntensityParameters(byte min, byte max, bool useBackground)
        {
            Min = min;
            Max = max;
            UseBackground = useBackground;
        }
        public BlobIntensityParameters(BlobIntensityParameters basedOn)
        {
            if (basedOn is null)
            {
                throw new ArgumentNullException(nameof(basedOn));
            }

            Min = basedOn.Min;
            Max = basedOn.Max;
            UseBackground = basedOn.UseBackground;
        }
        /// <summary>
        /// Parses Min and Max as byte, so a stored value outside 0–255 fails in Parse rather than
        /// being clamped.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            if (paramList is null)
            {
                throw new ArgumentNullException(nameof(paramList));
            }

            Min = (paramList[MinPosition].Value).Parse<byte>();
            Max = (paramList[MaxPosition].Value).Parse<byte>();
            UseBackground = (paramList[UseBackgroundPosition].Value).Parse<bool>();
        }

        public override object Clone()
        {
            return new BlobIntensityParameters(this);
        }
    }
    /// <summary>
    /// Shared blob-detection settings for derived parameter classes. These include index display,
    /// sweep order, min-area rectangles, a blob cap, the expected count range and a line colour.
    /// </summary>
    public abstract class BlobDetectionParametersBase : VisionProcessParameters, Interfaces.IBlobDetectionParameters
    {
        public bool ShowIndices { get; protected set; }
        public const bool ShowIndicesDefaultValue = false;
        public const int ShowIndicesPosition = 0;

        public const BlobCountSweepMode SweepDirectionDefaultValue = BlobCountSweepMode.AcrossThenDown;
        /// <summary>
        /// The base positions run ShowIndices 0, SweepDirection 1, GetMinAreaRectangle 2,
        /// MaxBlobsAllowed 3, ExpectedMin 4, ExpectedMax 5. BaseMaxPosition is 5, the last index
        /// used here, so derived classes can number their own settings from BaseMaxPosition + 1.
        /// </summary>
        public const int SweepDirectionPosition = ShowIndicesPosition + 1;
        public const int GetMinAreaRectanglePosition = SweepDirectionPosition + 1;
        public const int MaxBlobsAllowedPosition = GetMinAreaRectanglePosition + 1;
        public const int ExpectedMinPosition = MaxBlobsAllowedPosition + 1;
        public const int ExpectedMaxPosition = ExpectedMinPosition + 1;
        public const int BaseMaxPosition = ExpectedMaxPosition;

        public bool GetMinAreaRectangle { get; protected set; }
        public const bool GetMinAreaRectangleDefaultValue = false;
        public int MaxBlobsAllowed { get; protected set; }
        public const int MaxBlobsAllowedDefaultValue = 50;
        public BlobCountSweepMode SweepDirection { get; protected set; }
        public uint ExpectedMin { get; protected set; }
        public const int ExpectedMinDefaultValue = 0;
        public uint ExpectedMax { get; protected set; }
        public const int ExpectedMaxDefaultValue = 0;
        /// <summary>
        /// LineColor has no catalog entry and is not read by LoadParameters. It keeps whatever the
        /// constructor set, which is red for the default constructor.
        /// </summary>
        public System.Drawing.Color LineColor { get; protected set; }


        /// <summary>
        /// The entry order in this list differs from the positions: sweepDirection is listed last
        /// but has position 1. The position argument, not list order, is what matches the index
        /// LoadParameters reads. The list is protected and typed IEnumerable, so derived classes
        /// can combine it with their own entries.
        /// </summary>
        protected static readonly IEnumerable<ParameterBase> BlobCatalogBase = new List<ParameterBase>()
        {
            new ParameterBase
            (
                name:"ShowIndexes",
                dataType: DataType.Boolean,
                defaultValue: ShowIndicesDefaultValue,
                minValue: null,
                maxValue: null,
                parityType: ParityType.None,
                canBeModified: true,
                position:ShowIndicesPosition
            ),
            new ParameterBase
            (
                name:"getMinAreaRect",
                dataType:DataType.Boolean,
                defaultValue:GetMinAreaRectangleDefaultValue,
                canBeModified:true,
                position:GetMinAreaRectanglePosition
            ),
            new ParameterBase
            (
                name:"maxBlobsAllowed",
                dataType: DataType.Int32,
                defaultValue: MaxBlobsAllowedDefaultValue,
                minValue: 0,
                maxValue: 5000,
                parityType: ParityType.None,
                canBeModified: true,
                position:MaxBlobsAllowedPosition
            ),
            new ParameterBase
            (
                name:"MinCount",
                dataType: DataType.UInt32,
                defaultValue: ExpectedMinDefaultValue,
                minValue: 0,
                maxValue: uint.MaxValue,
                parityType: ParityType.GreaterThan,
                canBeModified: true,
                isRequired:true,
                position:ExpectedMinPosition
            ),
            new ParameterBase
            (
                name:"MaxCount",
                dataType: DataType.UInt32,
                defaultValue: ExpectedMaxDefaultValue,
                minValue: 0,
                maxValue: uint.MaxValue,
                parityType: ParityType.LessThan,
                canBeModified: true,
                isRequired:true,
                position:ExpectedMaxPosition
            ),
            new ParameterBase
            (
                name:"sweepDirection",
                dataType:DataType.Enum,
                defaultValue:(int)SweepDirectionDefaultValue,
                minValue:0,
                maxValue:4,
                canBeModified:true,
                enumType:typeof(BlobCountSweepMode),
                position:SweepDirectionPosition
            ),

        };

        public BlobDetectionParametersBase()
        {
            ShowIndices = ShowIndicesDefaultValue;
            SweepDirection = SweepDirectionDefaultValue;
            GetMinAreaRectangle = GetMinAreaRectangleDefaultValue;
            MaxBlobsAllowed = MaxBlobsAllowedDefaultValue;
            ExpectedMin = ExpectedMinDefaultValue;
            ExpectedMax = ExpectedMaxDefaultValue;
            LineColor = System.Drawing.Color.Red;
        }
        /// <summary>
        /// Stores every value as given, including lineColor, with no range checks.
        /// </summary>
        public BlobDetectionParametersBase(bool showIndices, bool getMinAreaRectangle, int maxBlobsAllowed, BlobCountSweepMode sweepDirection, uint expectedMin, uint expectedMax, System.Drawing.Color lineColor)
        {
            ShowIndices = showIndices;
            GetMinAreaRectangle = getMinAreaRectangle;
            MaxBlobsAllowed = maxBlobsAllowed;
            SweepDirection = sweepDirection;
            ExpectedMin = expectedMin;
            ExpectedMax = expectedMax;
            LineColor = lineColor;
        }
        /// <summary>
        /// Copies all seven values, LineColor included, so a copy keeps a colour that
        /// LoadParameters would never set.
        /// </summary>
        public BlobDetectionParametersBase(BlobDetectionParametersBase basedOn)
        {
            if (basedOn is null)
            {
                throw new ArgumentNullException(nameof(basedOn));
            }

            ShowIndices = basedOn.ShowIndices;
            GetMinAreaRectangle = basedOn.GetMinAreaRectangle;
            MaxBlobsAllowed = basedOn.MaxBlobsAllowed;
            SweepDirection = basedOn.SweepDirection;
            ExpectedMin = basedOn.ExpectedMin;
            ExpectedMax = basedOn.ExpectedMax;
            LineColor = basedOn.LineColor;
        }

        /// <summary>
        /// Reads the six base settings by position, with SweepDirection parsed straight to the
        /// enum. Only the base indices 0 to 5 are read here, and LineColor is left unchanged.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            ShowIndices = paramList[ShowIndicesPosition].Value.Parse<bool>();
            GetMinAreaRectangle = paramList[GetMinAreaRectanglePosition].Value.Parse<bool>();
            MaxBlobsAllowed = paramList[MaxBlobsAllowedPosition].Value.Parse<int>();
            SweepDirection = paramList[SweepDirectionPosition].Value.Parse<BlobCountSweepMode>();
            ExpectedMin = paramList[ExpectedMinPosition].Value.Parse<uint>();
            ExpectedMax = paramList[ExpectedMaxPosition].Value.Parse<uint>();
        }
    }
}
