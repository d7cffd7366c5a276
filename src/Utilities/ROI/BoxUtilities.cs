/*
 * Builds new axis-aligned BoundingBox objects for handling regions: default margins, corner lists,
 * the box around several boxes, and the box around a rotated box or around an annulus after a
 * pending angle change. A rotation can be given explicitly; the four corners are then turned about
 * the box centre and their enclosing rectangle is taken. A box that carries its own rotation
 * instead uses its own ToEnclosingBox. Every result is built as a new BoundingBox and not returned
 * as the input object.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels.Geometry;
using System.Linq;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Extensions;
using System;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    public static class BoxUtilities
    {
        public const double MinMargin = 3;

        public static IBoxMargins GetDefaultBoxMargins()
        {
            return new BoxMargins()
            {
                InnerItemsMargin = MinMargin,
                OuterItemsMargin = MinMargin,
            };
        }

        public static BoundingBox GetResizedBoxWminMargin(IBox limitsWithoutMargin)
        {
            return new BoundingBox(limitsWithoutMargin, -MinMargin);
        }

        public static BoundingBox GetSelfLimitsWithMargin(this IBox box, double margin)
        {
            return new BoundingBox(box.Bottom, box.Right, box.Left, box.Top, margin);
        }

        /// <summary>
        /// Corners go top-left, top-right, bottom-right, bottom-left; Top is the smaller y value
        /// (see the Min/Max below), so this order runs clockwise on screen.
        /// </summary>
        public static List<PointD> GetAllPoints(IBox box)
        {
            return new List<PointD>
            {
                new PointD(box.Left, box.Top),
                new PointD(box.Right, box.Top),
                new PointD(box.Right, box.Bottom),
                new PointD(box.Left, box.Bottom),
            };
        }

        /// <summary>
        /// Edges that face up or left take the minimum and the others take the maximum. For
        /// example, boxes (left 0, top 0, right 10, bottom 10) and (left 5, top -2, right 20,
        /// bottom 8) give top -2, left 0, right 20, bottom 10. An empty sequence makes Min throw
        /// InvalidOperationException.
        /// </summary>
        public static IBox GetEnclosingBoxCopy(IEnumerable<IBox> boxes)
        {
            var top = boxes.Select(b => b.Top).Min();
            var left = boxes.Select(b => b.Left).Min();
            var right = boxes.Select(b => b.Right).Max();
            var bottom = boxes.Select(b => b.Bottom).Max();
            return new BoundingBox(top, left, right, bottom, 0);
        }

        public static IBox GetAnnulusEnclosingBoxCopy(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, double margin)
        {
            if(annulus == null)
                throw new ArgumentNullException(nameof(annulus));
            // The angle change is applied to a new AnnulusRoiDefinition built from the annulus. No
            // limits are passed, so only the minimum-angle readjust limits the new angle.
            var annulusWithRotation = new AnnulusRoiDefinition(annulus);
            AnnulusResizeUtilities.ResizeAngle(annulusWithRotation, resizeModel);

            return new BoundingBox(annulusWithRotation.ToAnnulusEnclosingBox(false), margin);
        }

        /// <summary>
        /// There are three paths. An explicit rotation, even 0, turns the corners and copies the
        /// parent when one exists. Without one, a rotatable box whose rotation is not a multiple of
        /// 360 uses its own enclosing box and parent. Any other box is wrapped with zero margin.
        /// </summary>
        public static IBox GetEnclosingBoxCopy(IBox box, double? explicitRotation = null)
        {
            if(box == null)
                throw new ArgumentNullException(nameof(box));
            if (explicitRotation != null)
            {
                var rotatedBox = new BoundingBox(GetRotatedPoints(box, explicitRotation.Value).ToList().GetEnclosingRectangle(),0);
                var parentBox = box.GetParent();
                if(parentBox!=null)
                    rotatedBox.SetParent(parentBox);
                return rotatedBox;
            }
            if (box is IRotatableBox rotatable && rotatable.Rotation % 360 != 0)
            {
                var rotatedBox = new BoundingBox(rotatable.ToEnclosingBox(), 0);
                rotatedBox.SetParent(rotatable.GetParent());
                return rotatedBox;
            }
            return new BoundingBox(box, 0);
        }

        public static IEnumerable<PointD> GetRotatedPoints(IBox box, double rotation)
        {
            var points = GetAllPoints(box);

            var centerX = (box.Left + box.Right) / 2;
            var centerY = (box.Top + box.Bottom) / 2;
            // The angle is formatted with GetFormattedAngleTo360 and then changed from degrees to
            // radians; 90 degrees becomes π/2, about 1.5708.
            rotation = rotation.GetFormattedAngleTo360() * Math.PI / 180;

            var centerPoint = new PointD(centerX, centerY);
            return points.GetRotatedPoints(rotation, centerPoint);
        }
    }
}
