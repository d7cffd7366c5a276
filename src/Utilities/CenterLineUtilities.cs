/*
 * Finds the center line of a pointer from line shapes found along its two edges, and draws the
 * result on a copy of the image. Each line is sorted to one side by comparing it with the first
 * line. Each side is then reduced to an averaged line laid over the x-range of its longest
 * segment. The two side lines are put in matching end order before the center is taken. The public
 * GetCenterLine is the only entry point; the private helpers are called in that order and share no
 * state.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Mathematics.Interfaces;
using GALMEZA.Mathematics.Models;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using System.Drawing;
using System.Runtime.Versioning;
namespace GALMEZA.Vision.Core.Utilities;

/// <summary>
/// Has utilities to operate center line functionalities.
/// </summary>
[SupportedOSPlatform("Windows")]
public static class CenterLineUtilities
{
    /// <summary>
    /// Returns the pointer center line and sets result to a drawn copy of source; minPointerWidth
    /// is the gap, in pixels, that two lines must exceed to count as opposite sides.
    /// </summary>
    public static LineSegment2D GetCenterLine<TColor, TDepth>(Image<TColor, TDepth> source,
        out Image<TColor, TDepth> result,
        List<VisionObject> shapesInfo,
        int minPointerWidth = 10)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // Fewer than two shapes cannot give one line for each side, so this fails before any
        // grouping.
        if (shapesInfo.Count < 2)
        {
            throw new InvalidOperationException($"Two lines are needed to get the pointer center. Lines found: {shapesInfo.Count}, " +
                $"apply proper line threshold to define a line.");
        }
        // Only the first shape is type-checked here; every other shape is checked while grouping.
        LineInfo? firstLine = shapesInfo.First().ShapeInfo as LineInfo;
        if (firstLine is null)
        {
            throw new InvalidOperationException("Blob info does not contain valid line information.");
        }
        GetGroupedLines(shapesInfo, minPointerWidth, firstLine, 
            out List<LineSegmentDefinition> firstSideLineDefinitions, out List<LineSegmentDefinition> secondSideLineDefinitions);
        // The averaged definition gives each side's direction, while the longest segment below
        // supplies the x-range that direction is laid over.
        LineDefinition firstSideAverageLine = GeometryUtilities.GetAverageSimilarLine(firstSideLineDefinitions.Select(l => l.Definition));
        LineDefinition secondSideAverageLine = GeometryUtilities.GetAverageSimilarLine(secondSideLineDefinitions.Select(l => l.Definition));
        // The null-forgiving operator holds: the first side always contains the seed line, and
        // grouping throws if the second side is empty.
        ILineSegment firstSideLargestLine = firstSideLineDefinitions.MaxBy(l => l.LineSegment.Length)!.LineSegment;
        ILineSegment secondSidelargestLine = secondSideLineDefinitions.MaxBy(l => l.LineSegment.Length)!.LineSegment;
        ILineSegment centerLine = GetCenterLine(source, firstSideAverageLine, secondSideAverageLine,
            firstSideLargestLine, secondSidelargestLine);
        // Drawing happens on the clone, so the image passed in as source is left as it was.
        result = source.Clone();
        DrawCenterLine(ref result, centerLine, firstSideLargestLine, firstSideAverageLine, secondSidelargestLine, secondSideAverageLine);
        return centerLine.ToEmguLineSegment();
    }

    /// <summary>
    /// Separates the lines into two groups, one for each pointer side, using the first line as reference.
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    private static void GetGroupedLines(List<VisionObject> shapesInfo, int minPointerWidth, LineInfo firstLine,
        out List<LineSegmentDefinition> firstSideLineDefinitions, out List<LineSegmentDefinition> secondSideLineDefinitions)
    {
        firstSideLineDefinitions = new List<LineSegmentDefinition>();
        secondSideLineDefinitions = new List<LineSegmentDefinition>();
        firstSideLineDefinitions.Add(new LineSegmentDefinition(firstLine.ToLineSegment2D().ToLineSegment()));
        ILineSegment firstSideLine = firstSideLineDefinitions.First().LineSegment;
        // The loop starts at 1 because index 0 is the seed. Each candidate is compared with that
        // one seed line, never with a running average.
        for (int i = 1; i < shapesInfo.Count; i++)
        {
            LineInfo? candidateLineInfo = shapesInfo[i].ShapeInfo as LineInfo;
            if (candidateLineInfo is null)
            {
                throw new InvalidOperationException("Blob info does not contain valid line information.");
            }
            ILineSegment candidateLine = new LineSegment(candidateLineInfo.P1, candidateLineInfo.P2);
            // With minPointerWidth 10 and a vertical seed at x=100, a vertical candidate at x=140
            // goes to the second side, while one at x=105 joins the first side.
            bool areComplementaryLines = AreComplementaryLines(firstSideLine, candidateLine, minPointerWidth);
            if (areComplementaryLines)
            {
                secondSideLineDefinitions.Add(new LineSegmentDefinition(candidateLine));
                continue;
            }
            firstSideLineDefinitions.Add(new LineSegmentDefinition(candidateLine));
        }
        // If every line stayed within the width of the seed, there is no second edge, so grouping
        // fails.
        if (!secondSideLineDefinitions.Any())
        {
            throw new InvalidOperationException("Could not get a valid line for each pointer side (2). " +
                $"Line count: {firstSideLineDefinitions.Count + secondSideLineDefinitions.Count}.");
        }
        return;
    }

    private static ILineSegment GetCenterLine<TColor, TDepth>(Image<TColor, TDepth> source,
        LineDefinition firstSideAverageLine, LineDefinition secondSideAverageLine,
        ILineSegment firstSideLargestLine, ILineSegment secondSideLargestLine)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // Null X bounds keep each segment's own endpoint X values; the 0 and Height bounds are
        // used only when the averaged definition is vertical.
        List<LineSegment2D> virtualLines = [
            GetAdaptedLine(firstSideLargestLine, firstSideAverageLine, null, null, 0, source.Height),
            GetAdaptedLine(secondSideLargestLine, secondSideAverageLine, null, null, 0, source.Height)];
        return GetPointerCentralizedLine(virtualLines[0], virtualLines[1]);
    }

    private static void DrawCenterLine<TColor, TDepth>(ref Image<TColor, TDepth> source, ILineSegment pointerCenterLine,
        ILineSegment firstSideLine, LineDefinition firstSideAverageLine, ILineSegment secondSideLine, LineDefinition secondSideAverageLine)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // Unlike the center computation, the drawn side lines are stretched from x=0 to the image
        // width.
        List<LineSegment2D> virtualLines = [
            GetAdaptedLine(firstSideLine, firstSideAverageLine, 0, source.Width, 0, source.Height),
            GetAdaptedLine(secondSideLine, secondSideAverageLine, 0, source.Width, 0, source.Height)];
        for (int i = 0; i < virtualLines.Count; i++)
        {
            GALMEZAImaging.DrawLine(ref source, virtualLines[i].P1, virtualLines[i].P2, Color.Red, 2);
        }
        // The center line's own definition is rebuilt from its endpoints so it can be stretched
        // across the full width like the side lines.
        LineDefinition centerLineDefinition = new LineDefinition(pointerCenterLine.P1, pointerCenterLine.P2);
        LineSegment2D virtualCenterLine = GetAdaptedLine(pointerCenterLine, centerLineDefinition, 0, source.Width,
            0, source.Height);
        GALMEZAImaging.DrawLine(ref source, virtualCenterLine.P1, virtualCenterLine.P2, Color.YellowGreen, 2);
    }

    /// <summary>
    /// Keeps the X positions of oldLine, or the given bounds, and recomputes each Y from
    /// adaptedDefinition, rounded to the nearest pixel. For example, bounds 0 and 640 give a
    /// segment from x=0 to x=640 whose Y values come from the definition's GetYValue at those X
    /// values.
    /// </summary>
    private static LineSegment2D GetAdaptedLine(ILineSegment oldLine, LineDefinition adaptedDefinition,
        int? initialXvalue = default, int? finalXvalue = default, int? minYvalue = default, int? maxYValue = default)
    {
        if (adaptedDefinition is null)
        {
            throw new ArgumentNullException(nameof(adaptedDefinition));
        }
        int initialX = initialXvalue ?? oldLine.P1.X;
        int finalX = finalXvalue ?? oldLine.P2.X;
        // A vertical definition has no Y for a given X, so the segment keeps oldLine.P1.X and
        // spans the Y bounds, falling back to the int extremes when they are null.
        Point firstVirtualPoint = adaptedDefinition.IsVerticalLine ? new Point(oldLine.P1.X, minYvalue ?? int.MinValue) :
            new Point(initialX, (int)Math.Round(adaptedDefinition.GetYValue(initialX)));
        Point secondVirtualPoint = adaptedDefinition.IsVerticalLine ? new Point(oldLine.P1.X, maxYValue ?? int.MaxValue) :
            new Point(finalX, (int)Math.Round(adaptedDefinition.GetYValue(finalX)));
        return new LineSegment2D(firstVirtualPoint, secondVirtualPoint);
    }

    /// <summary>
    /// This sets a line between both ends of a pointer. The returned line goes through the pointer's center.
    /// </summary>
    private static ILineSegment GetPointerCentralizedLine(LineSegment2D lineOne, LineSegment2D lineTwo)
    {
        // The polygon follows the order lineOne.P1, lineOne.P2, lineTwo.P1, lineTwo.P2.
        List<Point> points = [lineOne.P1, lineOne.P2, lineTwo.P1, lineTwo.P2];
        LineDefinition lineDefinitionOne = new LineDefinition(lineOne.P1, lineTwo.P1);
        LineDefinition lineDefinitionTwo = new LineDefinition(lineOne.P2, lineTwo.P2);
        // The connectors join matching ends. Take lineOne (0,0)-(0,10) and lineTwo (5,10)-(5,0):
        // the connectors cross at (2.5,5). That point is inside the rectangle the four points
        // form, so the two lines run in opposite directions.
        PointD? intersection = lineDefinitionOne.GetIntersection(lineDefinitionTwo);
        // Parallel connectors, as with lineTwo (5,0)-(5,10), mean both lines already run the same
        // way.
        if (!intersection.HasValue)
        {
            return GeometryUtilities.GetCentralizedLine(lineOne.ToLineSegment(), lineTwo.ToLineSegment());
        }
        bool isPointInPolygon = GeometryUtilities.IsPointInPolygon(points.ToFloatPoints().ToList(), intersection.Value);
        if (!isPointInPolygon)
        {
            return GeometryUtilities.GetCentralizedLine(lineOne.ToLineSegment(), lineTwo.ToLineSegment());
        }
        // Reversing lineTwo makes its end order match lineOne before the center is taken.
        return GeometryUtilities.GetCentralizedLine(lineOne.ToLineSegment(), new LineSegment(lineTwo.P2, lineTwo.P1));
    }

    /// <summary>
    /// Works just with valid line segments.
    /// </summary>
    private static bool AreComplementaryLines(ILineSegment lineOne, ILineSegment lineTwo, double minDistanceAllowed)
    {
        LineDefinition lineDefinitionOne = new LineDefinition(lineOne.P1, lineOne.P2);
        LineDefinition lineDefinitionTwo = new LineDefinition(lineTwo.P1, lineTwo.P2);
        // Two vertical lines are compared by their X intercepts, which is their constant X.
        if (lineDefinitionOne.IsVerticalLine && lineDefinitionTwo.IsVerticalLine)
        {
            return AreValuesDifferent(lineDefinitionOne.XIntercept!.Value, lineDefinitionTwo.XIntercept!.Value, minDistanceAllowed);
        }
        if (lineDefinitionOne.IsHorizontalLine && lineDefinitionTwo.IsHorizontalLine)
        {
            return AreValuesDifferent(lineDefinitionOne.YIntercept!.Value, lineDefinitionTwo.YIntercept!.Value, minDistanceAllowed);
        }
        // A horizontal line and a vertical line are never treated as opposite sides.
        if ((lineDefinitionOne.IsHorizontalLine && lineDefinitionTwo.IsVerticalLine) ||
            (lineDefinitionOne.IsVerticalLine && lineDefinitionTwo.IsHorizontalLine))
        {
            return false;
        }
        // When exactly one line is vertical, it cannot be evaluated at an X, so a separate check
        // is used.
        if (TryLookForVerticalValidation(lineOne, lineTwo, lineDefinitionOne, lineDefinitionTwo, minDistanceAllowed, out bool verticalResult))
        {
            return verticalResult;
        }
        // For two sloped lines, both definitions are evaluated at a shared coordinate and the
        // results are compared.
        return AreSimilarLinesDifferent(lineOne, lineTwo, lineDefinitionOne, lineDefinitionTwo, minDistanceAllowed);
    }

    private static bool AreSimilarLinesDifferent(
        ILineSegment lineOne, ILineSegment lineTwo, LineDefinition lineDefOne, 
        LineDefinition lineDefTwo, double minDistanceAllowed)
    {
        // On equal lengths, lineOne is used.
        ILineSegment largestLine = lineOne.Length >= lineTwo.Length ? lineOne : lineTwo;
        GetTestableLineValues(lineDefOne, lineDefTwo, largestLine,
            out double testableValueOne, out double testableValueTwo);
        return AreValuesDifferent(testableValueOne, testableValueTwo, minDistanceAllowed);
    }

    private static void GetTestableLineValues(LineDefinition lineDefOne, LineDefinition lineDefTwo, ILineSegment largestLine,
        out double testableValueOne, out double testableValueTwo)
    {
        // The longer segment's dominant axis picks the coordinate to compare. For (0,0)-(100,20),
        // dx 100 exceeds dy 20, so both lines' Y values are taken at CenterX. A tie in dx and dy
        // takes X values at CenterY instead.
        bool willConsiderY = Math.Abs(largestLine.P1.X - largestLine.P2.X) > Math.Abs(largestLine.P1.Y - largestLine.P2.Y);
        double centerPoint = willConsiderY ? largestLine.CenterX : largestLine.CenterY;
        testableValueOne = willConsiderY ? lineDefOne.GetYValue(centerPoint) : lineDefOne.GetXValue(centerPoint);
        testableValueTwo = willConsiderY ? lineDefTwo.GetYValue(centerPoint) : lineDefTwo.GetXValue(centerPoint);
    }

    /// <summary>
    /// Vertical lines need to be validated in a different way from the other options.
    /// </summary>
    private static bool TryLookForVerticalValidation(ILineSegment lineOne, ILineSegment lineTwo, 
        LineDefinition lineDefOne, LineDefinition lineDefTwo, double minDistanceAllowed, out bool verticalResult)
    {
        verticalResult = false;
        LineDefinition? verticalDefinition = null;
        ILineSegment? otherLine = null;
        if (lineDefOne.IsVerticalLine)
        {
            verticalDefinition = lineDefOne;
            otherLine = lineTwo;
        }
        // When both lines are vertical this branch would override the previous one, but the caller
        // has already handled that case, so only one branch matches here.
        if (lineDefTwo.IsVerticalLine)
        {
            verticalDefinition = lineDefTwo;
            otherLine = lineOne;
        }
        if (verticalDefinition is null || otherLine is null)
        {
            return false;
        }
        // The lines count as separated if either endpoint of the other line is farther than
        // minDistanceAllowed from the vertical line's X.
        verticalResult = AreValuesDifferent(verticalDefinition.XIntercept!.Value, otherLine.P1.X, minDistanceAllowed)
            || AreValuesDifferent(verticalDefinition.XIntercept!.Value, otherLine.P2.X, minDistanceAllowed);
        return true;
    }

    /// <summary>
    /// Perfoms a comparison in between <paramref name="valueOne"/> and <paramref name="valueTwo"/> to calculate its difference
    /// based on a safe law that ensures no overflow.
    /// </summary>
    private static bool AreValuesDifferent(double valueOne, double valueTwo, double minDistanceAllowed)
    {
        // The gap must strictly exceed minDistanceAllowed: for 100 and 110 with 10, 110 - 10 = 100
        // is not greater than 100, so the result is false.
        return Math.Max(valueOne, valueTwo) - minDistanceAllowed > Math.Min(valueOne, valueTwo);
    }
}
