// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Contour retrieval mode (OpenCV's RETR_*).
/// </summary>
public enum RetrType
{
    /// <summary>Only the extreme outer contours.</summary>
    External = 0,
    /// <summary>All contours, no hierarchy.</summary>
    List = 1,
    /// <summary>All contours with the full hierarchy.</summary>
    Tree = 3,
    /// <summary>Flood-fill based retrieval.</summary>
    Floodfill = 4
}
