// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// How rows or columns are reduced (OpenCV's REDUCE_*).
/// </summary>
public enum ReduceType
{
    /// <summary>Mean of the values.</summary>
    ReduceAvg = 1
}
