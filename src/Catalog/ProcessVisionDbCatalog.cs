/*
 * Serves as the registry of inspection process types, turning a ProcessType into the entry data
 * and initialized processor that go with it. The entries are declared once as a list through the
 * Entry helper, then indexed by process type in a dictionary built when the class is initialized.
 * GenerateInitializedImageProcessor and GetPresentableProcessName both resolve their type through
 * GetProcessModel, so an unregistered type fails the same way everywhere. Processor construction
 * and initialization are left to the entry itself; this class only picks the entry and passes the
 * model and services through.
 */
using System.Runtime.Versioning;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Processing;
using GALMEZA.Vision.Core.Processing.Process.Distortion;
using GALMEZA.Vision.Core.Processing.Process.VerticalDisparity;
using GALMEZA.Vision.Core.Properties;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Catalog;

/// <summary>
/// Registry of the inspection steps: for each process type, its processor, parameters, group and
/// display texts, and the factory of initialized processors.
/// </summary>
[SupportedOSPlatform("Windows")]
public static class ProcessVisionDbCatalog
{
    /// <summary>
    /// One entry per process type that has a processor. ProcessModelDataDicStatic is built from it,
    /// so a type must appear once and this list must stay above it.
    /// </summary>
    private static readonly IEnumerable<IProcessTypeModelData> ProcessModelDataStatic =
    [
        Entry<TemplateMatchProcessor, TemplateMatchParameters>(ProcessType.TemplateMatch, ProcessGroupType.TemplateMatching,
            Resource.ProcessNameTemplateMatch, Resource.ProcessDescTemplateMatch, requiresReferenceImage: true),
        Entry<FiducialTemplateMatchProcessor, FiducialTemplateMatchParameters>(ProcessType.TemplateMatchAngled, ProcessGroupType.TemplateMatching,
            Resource.ProcessNameTemplateMatchAngled, Resource.ProcessDescTemplateMatchAngled, requiresReferenceImage: true),

        Entry<ContourBlobCountProcessor, ContourBlobCountParameters>(ProcessType.BlobCount, ProcessGroupType.BlobAnalysis,
            Resource.ProcessNameBlobCount, Resource.ProcessDescBlobCount),
        Entry<WatershedBlobCountProcessor, WatershedBlobCountParameters>(ProcessType.WatershedBlobCount, ProcessGroupType.BlobAnalysis,
            Resource.ProcessNameWatershedBlobCount, Resource.ProcessDescWatershedBlobCount),
        Entry<BlobInfoProcessor, BlobInfoParameters>(ProcessType.BlobInfo, ProcessGroupType.BlobAnalysis,
            Resource.ProcessNameBlobInfo, Resource.ProcessDescBlobInfo),
        Entry<BlobIntensityProcessor, BlobIntensityParameters>(ProcessType.BlobIntensity, ProcessGroupType.BlobAnalysis,
            Resource.ProcessNameBlobIntensity, Resource.ProcessDescBlobIntensity),

        Entry<BlobColorProcessor, BlobColorParameters>(ProcessType.BlobColor, ProcessGroupType.ColorAnalysis,
            Resource.ProcessNameBlobColor, Resource.ProcessDescBlobColor),
        Entry<ColorRejectionProcessor, ColorRejectionParameters>(ProcessType.ColorRejection, ProcessGroupType.ColorAnalysis,
            Resource.ProcessNameColorRejection, Resource.ProcessDescColorRejection),
        Entry<BrightnessRejectionProcessor, BrightnessRejectionParameters>(ProcessType.BrightnessRejection, ProcessGroupType.ColorAnalysis,
            Resource.ProcessNameBrightnessRejection, Resource.ProcessDescBrightnessRejection),

        Entry<LineCountProcessor, LineCountParameters>(ProcessType.LineCount, ProcessGroupType.LineAnalysis,
            Resource.ProcessNameLineCount, Resource.ProcessDescLineCount),
        Entry<PointerAngleProcessor, PointerAngleParameters>(ProcessType.GetPointerAngle, ProcessGroupType.LineAnalysis,
            Resource.ProcessNameGetPointerAngle, Resource.ProcessDescGetPointerAngle),
        Entry<CenterLineProcessor, CenterLineParameters>(ProcessType.GetCenterLine, ProcessGroupType.LineAnalysis,
            Resource.ProcessNameGetCenterLine, Resource.ProcessDescGetCenterLine),

        Entry<EdgesCountProcessor, EdgesCountParameters>(ProcessType.EdgeCount, ProcessGroupType.EdgeAnalysis,
            Resource.ProcessNameEdgeCount, Resource.ProcessDescEdgeCount),
        Entry<EdgePositionProcessor, EdgePositionParameters>(ProcessType.EdgePosition, ProcessGroupType.EdgeAnalysis,
            Resource.ProcessNameEdgePosition, Resource.ProcessDescEdgePosition),
        Entry<EdgeWidthProcessor, EdgeWidthParameters>(ProcessType.EdgeWidth, ProcessGroupType.EdgeAnalysis,
            Resource.ProcessNameEdgeWidth, Resource.ProcessDescEdgeWidth),
        Entry<EdgeWidthCenterDistanceProcessor, EdgeWidthParameters>(ProcessType.EdgeWidthCenterDistance, ProcessGroupType.EdgeAnalysis,
            Resource.ProcessNameEdgeWidthCenterDistance, Resource.ProcessDescEdgeWidthCenterDistance),
        Entry<EdgeAngleProcessor, EdgeAngleParameters>(ProcessType.EdgeAngle, ProcessGroupType.EdgeAnalysis,
            Resource.ProcessNameEdgeAngle, Resource.ProcessDescEdgeAngle),

        Entry<SIFTFeatureMatchProcessor, SIFTFeatureMatchParameters>(ProcessType.SIFTFeatureMatch, ProcessGroupType.FeatureMatching,
            Resource.ProcessNameSIFTFeatureMatch, Resource.ProcessDescSIFTFeatureMatch, requiresReferenceImage: true),
        Entry<ORBFeatureMatchProcessor, ORBFeatureMatchParameters>(ProcessType.ORBFeatureMatch, ProcessGroupType.FeatureMatching,
            Resource.ProcessNameORBFeatureMatch, Resource.ProcessDescORBFeatureMatch, requiresReferenceImage: true),
        Entry<AKAZEFeatureMatchProcessor, AKAZEFeatureMatchParameters>(ProcessType.AKAZEFeatureMatch, ProcessGroupType.FeatureMatching,
            Resource.ProcessNameAKAZEFeatureMatch, Resource.ProcessDescAKAZEFeatureMatch, requiresReferenceImage: true),
        Entry<BriskFeatureMatchProcessor, BriskFeatureMatchParameters>(ProcessType.BriskFeatureMatch, ProcessGroupType.FeatureMatching,
            Resource.ProcessNameBriskFeatureMatch, Resource.ProcessDescBriskFeatureMatch, requiresReferenceImage: true),

        Entry<TextRecognitionProcessor, TextRecognitionParameters>(ProcessType.TextRecognition, ProcessGroupType.TextRecognition,
            Resource.ProcessNameTextRecognition, Resource.ProcessDescTextRecognition),

        Entry<ChessboardTilesCountProcessor, ChessboardTilesCountParameters>(ProcessType.ChessboardTiles, ProcessGroupType.Measurement,
            Resource.ProcessNameChessboardTiles, Resource.ProcessDescChessboardTiles),
        Entry<RectangleDistortionProcessor, RectangleDistortionParameters>(ProcessType.RectangleDistortion, ProcessGroupType.Measurement,
            Resource.ProcessNameRectangleDistortion, Resource.ProcessDescRectangleDistortion),
        Entry<VerticalDisparityProcessor, VerticalDisparityParameters>(ProcessType.VerticalDisparity, ProcessGroupType.Measurement,
            Resource.ProcessNameVerticalDisparity, Resource.ProcessDescVerticalDisparity),
    ];

