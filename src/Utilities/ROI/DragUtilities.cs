/*
 * Moves a group of draggable items together by one shared delta, held so the group stays inside a
 * limit box. Each item gives a validation box. On each axis, the sign of the delta picks the box
 * nearest one edge: top-most or bottom-most, left-most or right-most. That box alone decides the
 * limit for that axis. The same limited vertical and horizontal deltas are then passed to every
 * item's Drag. GetDragDelta, used on its own, turns a raw pointer delta by a box's rotation.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    public static class DragUtilities
    {
        /// <summary>
        /// draggableBoxes is enumerated twice, once to gather validation boxes and once to drag, so
        /// it must give the same items both times. An empty group gives null test boxes, and both
        /// deltas stay 0.
        /// </summary>
        public static void DragItems(IEnumerable<IDraggableBoxContainer> draggableBoxes, IBox limitBox, PointD delta)
        {
            var deltaVertical = delta.Y;
            var deltaHorizontal = delta.X;
            var boxes = new List<IBox>();
            foreach (var draggableBox in draggableBoxes)
            {
                boxes.Add(draggableBox.GetDraggableValidationBox());
            }

            var horizontalLimit = new ROIrange(limitBox.Left, limitBox.Right);
            var verticalLimit = new ROIrange(limitBox.Top, limitBox.Bottom);

            IBox testableVBox = GetTestableBoxInYAxis(boxes, new PointD(deltaHorizontal, deltaVertical));
            IBox testableHBox = GetTestableBoxInXAxis(boxes, new PointD(deltaHorizontal, deltaVertical));

            // Each axis is limited on its own, so a drag into a corner can still slide along the
            // axis that is free.
            GetValidDragVerticalDelta(testableVBox, deltaVertical, verticalLimit, out var validDeltaV);
            GetValidDragHorizontalDelta(testableHBox, deltaHorizontal, horizontalLimit, out var validDeltaH);

            foreach (var draggableBox in draggableBoxes)
            {
                draggableBox.Drag(validDeltaV, validDeltaH, true);
            }
        }

        private static IBox GetTestableBoxInYAxis(List<IBox> boxes, PointD delta)
        {
            // With a single box the delta sign does not matter; with several, the sign of delta.Y
            // chooses between the top-most and bottom-most selectors passed to When.
            if (boxes.Count == 1)
                return boxes.First();
            return boxes.When(delta.Y < 0, (zones) => GetNearestBoxToTop(zones), (zones) => GetNearestBoxToBottom(zones));
        }

        private static IBox GetTestableBoxInXAxis(List<IBox> boxes, PointD delta)
        {
            if (boxes.Count == 1)
                return boxes.First();
            return boxes.When(delta.X < 0, (zones) => GetNearestBoxToLeft(zones), (zones) => GetNearestBoxToRight(zones));
        }

        private static IBox GetNearestBoxToLeft(IEnumerable<IBox> boxes)
        {
            return boxes.OrderBy(z => z.Left).FirstOrDefault();
        }

        private static IBox GetNearestBoxToRight(IEnumerable<IBox> boxes)
        {
            return boxes.OrderByDescending(z => z.Right).FirstOrDefault();
        }

        private static IBox GetNearestBoxToTop(IEnumerable<IBox> boxes)
        {
            return boxes.OrderBy(z => z.Top).FirstOrDefault();
        }

        private static IBox GetNearestBoxToBottom(IEnumerable<IBox> boxes)
        {
            return boxes.OrderByDescending(z => z.Bottom).FirstOrDefault();
        }

        /// <summary>
        /// When the moved top would reach or pass the minimum, the delta becomes exactly what puts
        /// the top on it. The bottom and the maximum work the same way, and the top test is checked
        /// first. Example: top 12, range minimum 10, delta -5 gives 7 ≤ 10, so -2 is returned. A
        /// null box gives 0.
        /// </summary>
        private static void GetValidDragVerticalDelta(IBox box, double deltaVertical, ROIrange validRange, out double validDeltaV)
        {
            validDeltaV = 0;
            if (box == null)
                return;
            if (box.Top + deltaVertical <= validRange.MinValue)
            {
                validDeltaV = validRange.MinValue - box.Top;
                return;
            }
            if (box.Bottom + deltaVertical >= validRange.MaxValue)
            {
                validDeltaV = validRange.MaxValue - box.Bottom;
                return;
            }
            validDeltaV = deltaVertical;
        }

        /// <summary>
        /// These are the same rules on the x axis. Example: right 80, range maximum 100, delta 30
        /// gives 110 ≥ 100, so the delta becomes 20.
        /// </summary>
        private static void GetValidDragHorizontalDelta(IBox box, double deltaHorizontal, ROIrange validRange, out double validDeltaH)
        {
            validDeltaH = 0;
            if (box == null)
                return;
            if (box.Left + deltaHorizontal <= validRange.MinValue)
            {
                validDeltaH = validRange.MinValue - box.Left;
                return;
            }
            if (box.Right + deltaHorizontal >= validRange.MaxValue)
            {
                validDeltaH = validRange.MaxValue - box.Right;
                return;
            }
            validDeltaH = deltaHorizontal;
        }

        public static PointD GetDragDelta(IBox box, double horizontalChange, double verticalChange)
        {
            var delta = new PointD(horizontalChange, verticalChange);
            // Rotations such as 0, 360 or -720 leave the delta as it is. Other rotations are
            // changed to radians, without any formatting, and applied with GetRotatedPoint.
            if (box is IRotatableBox rotatable && rotatable.Rotation % 360 != 0)
            {
                var rotationRads = rotatable.Rotation * Math.PI / 180;
                delta = delta.GetRotatedPoint(rotationRads);
            }

            return delta;
        }
    }

}
