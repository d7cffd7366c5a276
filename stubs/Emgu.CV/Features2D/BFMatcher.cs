// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Util;
using Emgu.Util;

namespace Emgu.CV.Features2D;

/// <summary>
/// Brute-force descriptor matcher: compares each query descriptor with every model descriptor (OpenCvSharp.BFMatcher).
/// </summary>
public class BFMatcher : DisposableObject
{
    private readonly OpenCvSharp.BFMatcher _matcher;

    /// <summary>Creates a matcher that compares descriptors by <paramref name="distanceType"/>.</summary>
    public BFMatcher(DistanceType distanceType)
    {
        _matcher = new OpenCvSharp.BFMatcher((OpenCvSharp.NormTypes)distanceType);
    }

    /// <summary>Adds the descriptors (one per row) of the model to match against.</summary>
    public void Add(IInputArray modelDescriptors)
    {
        using var descriptors = modelDescriptors.GetInputArray().GetMat()!;
        _matcher.Add([descriptors]);
    }

    /// <summary>
    /// Finds for each query descriptor (row) its <paramref name="k"/> nearest model descriptors, nearest first, into
    /// <paramref name="matches"/>; <paramref name="mask"/>, if given, allows query/model pairs.
    /// </summary>
    public void KnnMatch(IInputArray queryDescriptors, VectorOfVectorOfDMatch matches, int k, IInputArray mask)
    {
        using var query = queryDescriptors.GetInputArray().GetMat()!;
        using var maskMat = mask?.GetInputArray().GetMat();
        matches.CvMatches = _matcher.KnnMatch(query, k, maskMat is null ? null : [maskMat]);
    }

    /// <inheritdoc/>
    protected override void DisposeObject() => _matcher.Dispose();
}
