namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Shape of a marker drawn on a data visualizer set; None draws no marker.
/// </summary>
public enum DataVisualizerMarkerShape
{
    None = 0,
    FilledCircle,
    FilledSquare,
    OpenCircle,
    OpenSquare,
    FilledDiamond,
    OpenDiamond,
    Asterisk,
    HashTag,
    Cross,
    Eks,
    VerticalBar,
    TriUp,
    TriDown,
    FilledTriangleUp,
    FilledTriangleDown,
    OpenTriangleUp,
    OpenTriangleDown
}
