// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Util;

namespace Emgu.CV.Features2D;

/// <summary>
/// Filters for k-nearest-neighbour descriptor matches (model = train, observed = query). Each takes a mask of one byte
/// per match row, not zero for the rows still kept, and clears the rows it rejects.
/// </summary>
public static class Features2DToolbox
{
    /// <summary>
    /// Ratio test: rejects a match whose nearest distance exceeds <paramref name="uniquenessThreshold"/> times the
    /// second nearest, i.e. one that is not clearly better than the next candidate.
    /// </summary>
    public static void VoteForUniqueness(VectorOfVectorOfDMatch matches, double uniquenessThreshold, Mat mask)
    {
        OpenCvSharp.DMatch[][] rows = matches.CvMatches;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length == 0 || rows[i].Length > 1 && rows[i][0].Distance > uniquenessThreshold * rows[i][1].Distance)
                mask.CvMat.At<byte>(i) = 0;
        }
    }

    /// <summary>
    /// Votes the kept matches into bins of scale change (steps of <paramref name="scaleIncrement"/>) and rotation
    /// (<paramref name="rotationBins"/> bins over 360 degrees) between model and observed keypoint, and keeps only the
    /// matches in bins holding more than half the votes of the fullest bin. Returns the number of matches kept.
    /// </summary>
    public static int VoteForSizeAndOrientation(VectorOfKeyPoint modelKeyPoints, VectorOfKeyPoint observedKeyPoints,
        VectorOfVectorOfDMatch matches, Mat mask, double scaleIncrement, int rotationBins)
    {
        OpenCvSharp.KeyPoint[] model = modelKeyPoints.CvKeyPoints;
        OpenCvSharp.KeyPoint[] observed = observedKeyPoints.CvKeyPoints;
        OpenCvSharp.DMatch[][] rows = matches.CvMatches;
        int[] kept = KeptRows(mask, rows.Length);
        if (kept.Length == 0)
            return 0;

        var pairs = kept.Select(i => (Model: model[rows[i][0].TrainIdx], Observed: observed[rows[i][0].QueryIdx])).ToArray();
        double[] logScales = pairs.Select(p => Math.Log(p.Observed.Size / p.Model.Size)).ToArray();
        double minLogScale = logScales.Min();
        var bins = pairs.Select((p, j) => (
            Scale: (int)((logScales[j] - minLogScale) / Math.Log(scaleIncrement)),
            Rotation: (int)((p.Observed.Angle - p.Model.Angle + 360) % 360 / (360.0 / rotationBins)))).ToArray();
        var votes = bins.GroupBy(b => b).ToDictionary(g => g.Key, g => g.Count());
        int maxVotes = votes.Values.Max();

        int count = 0;
        for (int j = 0; j < kept.Length; j++)
        {
            if (2 * votes[bins[j]] > maxVotes)
                count++;
            else
                mask.CvMat.At<byte>(kept[j]) = 0;
        }
        return count;
    }

    /// <summary>
    /// Estimates by RANSAC (reprojection threshold <paramref name="ransacReprojThreshold"/> pixels) the homography
    /// that maps the model keypoints of the kept matches onto their observed keypoints. Returns null when fewer than
    /// four matches are kept or no homography is found.
    /// </summary>
    public static Mat GetHomographyMatrixFromMatchedFeatures(VectorOfKeyPoint model, VectorOfKeyPoint observed,
        VectorOfVectorOfDMatch matches, Mat mask, double ransacReprojThreshold)
    {
        OpenCvSharp.KeyPoint[] modelPoints = model.CvKeyPoints;
        OpenCvSharp.KeyPoint[] observedPoints = observed.CvKeyPoints;
        OpenCvSharp.DMatch[][] rows = matches.CvMatches;
        int[] kept = KeptRows(mask, rows.Length);
        if (kept.Length < 4)
            return null;

        var source = kept.Select(i => modelPoints[rows[i][0].TrainIdx].Pt).Select(p => new OpenCvSharp.Point2d(p.X, p.Y));
        var destination = kept.Select(i => observedPoints[rows[i][0].QueryIdx].Pt).Select(p => new OpenCvSharp.Point2d(p.X, p.Y));
        OpenCvSharp.Mat homography = OpenCvSharp.Cv2.FindHomography(source, destination, OpenCvSharp.HomographyMethods.Ransac, ransacReprojThreshold);
        if (homography.Empty())
        {
            homography.Dispose();
            return null;
        }
        return new Mat(homography);
    }

    /// <summary>The indices of the rows whose mask byte is not zero.</summary>
    private static int[] KeptRows(Mat mask, int count) => Enumerable.Range(0, count).Where(i => mask.CvMat.At<byte>(i) != 0).ToArray();
}
