// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// How k-means picks its initial centres (OpenCV's KMEANS_*).
/// </summary>
public enum KMeansInitType
{
    /// <summary>k-means++ centre initialisation.</summary>
    PPCenters = 2
}
