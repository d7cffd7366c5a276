// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// A match between two descriptors (OpenCV's cv::DMatch): a query descriptor, the train (model) descriptor it matched
/// and how far apart they are.
/// </summary>
public struct MDMatch
{
    /// <summary>The index of the query descriptor.</summary>
    public int QueryIdx { get; set; }

    /// <summary>The index of the train (model) descriptor.</summary>
    public int TrainIdx { get; set; }

    /// <summary>The distance between the two descriptors: the smaller, the better the match.</summary>
    public float Distance { get; set; }
}
