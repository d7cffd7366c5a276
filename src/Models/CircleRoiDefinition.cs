/*
 * Models a circular ROI as a center and a radius. Every constructor ends in Initialize, which
 * raises the radius to at least MinRadiusDiff. The stored form is one Coordinate row with X, Y and
 * R1, whose center is shifted by a relative offset on load; GetCurrentCoordinate can add that
 * offset back. The point list, the bounding box and the integer rectangle are all derived from the
 * center plus or minus the radius, and ToLocalDefinition uses that rectangle's top-left as its
 * origin.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.CommonModels.Polygon;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GALMEZA.Vision.Core.Extensions;

namespace GALMEZA.Vision.Core.Models
{
    public class CircleRoiDefinition :
        ICircleRoi,
        ICloneable
    {
        public const int ExpectedNumberOfCoordinates = 1;
        public const double MinRadiusDiff = 10;
        /// <summary>
        /// Subtracted from the stored center on load and added back by GetCurrentCoordinate(true);
        /// both stay zero unless the DB constructor sets them.
        /// </summary>
        private readonly double _relativeX = 0;
        private readonly double _relativeY = 0;

        public int Id { get; private set; }

        public ShapeType RoiType => ShapeType.Circle;

        public bool IsReferenceRoi => false;

        public PointD GetPoint()
        {
            return Center;
        }

        public PointD Center { get; set; }
        public double Radius { get; set; }

        public CircleRoiDefinition() : this(ROIUtilities.GetDefaultCircleCoordinates(), 0, 0)
        {

        }

        /// <summary>
        /// This goes through Initialize, so the copy's radius is clamped to the minimum again.
        /// </summary>
        public CircleRoiDefinition(CircleRoiDefinition basedOn) : this(basedOn.Center, basedOn.Radius)
        {

        }

        public CircleRoiDefinition(PointD center, double radius)
        {
            Initialize(center, radius);
        }

        /// <summary>
        /// An empty or null sequence throws ArgumentNullException. A count other than one, or a
        /// null R1, throws ArgumentOutOfRangeException.
        /// </summary>
        public CircleRoiDefinition(IEnumerable<Coordinate> dbCoordinates, double relativeX = 0, double relativeY = 0)
        {
            if (dbCoordinates == null || !dbCoordinates.Any())
                throw new ArgumentNullException(nameof(dbCoordinates));

            if (dbCoordinates.Count() != ExpectedNumberOfCoordinates)
                throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Circle ROI needs {ExpectedNumberOfCoordinates} db coordinates to be generated. Given: {dbCoordinates.Count()}");

            var dbCoord = dbCoordinates.First();
            double roiEqRadius;
            PointD roiCenter;

            if (dbCoord.R1 == null)
                throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Coord radius is null");

            _relativeX = relativeX;
            _relativeY = relativeY;
            roiEqRadius = dbCoord.R1.Value;
            roiCenter = new PointD
            {
                X = (dbCoord.X) - relativeX,
                Y = (dbCoord.Y) - relativeY,
            };

            Initialize(roiCenter, roiEqRadius);
        }

        /// <summary>
        /// A radius at or below the minimum becomes the minimum: 4 becomes 10, and 10 stays 10.
        /// </summary>
        private void Initialize(PointD center, double radius)
        {
            if (radius <= MinRadiusDiff)
                radius = MinRadiusDiff;
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// Only a null sequence throws. A radius of exactly 10 passes here, while a smaller radius
        /// returns false without logging.
        /// </summary>
        public static bool ValidateDimensions(IEnumerable<Coordinate> coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException(nameof(coordinates));
            if (coordinates.Count() != ExpectedNumberOfCoordinates)
            {
                Serilog.Log.Error("Circle ROI needs {ExpectedNumberOfCoordinates} db coordinates to be generated. Given: {Count}", ExpectedNumberOfCoordinates, coordinates.Count());
                return false;
            }
            var dbCoord = coordinates.First();
            if (dbCoord.R1 == null)
            {
                Serilog.Log.Error("Provided CenterR1 is null");
                return false;
            }
            if (dbCoord.R1.Value < CircleRoiDefinition.MinRadiusDiff)
                return false;

            return true;
        }

        /// <summary>
        /// The offset is added only when useRelative is set. ToDbCoordinates never adds it.
        /// </summary>
        public Coordinate GetCurrentCoordinate(bool useRelative)
        {
            Coordinate dbCoordinate = new Coordinate();
            dbCoordinate.X = Center.X + (useRelative ? _relativeX : 0);
            dbCoordinate.Y = Center.Y + (useRelative ? _relativeY : 0);
            dbCoordinate.R1 = Radius;
            return dbCoordinate;
        }

        /// <summary>
        /// Generae list of coordinates to be stored in database that defines the ROI.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Coordinate> ToDbCoordinates()
        {
            return new List<Coordinate>
            {
                new Coordinate
                {
                    X = Center.X,
                    Y = Center.Y,
                    R1 = Radius,
                }
            };
        }

        /// <summary>
        /// The polygon is the four corners of the bounding square, not points sampled along the
        /// circle.
        /// </summary>
        public IEnumerable<PointD> ToPolygonCoordinates()
        {
            return GetPointList();
        }

        /// <summary>
        /// Get top left, top right, bottom left, bottom right;
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PointD> GetPointList()
        {
            GetTopBottom(out var top, out var bottom);
            GetLeftRight(out var left, out var right);

            var list = new List<PointD>
            {
                new PointD(left, top),
                new PointD(right, top),
                new PointD(left, bottom),
                new PointD(right, bottom)
            };
            return list;
        }

        public Rectangle ToIntegerEnclosingRectangle()
        {
            GetTopBottom(out var top, out var bottom);
            GetLeftRight(out var left, out var right);

            // Center (100, 50) with radius 20 gives location (80, 30) and size (40, 40), before
            // the integer conversion.
            return new Rectangle(new PointD(left, top).ToIntegerPoint(), new SizeD(right - left, bottom - top).ToIntegerSize());
        }

        public IBox ToCircleEnclosingBox()
        {
            GetTopBottom(out var top, out var bottom);
            GetLeftRight(out var left, out var right);

            return new BoundingBox(top, left, right, bottom);
        }

        private void GetLeftRight(out double left, out double right)
        {
            left = Center.X - Radius;
            right = Center.X + Radius;
        }

        private void GetTopBottom(out double top, out double bottom)
        {
            top = Center.Y - Radius;
            bottom = Center.Y + Radius;
        }

        /// <summary>
        /// Subtracting the rectangle's left and top puts the center at about (radius, radius), for
        /// example (20, 20) for radius 20.
        /// </summary>
        public IRoiDefinition ToLocalDefinition()
        {
            var shift = ToIntegerEnclosingRectangle();
            return new CircleRoiDefinition(new PointD(Center.X - shift.Left, Center.Y - shift.Top), Radius);
        }

        /// <summary>
        /// The copy is built through the copy constructor, which does not set Id, so the clone
        /// keeps the default Id.
        /// </summary>
        public object Clone()
        {
            return new CircleRoiDefinition(this);
        }
    }
}
