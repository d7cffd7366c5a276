/*
 * Turns a shape type and the raw points the user picked into the Coordinate rows stored for an
 * ROI. Create dispatches to one builder per shape, and each builder checks the point count and
 * throws InvalidOperationException when it is too low. Box shapes are normalised to their minimum
 * X and Y corner with width R1 and height R2, and both rectangle builders also enforce a minimum
 * width and height of 5. Round shapes are stored as a centre plus radii. Only the polygon and
 * dual-rectangle results set Position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Factories;

public static class RoiCoordinateFactory
{
    /// <summary>
    /// Any ShapeType without a builder here throws NotImplementedException.
    /// </summary>
    public static IEnumerable<Coordinate> Create(ShapeType shapeType, List<PointD> rawCoordinates)
    {
        return shapeType switch
        {
            ShapeType.Point => CreatePointCoordinates(rawCoordinates),
            ShapeType.Rectangle => CreateRectangularCoordinates(rawCoordinates),
            ShapeType.Annulus => CreateAnnulusCoordinates(rawCoordinates),
            ShapeType.DualRectangle => CreateDualRectangularCoordinates(rawCoordinates),
            ShapeType.Circle => CreateCircleCoordinates(rawCoordinates),
            ShapeType.Polygon => CreatePolygonCoordinates(rawCoordinates),
            _ => throw new NotImplementedException($"Shape type {shapeType} not implemented.")
        };
    }

    private static IEnumerable<Coordinate> CreatePolygonCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 3;

        // Because this method uses yield, this check runs only when the result is first
        // enumerated, not when Create returns.
        if (coords.Count < REQUIRED_POINTS)
            throw new InvalidOperationException($"Coords to create a Polygon Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        var index = 0;
        foreach (var point in coords)
        {
            // Position numbers the vertices in input order from 0, so three points get 0, 1 and 2.
            yield return new Coordinate { X = point.X, Y = point.Y, Position = index++ };
        }
    }

    /// <summary>
    /// Takes the first two points as opposite corners of a box and fits the largest circle inside
    /// it. Fewer than two points is rejected by the count check. Example: (0,0)
    /// and (10,6) give centre (5,3) and R1 3.
    /// </summary>
    private static IEnumerable<Coordinate> CreateCircleCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 2;

        if (coords.Count < REQUIRED_POINTS)
            throw new InvalidOperationException($"Coords to create a Circle Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        PointD middlePoint = GeometryUtilities.GetMiddlePoint(coords[0], coords[1]);

        var x = Math.Abs(coords[1].X - coords[0].X);
        var y = Math.Abs(coords[1].Y - coords[0].Y);
        var r = Math.Min(x, y) / 2;

        return new List<Coordinate>
        {
            new()
            {
                X = middlePoint.X,
                Y = middlePoint.Y,
                R1 = r
            }
        };
    }

    /// <summary>
    /// Builds an outer box from the bounding box of the two points and an inner box of half its
    /// width and height centred in it. For example, (0,0) and (20,10) give an outer box of X 0, Y
    /// 0, R1 20, R2 10 and an inner box of X 5, Y 2.5, R1 10, R2 5.
    /// </summary>
    private static IEnumerable<Coordinate> CreateDualRectangularCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 2;
        const int MIN_HEIGHT = 5;
        const int MIN_WIDTH = 5;

        // Unlike the other builders, this one requires exactly two points, so a third point is
        // rejected rather than ignored.
        if (coords.Count != REQUIRED_POINTS)
            throw new InvalidOperationException($"Coords to create a Point Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        var vMin = coords.Min(p => p.Y);
        var uMin = coords.Min(p => p.X);
        var uMax = coords.Max(p => p.X);
        var vMax = coords.Max(p => p.Y);

        double u1 = uMin;
        double v1 = vMin;

        double r1 = uMax - uMin;
        double r2 = vMax - vMin;

        // Height is checked before width, so a box that is too small in both directions reports
        // the height error.
        if (r2 < MIN_HEIGHT)
            throw new InvalidOperationException($"Minimum height required for Dual Rectangle: {MIN_HEIGHT}");

        if (r1 < MIN_WIDTH)
            throw new InvalidOperationException($"Minimum width required for Dual Rectangle: {MIN_WIDTH}");

        var u2 = u1 + (r1 / 4);
        var v2 = v1 + (r2 / 4);

        var rw = r1 / 2;
        var rh = r2 / 2;

        return new List<Coordinate>
        {
            new() { X = u1, Y = v1, R1 = r1, R2 = r2, Position = 0 },
            new() { X = u2, Y = v2, R1 = rw, R2 = rh, Position = 1 },
        };
    }

    /// <summary>
    /// Fits an annulus into the box spanned by the first two points. The outer radius R1 is half
    /// the shorter side and the inner radius R2 is half of that, spanning angles 0 to 270. For
    /// example, (0,0) and (8,12) give centre (4,6), R1 4 and R2 2.
    /// </summary>
    private static IEnumerable<Coordinate> CreateAnnulusCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 2;

        if (coords.Count < REQUIRED_POINTS)
            throw new InvalidOperationException($"Coords to create a Point Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        PointD middlePoint = GeometryUtilities.GetMiddlePoint(coords[0], coords[1]);

        var x = Math.Abs(coords[1].X - coords[0].X);
        var y = Math.Abs(coords[1].Y - coords[0].Y);
        var r = Math.Min(x, y) / 2;

        return new List<Coordinate>
        {
            new()
            {
                X = middlePoint.X,
                Y = middlePoint.Y,
                R1 = r,
                R2 = r/2,
                ThetaStart = 0,
                ThetaEnd = 270
            }
        };
    }
    /// <summary>
    /// Only the first point is used, any further points are ignored, and Position keeps its
    /// default.
    /// </summary>
    private static IEnumerable<Coordinate> CreatePointCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 1;

        if (!coords.Any())
            throw new InvalidOperationException($"Coords to create a Point Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        return new List<Coordinate>
        {
            new() { X = coords[0].X, Y = coords[0].Y }
        };
    }

    /// <summary>
    /// Uses the bounding box of all the given points, not only the first two. For example, (10,4),
    /// (2,20) and (6,9) give X 2, Y 4, R1 8 and R2 16.
    /// </summary>
    private static IEnumerable<Coordinate> CreateRectangularCoordinates(List<PointD> coords)
    {
        const int REQUIRED_POINTS = 2;
        const int MIN_HEIGHT = 5;
        const int MIN_WIDTH = 5;

        if (coords.Count < REQUIRED_POINTS)
            throw new InvalidOperationException($"Coords to create a Rectangular Coordinate needed: {REQUIRED_POINTS}, received: {coords.Count}");

        var vMin = coords.Min(p => p.Y);
        var uMin = coords.Min(p => p.X);
        var uMax = coords.Max(p => p.X);
        var vMax = coords.Max(p => p.Y);

        double u1 = uMin;
        double v1 = vMin;

        double r1 = uMax - uMin;
        double r2 = vMax - vMin;

        if (r2 < MIN_HEIGHT)
            throw new InvalidOperationException($"Minimum height required for Rectangle: {MIN_HEIGHT}");

        if (r1 < MIN_WIDTH)
            throw new InvalidOperationException($"Minimum width required for Rectangle: {MIN_WIDTH}");

        return new List<Coordinate>
        {
            new() { X = u1, Y = v1, R1 = r1, R2 = r2 }
        };
    }
}