    /// <summary>
    /// The key is read back from each entry's own ProcessType, which is the first argument given to
    /// Entry. If two entries share a type, ToDictionary throws an ArgumentException while the class
    /// initializes. Any later use of the class then fails with a TypeInitializationException, not
    /// just lookups of that one type.
    /// </summary>
    private static readonly Dictionary<ProcessType, IProcessTypeModelData> ProcessModelDataDicStatic =
        ProcessModelDataStatic.ToDictionary(k => k.ProcessType);

    /// <summary>
    /// Builds the processor of the model's process type and initializes it with the model.
    /// </summary>
    public static IImageProcessor GenerateInitializedImageProcessor(IProcessModel processModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer, IVisionObjectManager vObjectManager = null)
    {
        // Checked here because the next line reads processModel.ProcessType. Without this check a
        // null model would surface as a NullReferenceException instead of an
        // ArgumentNullException.
        ArgumentNullException.ThrowIfNull(processModel);
        // An unregistered type throws InvalidOperationException from GetProcessModel before any
        // processor is built. The service container and vObjectManager reach the entry unchanged,
        // so vObjectManager is null when the caller omits it.
        return GetProcessModel(processModel.ProcessType)
            .GenerateInitializedProcessor(processModel, preprocessorServiceContainer, vObjectManager);
    }

    /// <summary>
    /// Registry entry of a process type; throws when the type has no processor.
    /// </summary>
    public static IProcessTypeModelData GetProcessModel(ProcessType processType)
    {
        // TryGetValue is used in place of the indexer so that a missing type produces a message
        // naming that type. The indexer would throw a bare KeyNotFoundException. For example, a
        // ProcessType member with no line in the list above, as the example program's preprocess
        // steps are not, ends up here.
        if (!ProcessModelDataDicStatic.TryGetValue(processType, out var model))
            throw new InvalidOperationException($"Could not get any registered process model of type '{processType}'.");

        // The entry returned is the one held in the dictionary, created once when the class
        // initialized. It is not rebuilt on each call.
        return model;
    }

    /// <summary>
    /// Display name of a process type.
    /// </summary>
    public static string GetPresentableProcessName(ProcessType processType) => GetProcessModel(processType).Settings.PresentableName;

    /// <summary>
    /// TParameters is instantiated once per entry while the class initializes, only to read its
    /// ParameterCatalog; TProcessor is not instantiated here and only becomes the type argument of
    /// the entry. Its new() constraint lets the entry create processors later. One parameter type
    /// may back several processors: EdgeWidthParameters serves both EdgeWidth and
    /// EdgeWidthCenterDistance, and each entry gets its own instance of that catalog's source.
    /// </summary>
    private static ProcessTypeModelData<TProcessor> Entry<TProcessor, TParameters>(ProcessType processType, ProcessGroupType groupType,
        string name, string description, bool requiresReferenceImage = false)
        where TProcessor : IImageProcessor, new()
        where TParameters : IVisionProcessParameters, new()
        => new(processType, groupType, new TParameters().ParameterCatalog, new ImageProcessorSettings(name, description))
        {
            // Defaults to false. In the list above, only the six template-matching and
            // feature-matching entries pass true: TemplateMatch, TemplateMatchAngled, SIFT, ORB,
            // AKAZE and Brisk.
            RequiresReferenceImage = requiresReferenceImage
        };
}
