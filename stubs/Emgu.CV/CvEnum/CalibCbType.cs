// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Chessboard corner search flags (OpenCV's CALIB_CB_*).
/// </summary>
public enum CalibCbType
{
    /// <summary>Filters out false quads found at the contour retrieval stage.</summary>
    FilterQuads = 4
}
