using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV.Structure;
using GALMEZA.Mathematics;
using GALMEZA.Mathematics.Interfaces;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing.Helpers;

/// <summary>
/// Handles the logic of calculating the misalignment angle between two center lines.
/// </summary>
[SupportedOSPlatform("windows")]
public class MisalignmentAngleCalculator
{
    /// <summary>
    /// The position of the last figure detected.
    /// </summary>
    public Point TargetPoint { get; }

    /// <summary>
    /// The outlier center line.
    /// </summary>
    public LineSegment2D OutlierLine { get; }

    /// <summary>
    /// The testable center line.
    /// </summary>
    public LineSegment2D TestableLine { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="MisalignmentAngleCalculator"/> class.
    /// </summary>
    /// <param name="testableLine">The testable center line.</param>
    /// <param name="outlierLine">The outlier center line.</param>
    /// <param name="targetPoint">The central point of the first figure.</param>
    public MisalignmentAngleCalculator(LineSegment2D testableLine, LineSegment2D outlierLine, Point targetPoint)
    {
        OutlierLine = outlierLine;
        TestableLine = testableLine;
        TargetPoint = targetPoint;
    }

    /// <summary>
    /// Performs all the required operations to calculate the misalignment angle between the two center lines.
    /// </summary>
    /// <returns>Resulting angle and arrow points.</returns>
    public MisalignmentAngleResults Compute()
    {
        // Retrieve intersection point
        Point intersection = RetrieveLinesIntersection(TestableLine, OutlierLine);

        // Generate angle pointer
        var anglePointerLineSegment = new LineSegment2D(intersection, TargetPoint);

        // Get pointer point
        Point pointerPoint = TestableLine.P1;

        // Compute misalignment using pointer
        double misalignmentAngle = GetMisalignmentPointerAngle(pointerPoint, intersection, TargetPoint);

        // Create pointer's arrow
        LineSegment2D angleLineArrow = GenerateLineSegment(intersection, pointerPoint, anglePointerLineSegment.Length);

        // Prepare result
        return new MisalignmentAngleResults(intersection, misalignmentAngle, anglePointerLineSegment, angleLineArrow);
    }

    private static LineSegment2D GenerateLineSegment(Point basePoint, Point secondPoint, double targetLength)
    {
        // The arrow follows the direction from the intersection toward the testable line's first
        // point, projected to the length of the pointer segment so both arms match.
        ILineSegment baseLine = new LineSegment2D(basePoint, secondPoint).ToLineSegment();
        ILineSegment projectedLine = GeometryUtilities.GetProjectedLine(baseLine, targetLength);
        return projectedLine.ToEmguLineSegment();
    }

    private static double GetMisalignmentPointerAngle(Point startingPoint, Point pointerFigureCenter, Point chapletFigureCenter)
    {
        // The angle is taken at the intersection, between the testable line's first point and the
        // target point, then normalised to the 180 degree range.
        return GeometryUtilities.GetFormattedAngleTo180(GeometryUtilities.GetAngle(startingPoint, chapletFigureCenter, pointerFigureCenter));
    }

    private static Point RetrieveLinesIntersection(LineSegment2D lineOne, LineSegment2D lineTwo)
    {
        // Retrieve intersection point
        Point? intersection = GeometryUtilities.GetIntersection([lineOne.ToLineSegment(), lineTwo.ToLineSegment()]);
        if (!intersection.HasValue)
        {
            // Parallel or non-crossing lines have no intersection, so there is no vertex to
            // measure an angle from.
            throw new InvalidOperationException("Lines detected does not intersect at any given time.");
        }

        return intersection.Value;
    }
}
