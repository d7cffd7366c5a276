/*
 * Turns stored search-zone coordinates into shape-specific region definitions, supplies default
 * coordinates for each shape, and derives enclosing geometry from them. GetRoiDefinition orders a
 * zone's coordinates by Position and picks a definition class by ShapeType. The enclosing
 * rectangle of that definition is what DeleteOutOFBoundsZones tests against a limit box, and
 * GetRoiOffset is built on it too. For annulus arcs, GenerateExclusiveEnclosingPoints builds an
 * outline from the centre, the two end-angle points and the box vertices that fall inside the arc.
 * The default getters pass the shared static defaults through CoordinateUtilities copy helpers
 * rather than handing out the fields themselves.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Exceptions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.Utilities.ROI;

public static class ROIUtilities
{
    #region Default Coordinates

    /// <summary>
    /// Three vertices, (50,50), (75,25) and (100,50), forming the default triangle.
    /// </summary>
    private static readonly List<Coordinate> _defaultPolygonZoneCoordinates = new(3) { new Coordinate { X = 50, Y = 50 }, new Coordinate { X = 75, Y = 25 }, new Coordinate { X = 100, Y = 50 } };

    private static readonly List<Coordinate> _defaultPointZoneCoordinates = new(1) { new Coordinate { X = 50, Y = 50 } };

    /// <summary>
    /// Rectangles use X,Y as the top-left corner, R1 as width, R2 as height and ThetaStart as
    /// rotation, the same layout that ToRectangularCoordinate writes.
    /// </summary>
    private static readonly List<Coordinate> _defaultRectangularCoordinates = new(1) { new Coordinate { X = 50, Y = 50, R1 = 100, R2 = 100, ThetaStart = 0 } };

    private static readonly Coordinate _defaultCircularZoneCoordinate = new()
    {
        X = 100,
        Y = 100,
        R1 = 50,
    };

    /// <summary>
    /// Supplies all four fields that ValidateAnnulusCoordinate requires, with an arc running from 0
    /// to 180.
    /// </summary>
    private static readonly Coordinate _defaultAnnulusZoneCoordinate = new()
    {
        X = 100,
        Y = 100,
        R1 = 20,
        R2 = 50,
        ThetaStart = 0,
        ThetaEnd = 180,
    };

    /// <summary>
    /// Same rectangle layout as the single default; the second rectangle spans 75 to 125 on both
    /// axes, so it sits inside the first, which spans 50 to 150.
    /// </summary>
    private static readonly List<Coordinate> _defaultDualRectangularCoordinates = new(2)
    {
        new Coordinate { X = 50, Y = 50, R1 = 100, R2 = 100 },
        new Coordinate { X = 75, Y = 75, R1 = 50, R2 = 50 },
    };

    #endregion Default Coordinates

    /// <summary>
    /// Checks only that each value is present, not its range. Fields are tested in the order R1,
    /// R2, ThetaStart, ThetaEnd, and the first missing one is named in the exception.
    /// </summary>
    public static void ValidateAnnulusCoordinate(Coordinate refCoordinate)
    {
        ArgumentNullException.ThrowIfNull(refCoordinate, nameof(refCoordinate));

        if (!refCoordinate.R1.HasValue)
        {
            throw new ArgumentNullException(nameof(refCoordinate.R1), "Radius 1 is missing");
        }

        if (!refCoordinate.R2.HasValue)
        {
            throw new ArgumentNullException(nameof(refCoordinate.R2), "Radius 2 is missing");
        }

        if (!refCoordinate.ThetaStart.HasValue)
        {
            throw new ArgumentNullException(nameof(refCoordinate.ThetaStart), "Theta Start is missing");
        }

        if (!refCoordinate.ThetaEnd.HasValue)
        {
            throw new ArgumentNullException(nameof(refCoordinate.ThetaEnd), "Theta End is missing");
        }
    }

    public static IEnumerable<Coordinate> GetDefaultCircleCoordinates()
    {
        return [CoordinateUtilities.GetCopy(_defaultCircularZoneCoordinate)];
    }

    public static IEnumerable<Coordinate> GetDefaultAnnulusCoordinate()
    {
        return [CoordinateUtilities.GetCopy(_defaultAnnulusZoneCoordinate)];
    }

    public static IEnumerable<Coordinate> GetDefaultRectangularCoordinates()
    {
        // The intermediate list and the spread into a new collection mean the caller never
        // receives the static list object itself.
        List<Coordinate> defaultRectangularCoordinates = [];
        defaultRectangularCoordinates.AddRange(CoordinateUtilities.GetListCopy(_defaultRectangularCoordinates));
        return [.. defaultRectangularCoordinates];
    }

    public static IEnumerable<Coordinate> GetDefaultDualRectangularCoordinates()
    {
        List<Coordinate> defaultDualRectangularCoordinates = [];
        defaultDualRectangularCoordinates.AddRange(CoordinateUtilities.GetListCopy(_defaultDualRectangularCoordinates));
        return [.. defaultDualRectangularCoordinates];
    }

    public static IEnumerable<Coordinate> GetDefaultPointCoordinates()
    {
        List<Coordinate> defaultPointCoordinates = [];
        defaultPointCoordinates.AddRange(CoordinateUtilities.GetListCopy(_defaultPointZoneCoordinates));
        return [.. defaultPointCoordinates];
    }

    public static IEnumerable<Coordinate> GetDefaultPolygonCoordinates()
    {
        List<Coordinate> defaultPolygonCoordinates = [];
        defaultPolygonCoordinates.AddRange(CoordinateUtilities.GetListCopy(_defaultPolygonZoneCoordinates));
        return [.. defaultPolygonCoordinates];
    }

    /// <summary>
    /// Builds each definition with its parameterless constructor; a ShapeType without a case here
    /// throws NotImplementedException.
    /// </summary>
    public static IRoiDefinition GetDefaultRoiDefinition(ShapeType type)
    {
        return type switch
        {
            ShapeType.Annulus => new AnnulusRoiDefinition(),
            ShapeType.Rectangle => new RectangularRoiDefinition(),
            ShapeType.DualRectangle => new DualRectangularRoiDefinition(),
            ShapeType.Point => new PointRoiDefinition(),
            ShapeType.Circle => new CircleRoiDefinition(),
            ShapeType.Polygon => new PolygonRoiDefinition(),
            _ => throw new NotImplementedException($"The type \"{type}\" is not implemented"),
        };
    }

    /// <summary>
    /// Mutates vstep in place, removing every zone whose enclosing rectangle is not contained in
    /// limitBox, and returns the removed zones so the caller can report or restore them.
    /// </summary>
    public static IEnumerable<SearchZone> DeleteOutOFBoundsZones(Vstep vstep, BoundingBox limitBox)
    {
        List<SearchZone> outOfBoundsZones = [];
        // ToList takes a snapshot, so the Remove call inside the loop does not change the sequence
        // being enumerated.
        foreach (SearchZone zone in vstep.SearchZones.ToList())
        {
            Rectangle zoneRectangle = GetEnclosingRectangle(zone);
            // The zone's integer enclosing rectangle is wrapped in a box with a rotation of 0
            // before the containment test.
            BoundingBox zoneBox = new(zoneRectangle, 0);
            if (!limitBox.Contains(zoneBox, true))
            {
                vstep.SearchZones.Remove(zone);
                outOfBoundsZones.Add(zone);
            }
        }

        return outOfBoundsZones;
    }

    public static Rectangle GetEnclosingRectangle(SearchZone sz)
    {
        return GetRoiDefinition(sz).ToIntegerEnclosingRectangle();
    }

    public static IRoiDefinition GetRoiDefinition(SearchZone sz)
    {
        ArgumentNullException.ThrowIfNull(sz, nameof(sz));
        // Rejects null coordinates here with an ArgumentException on sz, before the overload below
        // would throw for the coordinates argument.
        if (sz.Coordinates == null)
        {
            throw new ArgumentException("Coordinates are null", nameof(sz));
        }

        return GetRoiDefinition(sz.ShapeType, sz.Coordinates, sz.Position);
    }

    public static IRoiDefinition GetRoiDefinition(ShapeType type, IEnumerable<Coordinate> coordinates, int position)
    {
        ArgumentNullException.ThrowIfNull(coordinates, nameof(coordinates));
        // Sorting by Position lets each definition read its coordinates in stored order whatever
        // order they arrive in. OrderBy is stable, so coordinates with equal positions keep their
        // input order.
        IOrderedEnumerable<Coordinate> orderedCoordinates = coordinates.OrderBy(c => c.Position);
        // Only Rectangle receives the zone position. Annulus and Circle get fixed 0,0 arguments,
        // and the other shapes get none.
        return type switch
        {
            ShapeType.Rectangle => new RectangularRoiDefinition(orderedCoordinates, position),
            ShapeType.DualRectangle => new DualRectangularRoiDefinition(orderedCoordinates),
            ShapeType.Annulus => new AnnulusRoiDefinition(orderedCoordinates, 0, 0),
            ShapeType.Circle => new CircleRoiDefinition(orderedCoordinates, 0, 0),
            ShapeType.Point => new PointRoiDefinition(orderedCoordinates),
            ShapeType.Polygon => new PolygonRoiDefinition(orderedCoordinates),
            _ => throw new NotImplementedException("Type of the search zone is not valid."),
        };
    }

    /// <summary>
    /// Stores the corner difference as the size. For example, topLeft (10,20) and bottomRight
    /// (40,60) give R1 = 30 and R2 = 40.
    /// </summary>
    public static Coordinate ToRectangularCoordinate(PointD topLeft, PointD bottomRight, double? rotation = null, int position = 0)
    {
        return new Coordinate
        {
            X = topLeft.X,
            Y = topLeft.Y,
            R1 = bottomRight.X - topLeft.X,
            R2 = bottomRight.Y - topLeft.Y,
            ThetaStart = rotation,
            Position = position,
        };
    }

    public static Coordinate ToRectangularCoordinate(PointD topLeft, double width, double height, double? rotation = null, int position = 0)
    {
        return new Coordinate
        {
            X = topLeft.X,
            Y = topLeft.Y,
            R1 = width,
            R2 = height,
            ThetaStart = rotation,
            Position = position,
        };
    }

    /// <summary>
    /// Inverse of ToRectangularCoordinate. A missing R1 or R2 counts as 0, so X=10, Y=20, R1=30,
    /// R2=null gives bottomRight (40,20).
    /// </summary>
    public static void GetRectangularProperties(Coordinate coordinate, out PointD topLeft, out PointD bottomRight, out double? rotation)
    {
        ArgumentNullException.ThrowIfNull(coordinate, nameof(coordinate));
        topLeft = coordinate.GetPoint();
        bottomRight = new PointD(topLeft.X + coordinate.R1.GetValueOrDefault(), topLeft.Y + coordinate.R2.GetValueOrDefault());
        rotation = coordinate.ThetaStart;
    }

    public static IEnumerable<PointD> GenerateExclusiveEnclosingPoints(IAnnulusRoi arcDefinition, bool invertYAxis)
    {
        // An arc whose difference is exactly 360 is a full ring with no open wedge, so the corners
        // of its enclosing box are used instead of the arc outline.
        if (arcDefinition.ArcDifference == 360)
        {
            return BoxUtilities.GetAllPoints(arcDefinition.ToAnnulusEnclosingBox(true));
        }

        return GetEnclosingPoints(arcDefinition, invertYAxis);
    }

    /// <summary>
    /// Points follow the outline in order: centre, the outer point at ThetaStart, the box vertices
    /// inside the arc sorted by angle, and finally the outer point at ThetaEnd.
    /// </summary>
    private static List<PointD> GetEnclosingPoints(IAnnulusRoi arcDefinition, bool invertYAxis)
    {
        List<PointD> enclosingPoints =
        [
            GetCenterCoordinate(arcDefinition), GetEnclosingThetaStartPoint(arcDefinition, invertYAxis)
        ];
        enclosingPoints.AddRange(GetAdaptedIntermediateVertexPoints(arcDefinition, invertYAxis));
        enclosingPoints.Add(GetEnclosingThetaEndPoint(arcDefinition, invertYAxis));
        return enclosingPoints;
    }

    private static PointD GetCenterCoordinate(IAnnulusRoi arcDefinition)
    {
        // The centre is taken from the circle view of the definition.
        return ((ICircleRoi)arcDefinition).GetCurrentCoordinate(true).GetPoint();
    }

    private static PointD GetEnclosingThetaStartPoint(IAnnulusRoi arcDefinition, bool invertYAxis)
    {
        // Both end points use the outer radius, so the outline encloses the whole ring width.
        return GetEnclosingAnglePoint(GetCenterCoordinate(arcDefinition), arcDefinition.OuterRadius, arcDefinition.ThetaStart, invertYAxis);
    }

    private static PointD GetEnclosingThetaEndPoint(IAnnulusRoi arcDefinition, bool invertYAxis)
    {
        return GetEnclosingAnglePoint(GetCenterCoordinate(arcDefinition), arcDefinition.OuterRadius, arcDefinition.ThetaEnd, invertYAxis);
    }

    private static PointD GetEnclosingAnglePoint(PointD center, double radius, double angle, bool invertYAxis)
    {
        return new EnclosingBoxCirclePoint(center, radius, angle).GetEnclosingBoxPoint(invertYAxis);
    }

    private static IEnumerable<PointD> GetAdaptedIntermediateVertexPoints(IAnnulusRoi arcDefinition, bool invertYAxis)
    {
        return GetOrderedPointsByAngle(arcDefinition, GetIntermediateBoxVertexPoints(arcDefinition).ToList(), invertYAxis);
    }

    private static IEnumerable<PointD> GetOrderedPointsByAngle(IAnnulusRoi arcDefinition,
        List<EnclosingBoxCirclePoint> circlePoints, bool invertYAxis)
    {
        // Raises each vertex angle in steps of 360 until it is at least ThetaEnd, so sorting puts
        // the vertices in sweep order even when the arc wraps past 0. For example, with ThetaEnd =
        // 60, a vertex at 30 becomes 390 while a vertex at 330 stays at 330, giving the order 330
        // then 390. Note that this changes RelativeAngle on the passed points.
        for (int i = 0; i < circlePoints.Count; i++)
        {
            while (circlePoints[i].RelativeAngle < arcDefinition.ThetaEnd)
            {
                circlePoints[i].RelativeAngle += 360;
            }
        }

        // The Select is deferred, but the angle adjustment above has already run by the time this
        // line is reached.
        return circlePoints.OrderBy(p => p.RelativeAngle).Select(p => p.GetEnclosingBoxPoint(invertYAxis));
    }

    private static IEnumerable<EnclosingBoxCirclePoint> GetIntermediateBoxVertexPoints(IAnnulusRoi arcDefinition)
    {
        // A lazy iterator that yields only those fixed box-vertex angles which IsArcInRange places
        // between ThetaStart and ThetaEnd.
        foreach (double vertexAngle in EnclosingBoxCirclePoint.CircleBoxVertexAngles)
        {
            if (GeometryUtilities.IsArcInRange(vertexAngle, arcDefinition.ThetaStart, arcDefinition.ThetaEnd))
            {
                yield return new EnclosingBoxCirclePoint(GetCenterCoordinate(arcDefinition),
                    arcDefinition.OuterRadius, vertexAngle);
            }
        }
    }

    [SupportedOSPlatform("windows")]
    public static Point GetRoiOffset(this IRoiDefinition roi)
    {
        // Point is a struct, so the increments below change this local copy and not the rectangle.
        Point roiOffset = roi.ToIntegerEnclosingRectangle().Location;
        // Shifts the offset one pixel right and down; an enclosing rectangle at (10,5) gives an
        // offset of (11,6).
        roiOffset.X += 1;
        roiOffset.Y += 1;
        return roiOffset;
    }
}
