/*
 * Names the inspection operations a process can run, from template and feature matching to blob,
 * edge and text measures.
 */
namespace GALMEZA.Vision.Models;

/// <summary>
/// Inspection operations that a process method can run.
/// </summary>
public enum ProcessType
{
    /// <summary>
    /// Values are implicit, 0 to 24 in declaration order, so inserting a member shifts every later
    /// value.
    /// </summary>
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
    BrightnessRejection,
    ColorRejection,
    EdgeAngle,
    EdgeCount,
    EdgePosition,
    EdgeWidth,
    EdgeWidthCenterDistance,
    RectangleDistortion,
    VerticalDisparity
}
