// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Structure;

/// <summary>
/// When an iterative algorithm stops: after a number of iterations or once the change is below epsilon.
/// </summary>
public struct MCvTermCriteria
{
    /// <summary>Creates criteria that stop at <paramref name="maxIteration"/> iterations or at accuracy <paramref name="eps"/>.</summary>
    public MCvTermCriteria(int maxIteration, double eps)
    {
        MaxIter = maxIteration;
        Epsilon = eps;
    }

    /// <summary>Maximum number of iterations.</summary>
    public int MaxIter;

    /// <summary>Required accuracy.</summary>
    public double Epsilon;

    /// <summary>Converts to the OpenCvSharp criteria (count and epsilon).</summary>
    internal readonly OpenCvSharp.TermCriteria ToTermCriteria()
        => new(OpenCvSharp.CriteriaTypes.Count | OpenCvSharp.CriteriaTypes.Eps, MaxIter, Epsilon);
}
