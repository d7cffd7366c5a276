/*
 * Builds single-channel byte masks (Emgu CV Image<Gray, byte>) of a given size for region shapes.
 * Which GALMEZAImaging drawing helper is used depends on the region's interface. The vertices of a
 * rotated region are shifted so the minimum x and y fall at zero. An annulus mask is the bitwise
 * AND of a double-circle mask from its truncated radii and a polygon whose outermost vertices are
 * pulled one pixel inward. Unrotated rotatable regions and unmatched types give null, so callers
 * must handle a null mask.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.DB.Interfaces;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Extensions;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    [SupportedOSPlatform("Windows")]
    public static class RoiMaskUtilities
    {
        public static readonly double MinAllowedRotation = 1;
        public static readonly double MaxRotatedMatchDiff = 1.5;
        public static readonly double MaxAllowedRotationStdDev = 0.75;
        public static readonly double MaxAllowedRotation = 15;

        public static Image<Gray, byte> GetImageMask(IRoiDefinition roiDefinition, Size size)
        {
            // The first matching arm wins, so a region that is rotatable never reaches the
            // annulus, circle or polygon arms, even when its rotation is zero and it gets null.
            return roiDefinition switch
            {
                IRotatableRoi rotatabledefinition => CreateRotatedMask(rotatabledefinition, size),
                IAnnulusRoi annulusRoi => CreateAnnulusMask(annulusRoi, size),
                ICircleRoi circleRoi => CreateCircleMask(circleRoi, size),
                IPolygonRoi polygonRoi => CreatePolygonMask(polygonRoi, size),
                _ => null,
            };
        }

        private static Image<Gray, byte> CreatePolygonMask(IPolygonRoi polygonRoi, Size size)
        {
            return GALMEZAImaging.CreatePolygon(size, polygonRoi.ToIntegerPoints());
        }

        private static Image<Gray, byte> CreateRotatedMask(IRotatableRoi rotatableRoi, Size size)
        {
            if (rotatableRoi.Rotation % 360 == 0)
                return null;
            var rotatedVertices = GetNormalizedRotatedVertices(rotatableRoi);
            return GALMEZAImaging.CreatePolygon(size, rotatedVertices);
        }

        /// <summary>
        /// Shifts the vertices so the smallest x and y become 0. For example, (15,30), (45,20),
        /// (55,50) and (25,60) become (0,10), (30,0), (40,30) and (10,40).
        /// </summary>
        private static IEnumerable<Point> GetNormalizedRotatedVertices(IRotatableRoi rotatableRoi)
        {
            var rotatedPoints = rotatableRoi.ToPolygonCoordinates().ToIntegerPoints().ToList();
            var xRotationOffset = rotatedPoints.Select(p => p.X).Min();
            var yRotationOffset = rotatedPoints.Select(p => p.Y).Min();
            foreach (var rotatedPoint in rotatedPoints)
            {
                yield return new Point(rotatedPoint.X - xRotationOffset, rotatedPoint.Y - yRotationOffset);
            }
        }

        private static Image<Gray, byte> CreateCircleMask(ICircleRoi circleRoi, Size size)
        {
            // The int cast drops the fraction of the radius, so 10.9 is drawn as 10.
            return GALMEZAImaging.CreateCircle(size, circleRoi.Center.ToIntegerPoint(), (int)circleRoi.Radius);
        }

        public static Image<Gray, byte> CreateAnnulusMask(IAnnulusRoi annulusDefinition, Size size)
        {
            // Using declarations dispose all three intermediate images when the method returns.
            // ToImage is called with tryShareData false, so the returned image does not share
            // memory with andResult.
            using var doubleCircleMask = GALMEZAImaging.CreateDoubleCircle(size, annulusDefinition.Center.ToIntegerPoint(), (int)annulusDefinition.InnerRadius, (int)annulusDefinition.OuterRadius);
            var enclosedPolygonPoints = GetEnclosedPolygonPoints(annulusDefinition);
            using var rotatedMask = GALMEZAImaging.CreatePolygon(size, enclosedPolygonPoints);
            using var andResult = GALMEZAImaging.BitwiseAND(doubleCircleMask.Mat, rotatedMask.Mat);
            return andResult.ToImage<Gray, byte>(false);
        }

        /// <summary>
        /// The minimum and maximum over all vertices are found first; each vertex is then checked
        /// against those bounds.
        /// </summary>
        private static IEnumerable<Point> GetEnclosedPolygonPoints(IRoiDefinition annulusDefinition)
        {
            var polyPoints = annulusDefinition.ToPolygonCoordinates().ToIntegerPoints();
            var minPoint = new Point(polyPoints.Select(p => p.X).Min(), polyPoints.Select(p => p.Y).Min());
            var maxPoint = new Point(polyPoints.Select(p => p.X).Max(), polyPoints.Select(p => p.Y).Max());
            foreach (var vertexPoints in polyPoints)
            {
                yield return GetEnclosedPoint(vertexPoints, minPoint, maxPoint);
            }

        }

        /// <summary>
        /// A vertex lying on an edge of the bounding box moves dilationSize pixels inward on that
        /// axis. With min (0,0) and max (100,80), (0,40) becomes (1,40) and (100,80) becomes
        /// (99,79). Vertices inside pass unchanged. Where min equals max on an axis, both changes
        /// apply and cancel out.
        /// </summary>
        private static Point GetEnclosedPoint(Point vertex, Point minPoint, Point maxPoint, int dilationSize = 1)
        {
            var x = vertex.X;
            var y = vertex.Y;
            if (x == minPoint.X)
                x += dilationSize;
            if (y == minPoint.Y)
                y += dilationSize;
            if (x == maxPoint.X)
                x -= dilationSize;
            if (y == maxPoint.Y)
                y -= dilationSize;
            return new Point(x, y);
        }
    }
}
