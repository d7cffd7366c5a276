using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Models.Stats;
using GALMEZA.Vision.Interfaces;

namespace GALMEZA.Vision.Core.ImageProcessing.Helpers;

/// <summary>
/// Computes the rotation stats of a collection of shapes.
/// </summary>
public class RotationStatsGenerator
{
    /// <summary>
    /// A collection of shapes for the generator to use.
    /// </summary>
    public List<IShapeInfo> ShapeCollection { get; }

    /// <summary>
    /// Resulting rotation stats.
    /// </summary>
    public RotationInfoStats RotationStats { get; private set; }

    /// <summary>
    /// Initializes a new instance of a <see cref="RotationStatsGenerator"/>.
    /// </summary>
    /// <param name="rectangles">The collection of shapes to analyze.</param>
    /// <exception cref="ArgumentException">
    /// <paramref name="rectangles"/> collection is empty.
    /// </exception>
    public RotationStatsGenerator(IEnumerable<IShapeInfo> rectangles)
    {
        if (rectangles == null)
        {
            throw new ArgumentNullException(nameof(rectangles));
        }

        // An empty collection would make the mean and deviation meaningless, so it is rejected at
        // construction.
        if (!rectangles.Any())
        {
            throw new ArgumentException("Shapes info collection is empty.");
        }

        // The shapes are copied into a list so later changes to the source sequence do not affect
        // Generate.
        ShapeCollection = rectangles.ToList();
    }

    /// <summary>
    /// Computes the rotation stats for the given shape collection.
    /// </summary>
    public void Generate()
    {
        RotationStats = GetBlobRotationStatistics(ShapeCollection);
    }

    private static RotationInfoStats GetBlobRotationStatistics(ICollection<IShapeInfo> shapeInfoCollection)
    {
        double meanRotation = GetMeanRotation(shapeInfoCollection), stdDevRotation = GetStdDevRotation(shapeInfoCollection, meanRotation);
        return new RotationInfoStats(shapeInfoCollection.Count, meanRotation, stdDevRotation);
    }

    private static double GetMeanRotation(ICollection<IShapeInfo> shapeInfoCollection)
    {
        // Unreachable through the constructor, which forbids an empty set; returning 0 keeps the
        // helper usable on its own.
        if (shapeInfoCollection == null || !shapeInfoCollection.Any())
        {
            return 0;
        }

        return shapeInfoCollection.Average(b => b.Rotation);
    }

    private static double GetStdDevRotation(ICollection<IShapeInfo> shapeInfoCollection, double meanRotation)
    {
        if (shapeInfoCollection == null || !shapeInfoCollection.Any())
        {
            return 0;
        }

        // Population standard deviation, dividing by the count, not count minus one; rotations 10
        // and 20 give mean 15 and deviation 5.
        return Math.Sqrt(shapeInfoCollection.Sum(shape => Math.Pow(shape.Rotation - meanRotation, 2)) / shapeInfoCollection.Count);
    }
}
