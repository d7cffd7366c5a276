// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.CvEnum;

/// <summary>
/// Which dimension a matrix is reduced to.
/// </summary>
public enum ReduceDimension
{
    /// <summary>Reduces to a single row.</summary>
    SingleRow = 0,
    /// <summary>Reduces to a single column.</summary>
    SingleCol = 1
}
