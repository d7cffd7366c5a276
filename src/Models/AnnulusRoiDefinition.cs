/*
 * Models an annular sector ROI: a center, an inner and an outer radius, and start and end angles
 * in degrees. Every constructor ends in Initialize, which can clamp the radii and passes both
 * angles through GeometryUtilities.GetFormattedAngleTo360. The DB constructor reads one Coordinate
 * row and subtracts a relative offset from its center; that offset is kept so GetCurrentCoordinate
 * can add it back. Outline points from GetPointList feed the ArcUtilities side limits that build
 * the enclosing box, and the integer form of that box gives the shift used by ToLocalDefinition.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.CommonModels.Polygon;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AnnulusUtilities = GALMEZA.Vision.Core.Utilities.ROI.ArcUtilities;

namespace GALMEZA.Vision.Core.Models
{
    public class AnnulusRoiDefinition :
        IAnnulusRoi,
        ICloneable
    {
        /// <summary>
        /// The stored form is exactly one Coordinate row, which carries the center, both radii and
        /// both angles.
        /// </summary>
        public const int ExpectedNumberOfCoordinates = 1;
        public const double MinAngleDiff = 5;
        /// <summary>
        /// With validation on, this is both the smallest inner radius and the smallest gap between
        /// the inner and outer radius.
        /// </summary>
        public const double MinRadiusDiff = 10;
        /// <summary>
        /// Subtracted from the stored center on load and added back by GetCurrentCoordinate(true);
        /// both stay zero unless the DB constructor sets them.
        /// </summary>
        private readonly double _relativeX = 0;
        private readonly double _relativeY = 0;

        public int Id { get; private set; }

        public ShapeType RoiType => ShapeType.Annulus;

        public bool IsReferenceRoi => false;

        public PointD GetPoint()
        {
            return Center;
        }

        /// <summary>
        /// Makes the outer radius the circle radius, so GetLeftRight and GetTopBottom bound the
        /// full outer circle.
        /// </summary>
        public double Radius
        {
            get => OuterRadius;
            set => OuterRadius = value;
        }

        public PointD Center { get; set; }
        public double InnerRadius { get; set; }
        public double OuterRadius { get; set; }
        public double ThetaStart { get; set; }
        public double ThetaStartRadians => ThetaStart * Math.PI / 180;
        public double ThetaEnd { get; set; }
        public double ThetaEndRadians => ThetaEnd * Math.PI / 180;

        /// <summary>
        /// This is a raw difference, so it is negative whenever ThetaStart is larger than ThetaEnd.
        /// </summary>
        public double ArcDifference => ThetaEnd - ThetaStart;

        /// <summary>
        /// This is the radial width, not a length along the arc: inner 10 and outer 30 give 20.
        /// </summary>
        public double ArcLength => OuterRadius - InnerRadius;

        public AnnulusRoiDefinition() : this(ROIUtilities.GetDefaultAnnulusCoordinate(), 0, 0)
        {

        }

        /// <summary>
        /// Validation is forced on here, so a source whose radii are under the minimums is clamped
        /// in the copy.
        /// </summary>
        public AnnulusRoiDefinition(IAnnulusRoi basedOn) : this(basedOn.Center, basedOn.InnerRadius, basedOn.OuterRadius, basedOn.ThetaStart, basedOn.ThetaEnd, true)
        {

        }

        public AnnulusRoiDefinition(PointD center, double innerRadius, double outerRadius, double thetaStartInDegrees, double thetaEndInDegrees, bool validateLimits = true)
        {
            Initialize(center, innerRadius, outerRadius, thetaStartInDegrees, thetaEndInDegrees, validateLimits);
        }

        /// <summary>
        /// An empty or null sequence throws ArgumentNullException, a count other than one throws
        /// ArgumentOutOfRangeException, and a null R1, R2, ThetaStart or ThetaEnd throws
        /// InvalidOperationException.
        /// </summary>
        public AnnulusRoiDefinition(IEnumerable<Coordinate> dbCoordinates, double relativeX = 0, double relativeY = 0)
        {
            if (dbCoordinates == null || !dbCoordinates.Any())
                throw new ArgumentNullException(nameof(dbCoordinates));
            if (dbCoordinates.Count() != ExpectedNumberOfCoordinates)
                throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Annulus ROI needs {ExpectedNumberOfCoordinates} db coordinates to be generated. Given: {dbCoordinates.Count()}");

            var dbCoord = dbCoordinates.First();
            if (dbCoord.R1 == null)
                throw new InvalidOperationException("Provided CenterR1 is null.");
            if (dbCoord.R2 == null)
                throw new InvalidOperationException("Provided CenterR2 is null.");
            if (dbCoord.ThetaStart == null)
                throw new InvalidOperationException("Provided Theta_start is null.");
            if (dbCoord.ThetaEnd == null)
                throw new InvalidOperationException("Provided Theta_end is null.");

            _relativeX = relativeX;
            _relativeY = relativeY;

            var center = new PointD
            {
                X = dbCoord.X - relativeX,
                Y = dbCoord.Y - relativeY,
            };
            // The order of R1 and R2 does not matter: R1 = 40 and R2 = 15 give inner 15 and outer
            // 40.
            var innerRadius = Math.Min(dbCoord.R1.Value, dbCoord.R2.Value);
            var outerRadius = Math.Max(dbCoord.R1.Value, dbCoord.R2.Value);
            Initialize(center, innerRadius, outerRadius, dbCoord.ThetaStart.Value, dbCoord.ThetaEnd.Value, true);
        }

        /// <summary>
        /// Only a null sequence throws. Every other failure returns false, and the count and
        /// null-field failures also log an error first.
        /// </summary>
        public static bool ValidateDimensions(IEnumerable<Coordinate> coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException(nameof(coordinates));

            if (coordinates.Count() != ExpectedNumberOfCoordinates)
            {
                Serilog.Log.Error("Annulus ROI needs {ExpectedNumberOfCoordinates} db coordinates to be generated. Given: {Count}", ExpectedNumberOfCoordinates, coordinates.Count());
                return false;
            }

            var dbCoord = coordinates.First();
            if (dbCoord.R1 == null)
            {
                Serilog.Log.Error("Provided CenterR1 is null");
                return false;
            }
            if (dbCoord.R2 == null)
            {
                Serilog.Log.Error("Provided CenterR2 is null");
                return false;
            }
            if (dbCoord.ThetaStart == null)
            {
                Serilog.Log.Error("Provided Theta_start is null");
                return false;
            }
            if (dbCoord.ThetaEnd == null)
            {
                Serilog.Log.Error("Provided Theta_end is null");
                return false;
            }
            var lessRadius = Math.Min(dbCoord.R1.Value, dbCoord.R2.Value);
            var biggerRadius = Math.Max(dbCoord.R1.Value, dbCoord.R2.Value);

            if (lessRadius < MinAngleDiff)
                return false;
            if (biggerRadius < MinRadiusDiff)
                return false;

            return true;
        }

        /// <summary>
        /// With validation on, the radii are clamped in order. For example, inner 5 and outer 12
        /// become inner 10 and then outer 20. Inner 25 and outer 30 become outer 35.
        /// </summary>
        private void Initialize(PointD center, double innerRadius, double outerRadius, double thetaStartInDegrees, double thetaEndInDegrees, bool validateLimits = true)
        {
            if (validateLimits)
            {
                if (innerRadius <= MinRadiusDiff)
                    innerRadius = MinRadiusDiff;

                if (outerRadius <= innerRadius + MinRadiusDiff)
                    outerRadius = innerRadius + MinRadiusDiff;
            }

            Center = center;
            InnerRadius = innerRadius;
            OuterRadius = outerRadius;
            thetaStartInDegrees = GeometryUtilities.GetFormattedAngleTo360(thetaStartInDegrees);
            thetaEndInDegrees = GeometryUtilities.GetFormattedAngleTo360(thetaEndInDegrees);
            ThetaEnd = thetaEndInDegrees;
            ThetaStart = thetaStartInDegrees;
        }


        /// <summary>
        /// This normalizes the angles before copying them, because SetAngle and ReadjustWithMinimum
        /// store raw degrees. As a result, this call also rewrites ThetaStart and ThetaEnd on the
        /// instance.
        /// </summary>
        public Coordinate GetCurrentCoordinate(bool useRelative)
        {
            UpdateAngles();
            Coordinate dbCoordinate = new Coordinate();
            dbCoordinate.X = Center.X + (useRelative ? _relativeX : 0);
            dbCoordinate.Y = Center.Y + (useRelative ? _relativeY : 0);
            dbCoordinate.R1 = InnerRadius;
            dbCoordinate.R2 = OuterRadius;
            dbCoordinate.ThetaStart = ThetaStart;
            dbCoordinate.ThetaEnd = ThetaEnd;
            return dbCoordinate;
        }

        private void UpdateAngles()
        {
            ThetaStart = GeometryUtilities.GetFormattedAngleTo360(ThetaStart);
            ThetaEnd = GeometryUtilities.GetFormattedAngleTo360(ThetaEnd);
        }

        /// <summary>
        /// Get inner start, inner end, outer end, outer start, and inner start again to close the outline
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PointD> GetPointList()
        {
            // The list holds only the four corners plus the repeated first point. No points along
            // the arcs are sampled, and GetEnclosingBox passes this list to ArcUtilities together
            // with the instance.
            var list = new List<PointD>
            {
                GeometryUtilities.GetCirclePoint(Center, InnerRadius, ThetaStart),
                GeometryUtilities.GetCirclePoint(Center, InnerRadius, ThetaEnd),
                GeometryUtilities.GetCirclePoint(Center, OuterRadius, ThetaEnd),
                GeometryUtilities.GetCirclePoint(Center, OuterRadius, ThetaStart),
                GeometryUtilities.GetCirclePoint(Center, InnerRadius, ThetaStart)
            };
            return list;
        }

        public double GetAngle(Theta selectedAngle)
        {
            switch (selectedAngle)
            {
                case Theta.Start:
                    return ThetaStart;
                case Theta.End:
                    return ThetaEnd;
                default:
                    throw new ArgumentOutOfRangeException(nameof(selectedAngle));
            }
        }

        public double GetOppositeAngle(Theta selectedAngle)
        {
            switch (selectedAngle)
            {
                case Theta.Start:
                    return ThetaEnd;
                case Theta.End:
                    return ThetaStart;
                default:
                    throw new ArgumentOutOfRangeException(nameof(selectedAngle));
            }
        }

        /// <summary>
        /// The value is stored as given, without normalization. Normalization happens only in
        /// Initialize and in GetCurrentCoordinate.
        /// </summary>
        public void SetAngle(double angleInDegrees, Theta selectedAngle)
        {
            switch (selectedAngle)
            {
                case Theta.Start:
                    ThetaStart = angleInDegrees;
                    break;
                case Theta.End:
                    ThetaEnd = angleInDegrees;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(selectedAngle));
            }
            return;
        }

        /// <summary>
        /// Only a non-negative arc narrower than the minimum is widened, by moving the selected
        /// edge outward. Start 30, end 33 and a minimum of 5 give a difference of 3, so Start
        /// becomes 28 or End becomes 35. An arc with start above end is left alone.
        /// </summary>
        public void ReadjustWithMinimum(double minAngleInDegrees, Theta selectedAngle)
        {
            if (ArcDifference >= 0 && ArcDifference < minAngleInDegrees)
            {
                switch (selectedAngle)
                {
                    case Theta.Start:
                        ThetaStart -= minAngleInDegrees - ArcDifference;
                        break;
                    case Theta.End:
                        ThetaEnd += minAngleInDegrees - ArcDifference;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(selectedAngle));
                }
            }
        }

        /// <summary>
        /// The point sits at the mid radius and the mean angle. When start exceeds end, the plain
        /// mean lands on the opposite side, so 180 is subtracted: start 350 and end 10 average to
        /// 180, which becomes 0.
        /// </summary>
        public PointD GetArcMiddlePoint()
        {
            var radius = (InnerRadius + OuterRadius) / 2;
            var angle = (ThetaEnd + ThetaStart) / 2;
            if (ThetaStart > ThetaEnd)
                angle -= 180;
            return GeometryUtilities.GetCirclePoint(Center, radius, angle);
        }

        /// <summary>
        /// Generae list of coordinates to be stored in database that defines the ROI.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Coordinate> ToDbCoordinates()
        {
            // Unlike GetCurrentCoordinate(true), this writes the center without the relative
            // offset and does not normalize the angles first.
            return new List<Coordinate>
            {
                new Coordinate
                {
                    X = Center.X,
                    Y = Center.Y,
                    R1 = InnerRadius,
                    R2 = OuterRadius,
                    ThetaStart = ThetaStart,
                    ThetaEnd = ThetaEnd,
                },
            };
        }

        public IEnumerable<PointD> ToPolygonCoordinates()
        {
            return ROIUtilities.GenerateExclusiveEnclosingPoints(this, true);
        }

        public Rectangle ToIntegerEnclosingRectangle()
        {
            return GetEnclosingBox().ToRectangle();
        }

        public IBox ToAnnulusEnclosingBox(bool includeCenter = true)
        {
            return GetEnclosingBox(includeCenter);
        }

        /// <summary>
        /// Each side of the box comes from ArcUtilities, in the argument order top, left, right,
        /// bottom. The box is then grown to contain Center when includeCenter is set, which is the
        /// default used by ToIntegerEnclosingRectangle.
        /// </summary>
        private BoundingBox GetEnclosingBox(bool includeCenter = true)
        {
            var points = GetPointList();

            var box = new BoundingBox(
                (AnnulusUtilities.GetAnnulusLimit(this, points, Limit.Top)),
                (AnnulusUtilities.GetAnnulusLimit(this, points, Limit.Left)),
                (AnnulusUtilities.GetAnnulusLimit(this, points, Limit.Right)),
                (AnnulusUtilities.GetAnnulusLimit(this, points, Limit.Bottom))
               );
            if (includeCenter)
                box.IncludePoint(Center);
            return box;
        }

        /// <summary>
        /// This bounds the whole outer circle and ignores the angles: center (100, 50) with outer
        /// radius 30 gives top 20, left 70, right 130 and bottom 80.
        /// </summary>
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
        /// The center is re-expressed relative to the top-left of the integer enclosing rectangle.
        /// The new instance goes through Initialize with validation on, so its radii are clamped
        /// again.
        /// </summary>
        public IRoiDefinition ToLocalDefinition()
        {
            var shift = ToIntegerEnclosingRectangle();
            return new AnnulusRoiDefinition(
                new PointD(Center.X - shift.Left, Center.Y - shift.Top),
                InnerRadius,
                OuterRadius,
                ThetaStart,
                ThetaEnd);
        }

        /// <summary>
        /// The copy is built through the IAnnulusRoi constructor, which does not set Id, so the
        /// clone keeps the default Id.
        /// </summary>
        public object Clone()
        {
            return new AnnulusRoiDefinition(this);
        }
    }
}
