/*
 * Clamps and applies drag deltas to rectangular ROIs so that an edge stays between an outer limit
 * from the parent and an inner limit from the first child or a minimum size. ResizeItems computes
 * both limits, lets GetValidResizeHorizontalDelta and GetValidResizeVerticalDelta clamp each axis,
 * and passes the result to ApplyResize. For rotated boxes, the axes are applied one after another,
 * and the limits are rebuilt between them. When Evenly is set, SetSquareSize afterwards grows the
 * shorter dimension, or shrinks the longer one, to make width and height equal. Every change is
 * made in place on the box held by the resize model.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Extensions;
using System;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using System.Linq;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    /// <summary>
    /// Utilities for the adjustment of the rectangular ROIs.
    /// </summary>
    public static class RectangularResizeUtilities
    {
        /// <summary>
        /// Normal minimum lenght of the ROIs dimensions.
        /// </summary>
        public const double NormalMinLength = 5;

        /// <summary>
        /// Resizes the items in the selection based on the specified parameters.
        /// </summary>
        /// <param name="resizeModel">The resize model that defines the ROIs to resize.</param>
        /// <param name="margins">Define the inner and outter margins of the resize operation.</param>
        /// <param name="delta">The delta value defining the amount of resize.</param>
        /// <returns>True if resizing is posible.</returns>
        /// <exception cref="System.ArgumentNullException">Throw if the resize model is null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Throws if the delta is invalid.</exception>
        public static bool ResizeItems(IBoxResizeModel resizeModel, IBoxMargins margins, PointD delta)
        {
            // The null-conditional check throws for both a null model and a model without an item.
            if (resizeModel?.ResizeableItem == null)
            {
                throw new ArgumentNullException(nameof(resizeModel), "Resize model item is null.");
            }

            var resizeableBox = resizeModel.ResizeableItem;
            // A NaN delta would pass every comparison in the clamp methods unchanged, so it is
            // rejected here.
            if (double.IsNaN(delta.Y))
            {
                throw new ArgumentOutOfRangeException(nameof(delta), "Y value is not a number.");
            }

            if (double.IsNaN(delta.X))
            {
                throw new ArgumentOutOfRangeException(nameof(delta), "X value is not a number");
            }

            // The limits are computed once from the box's current geometry; the rotated path
            // refreshes them after each applied axis.
            var innerLimits = GetInnerLimits(resizeableBox, margins.InnerItemsMargin);
            var outerLimits = GetOuterLimits(resizeableBox, margins.OuterItemsMargin);

            double validX;
            double validY;

            // Rotation % 360 treats multiples of 360 as unrotated here, although ApplySquareSize
            // skips any nonzero Rotation. The rotated path applies the axis with the larger
            // absolute delta first, so that axis is clamped against the unchanged limits.
            if (resizeableBox is IRotatableBox rotatableBox && rotatableBox.Rotation % 360 != 0d)
            {
                // Hanlde multiple operations for rotated rois.
                if (Math.Abs(delta.Y) >= Math.Abs(delta.X)) // Check first the largest delta.
                {
                    validY = GetValidResizeVerticalDelta(resizeableBox, resizeModel.YType, delta.Y, outerLimits, innerLimits);
                    ApplyDelta(resizeableBox, RectangularXResizeType.None, resizeModel.YType, new PointD(0, validY));

                    // Applying a nonzero delta changes the box's geometry, and the rotated outer
                    // limits depend on it, so both limits are rebuilt before the second axis is
                    // clamped.
                    if (validY != default(double))
                    {
                        innerLimits = GetInnerLimits(resizeableBox, margins.InnerItemsMargin);
                        outerLimits = GetOuterLimits(resizeableBox, margins.OuterItemsMargin);
                    }

                    validX = GetValidResizeHorizontalDelta(resizeableBox, resizeModel.XType, delta.X, outerLimits, innerLimits);
                    ApplyDelta(resizeableBox, resizeModel.XType, RectangularYResizeType.None, new PointD(validX, 0));
                }
                else
                {
                    // First handle the horizontal resizing for rotated rois.
                    validX = GetValidResizeHorizontalDelta(resizeableBox, resizeModel.XType, delta.X, outerLimits, innerLimits);
                    // The same sequence runs with X first when the horizontal drag is larger.
                    ApplyDelta(resizeableBox, resizeModel.XType, RectangularYResizeType.None, new PointD(validX, 0));

                    if (validX != default(double))
                    {
                        innerLimits = GetInnerLimits(resizeableBox, margins.InnerItemsMargin);
                        outerLimits = GetOuterLimits(resizeableBox, margins.OuterItemsMargin);
                    }

                    validY = GetValidResizeVerticalDelta(resizeableBox, resizeModel.YType, delta.Y, outerLimits, innerLimits);
                    ApplyDelta(resizeableBox, RectangularXResizeType.None, resizeModel.YType, new PointD(0, validY));
                }
            }
            else // Normal resizing for nonrotated rois.
            {
                // For unrotated boxes, the two axes are independent, so both are clamped against
                // the same limits and applied in a single ApplyResize call.
                validX = GetValidResizeHorizontalDelta(
                resizeModel.ResizeableItem,
                resizeModel.XType,
                delta.X,
                outerLimits,
                innerLimits);
                validY = GetValidResizeVerticalDelta(
                    resizeModel.ResizeableItem,
                    resizeModel.YType,
                    delta.Y,
                    outerLimits,
                    innerLimits);

                ApplyDelta(resizeModel.ResizeableItem, resizeModel.XType, resizeModel.YType, new PointD(validX, validY));
            }

            // False is returned only when nothing moved and no even sizing was requested; with
            // Evenly set, the result is true even if both deltas were clamped to zero.
            if (!resizeModel.Evenly && validY == default(double) && validX == default(double))
            {
                return false;
            }

            if (resizeModel.Evenly)
            {
                ApplySquareSize(resizeModel.ResizeableItem, resizeModel.XType, resizeModel.YType);
            }

            return true;
        }

        /// <summary>
        /// Applies the square size when resize evenly.
        /// </summary>
        /// <param name="resizeableBox">The resizeable box.</param>
        /// <param name="xType">The x ResizeTYpe.</param>
        /// <param name="yType">The y ResizeType.</param>
        private static void ApplySquareSize(IBox resizeableBox, RectangularXResizeType xType, RectangularYResizeType yType)
        {
            // Boxes with children, and boxes with any nonzero Rotation, are left as they are.
            if (resizeableBox.HasChildren())
            {
                return;
            }

            var rotatableBox = resizeableBox as IRotatableBox;
            if (rotatableBox != null && rotatableBox.Rotation != 0)
            {
                return;
            }

            SetSquareSize(resizeableBox, xType, yType);
        }

        /// <summary>
        /// Gets the outer limits for the resizeable box reduced by the outer margin.
        /// </summary>
        /// <param name="rectangleToModify">The resizeable box.</param>
        /// <param name="outerMargin">The outer margin.</param>
        /// <returns></returns>
        private static BoundingBox GetOuterLimits(IBox rectangleToModify, double outerMargin)
        {
            // Any IRotatableBox takes the rotated path, even at zero rotation. The parent is
            // measured against the rotated edges, and the outer margin is passed negated, the
            // opposite sign to the inner margin.
            var parentRectangle = rectangleToModify.GetParent();
            var rotatableBoxLimits = rectangleToModify as IRotatableBox;
            if (rotatableBoxLimits != null)
            {
                var maxLimits = RectangleRotationUtilities.GetRotatedMaxLimits(
                    new RectangularRoiDefinition(rotatableBoxLimits, -1),
                    parentRectangle);
                return GetLimitsWithMargin(maxLimits, -outerMargin);
            }

            return GetLimitsWithMargin(parentRectangle, -outerMargin);
        }

        /// <summary>
        /// Gets the inner limits for the resizeable box.
        /// </summary>
        /// <param name="resizeableBox">The resizeable box.</param>
        /// <param name="innerMargin">The inner margin.</param>
        /// <returns></returns>
        private static BoundingBox GetInnerLimits(IBox resizeableBox, double innerMargin)
        {
            // Only the first child bounds the inner limit. A box without children falls back to
            // its own limits with the inner margin.
            var child = resizeableBox.GetChildren()?.FirstOrDefault();
            if (child == default(IBox))
            {
                return IBoxExtensions.GetSelfLimitsWithMargin(resizeableBox, innerMargin);
            }

            return GetLimitsWithMargin(child, innerMargin);
        }

        /// <summary>
        /// Gets the valid resize delta.
        /// </summary>
        /// <param name="item">The item.</param> 
        /// <param name="type">The type.</param>
        /// <param name="deltaVertical">The delta vertical.</param>
        /// <param name="outerLimits">The limits of the item.</param>
        /// <param name="innerLimits">The limits of the inner item.</param>
        /// <returns></returns>
        private static double GetValidResizeVerticalDelta(IBox item, RectangularYResizeType type, double deltaVertical, IBox outerLimits, IBox innerLimits = null)
        {
            // A zero delta returns at once, so the inner limits are not even built.
            if (deltaVertical == default(double))
            {
                return deltaVertical;
            }

            // SetHeight and SetWidth pass no inner limits, so they clamp against the box's own
            // limits with NormalMinLength.
            if (innerLimits == null)
            {
                innerLimits = IBoxExtensions.GetSelfLimitsWithMargin(item, NormalMinLength);
            }

            switch (type)
            {
                case RectangularYResizeType.Top:
                    // Dragging Top upward past the outer limit returns the exact distance to reach
                    // it; for example, Top 20, outer Top 10 and delta -15 yields -10.
                    if (deltaVertical < 0 && item.Top + deltaVertical < outerLimits.Top)
                    {
                        return outerLimits.Top - item.Top;
                    }

                    // Dragging Top downward stops at the inner limit's Top, which keeps the child
                    // or minimum size covered.
                    if (deltaVertical > 0 && item.Top + deltaVertical > innerLimits.Top)
                    {
                        return innerLimits.Top - item.Top;
                    }

                    break;
                case RectangularYResizeType.Bottom:
                    // The Bottom edge mirrors Top: a positive delta grows outward toward
                    // outerLimits.Bottom, and a negative delta stops at innerLimits.Bottom.
                    if (deltaVertical > 0 && item.Bottom + deltaVertical > outerLimits.Bottom)
                    {
                        return outerLimits.Bottom - item.Bottom;
                    }

                    if (deltaVertical < 0 && item.Bottom + deltaVertical < innerLimits.Bottom)
                    {
                        return innerLimits.Bottom - item.Bottom;
                    }

                    break;
                case RectangularYResizeType.None:
                default:
                    break;
            }

            // None, and any in-range drag, returns the delta unchanged.
            return deltaVertical;
        }

        /// <summary>
        /// Gets the valid resize delta.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="type">The type.</param>
        /// <param name="deltaHorizontal">The delta horizontal.</param>
        /// <param name="outerLimits">The limits of the item.</param>
        /// <param name="innerLimits">The limits of the inner item.</param>
        /// <returns></returns>
        private static double GetValidResizeHorizontalDelta(IBox item, RectangularXResizeType type, double deltaHorizontal, IBox outerLimits, IBox innerLimits = null)
        {
            if (deltaHorizontal == default(double))
            {
                return deltaHorizontal;
            }

            if (innerLimits == null)
            {
                innerLimits = IBoxExtensions.GetSelfLimitsWithMargin(item, NormalMinLength);
            }

            switch (type)
            {
                case RectangularXResizeType.Left:
                    // The horizontal rules mirror the vertical ones: Left behaves like Top and
                    // Right like Bottom, with the same returned distances.
                    if (deltaHorizontal < 0 && item.Left + deltaHorizontal < outerLimits.Left)
                    {
                        return outerLimits.Left - item.Left;
                    }

                    if (deltaHorizontal > 0 && item.Left + deltaHorizontal > innerLimits.Left)
                    {
                        return innerLimits.Left - item.Left;
                    }

                    break;
                case RectangularXResizeType.Right:
                    if (deltaHorizontal > 0 && item.Right + deltaHorizontal > outerLimits.Right)
                    {
                        return outerLimits.Right - item.Right;
                    }

                    if (deltaHorizontal < 0 && item.Right + deltaHorizontal < innerLimits.Right)
                    {
                        return innerLimits.Right - item.Right;
                    }

                    break;
                case RectangularXResizeType.None:
                default:
                    break;
            }

            return deltaHorizontal;
        }

        private static void ApplyDelta(IBox item, RectangularXResizeType xType, RectangularYResizeType yType, PointD delta)
        {
            item.ApplyResize(xType, yType, delta);
        }

        private static void SetSquareSize(IBox item, RectangularXResizeType xType, RectangularYResizeType yType)
        {
            // Squaring needs one X edge and one Y edge to move; a drag along a single edge leaves
            // the box unchanged.
            if (!CanBeAdjustedEvenly(yType, xType))
            {
                return;
            }

            if (item.ItemHeight == item.ItemWidth)
            {
                return;
            }

            // The edge being dragged is the one moved, so the opposite corner stays fixed.
            var useTop = yType == RectangularYResizeType.Top;
            var useLeft = xType == RectangularXResizeType.Left;

            // The shorter dimension grows to match the longer one first. If the parent clamps that
            // growth, the longer dimension is then shrunk to the reached size; for example, width
            // 30 and height 20 with room for only 4 gives height 24, then width 24.
            if (item.ItemHeight < item.ItemWidth)
            {
                SetHeight(item, item.ItemWidth, useTop);
                if (item.ItemWidth != item.ItemHeight)
                {
                    SetWidth(item, item.ItemHeight, useLeft);
                }
            }
            else
            {
                SetWidth(item, item.ItemHeight, useLeft);
                if (item.ItemWidth != item.ItemHeight)
                {
                    SetHeight(item, item.ItemWidth, useTop);
                }
            }
        }

        private static bool CanBeAdjustedEvenly(RectangularYResizeType yType, RectangularXResizeType xType)
        {
            return yType != RectangularYResizeType.None
                && xType != RectangularXResizeType.None;
        }

        private static void SetWidth(IBox item, double newItemWidth, bool useLeft = false)
        {
            // Sizes below NormalMinLength, truncated to int, are raised to that floor before the
            // delta is computed.
            if (newItemWidth < (int)NormalMinLength)
            {
                newItemWidth = (int)NormalMinLength;
            }

            // A growing Left edge must move left, so the delta is negated. The clamp uses the
            // parent box directly, with no margin.
            var delta = newItemWidth - item.ItemWidth;
            if (useLeft)
            {
                delta = GetValidResizeHorizontalDelta(
                    item,
                    RectangularXResizeType.Left,
                    -delta,
                    item.GetParent());
                ApplyDelta(item, RectangularXResizeType.Left, RectangularYResizeType.None, new PointD(delta, 0));
            }
            else
            {
                delta = GetValidResizeHorizontalDelta(
                    item,
                    RectangularXResizeType.Right,
                    delta,
                    item.GetParent());
                ApplyDelta(item, RectangularXResizeType.Right, RectangularYResizeType.None, new PointD(delta, 0));
            }
        }

        private static void SetHeight(IBox item, double newItemHeight, bool useTop = false)
        {
            if (newItemHeight < (int)NormalMinLength)
            {
                newItemHeight = (int)NormalMinLength;
            }

            // Vertical counterpart of SetWidth: Top receives the negated delta, Bottom the plain
            // one, both clamped to the parent.
            var delta = newItemHeight - item.ItemHeight;
            if (useTop)
            {
                delta = GetValidResizeVerticalDelta(
                    item,
                    RectangularYResizeType.Top,
                    -delta,
                    item.GetParent());
                ApplyDelta(item, RectangularXResizeType.None, RectangularYResizeType.Top, new PointD(0, delta));
            }
            else
            {
                delta = GetValidResizeVerticalDelta(
                    item,
                    RectangularYResizeType.Bottom,
                    delta,
                    item.GetParent());
                ApplyDelta(item, RectangularXResizeType.None, RectangularYResizeType.Bottom, new PointD(0, delta));
            }
        }

        /// <summary>
        /// This is an extension shortcut for the BoundingBox constructor that takes a box and a
        /// margin; the outer limits call it with a negated margin.
        /// </summary>
        private static BoundingBox GetLimitsWithMargin(this IBox box, double margin)
        {
            return new BoundingBox(box, margin);
        }
    }
}
