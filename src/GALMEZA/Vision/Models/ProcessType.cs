namespace GALMEZA.Vision.Models;

/// <summary>
/// Inspection operations that a process method can run. The value is stored in the database
/// (ProcessMethod.Type), so existing members keep their numbers.
/// </summary>
public enum ProcessType
{
    TemplateMatch,
    LineCount,
    BlobCount,
    BlobColor,
    BlobInfo,
    BlobIntensity,
    ChessboardTiles,
    TextRecognition,
    GetPointerAngle,
    GetCenterLine,
    TemplateMatchAngled,
    WatershedBlobCount,
    BriskFeatureMatch,
    ORBFeatureMatch,
    SIFTFeatureMatch,
    AKAZEFeatureMatch,
    AreaIncrementDetection,
    BrightnessRejection,
    ColorRejection,
    EdgeAngle,
    EdgeCount,
    EdgePitch,
    EdgePosition,
    EdgeWidth,
    EdgeWidthCenterDistance,
    RectangleDistortion,
    ScaledTemplateMatch,
    VerticalDisparity
}
