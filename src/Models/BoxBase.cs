/*
 * Abstract base for editable rectangular boxes that turns a resize drag into edge moves, leaving
 * storage and edge-size coupling to subclasses. ApplyResize applies the vertical delta, then the
 * horizontal one, each through a virtual per-edge hook.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.MVVM;
using GALMEZA.Vision.Core.Interfaces;

using System.Collections.Generic;

using PointD = GALMEZA.CommonModels.Geometry.PointD;

namespace GALMEZA.Vision.Core.Models
{
    public abstract class BoxBase : BindableBase, IBox
    {
        public abstract double Top { get; set; }
        public abstract double Left { get; set; }
        public abstract double ItemWidth { get; set; }
        public abstract double ItemHeight { get; set; }
        public abstract double Right { get; set; }
        public abstract double Bottom { get; set; }

        public abstract void AddOffset(double deltaVertical, double deltaHorizontal, bool applyOffsetOnChildren);

        public abstract IBox GetParent();
        public abstract bool HasChildren();
        public abstract IEnumerable<IBox> GetChildren();
        public abstract void SetParent(object parent);

        /// <summary>
        /// A zero delta on both axes returns at once. A resize type other than Top/Bottom or
        /// Left/Right leaves that axis untouched, so one call can move a single edge.
        /// </summary>
        public virtual void ApplyResize(RectangularXResizeType xType, RectangularYResizeType yType, PointD delta) {
            if (delta.Y == 0 && delta.X == 0)
                return;

            switch (yType) {
                case (RectangularYResizeType.Top):
                    AddDeltaOnTop(delta.Y);
                    break;
                case RectangularYResizeType.Bottom:
                    AddDeltaOnBottom(delta.Y);
                    break;
                default:
                    break;
            }

            switch (xType) {
                case (RectangularXResizeType.Left):
                    AddDeltaOnLeft(delta.X);
                    break;
                case RectangularXResizeType.Right:
                    AddDeltaOnRight(delta.X);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Right and Bottom moves change the size and rely on the subclass setter to move the far
        /// edge. In BoundingBox, Left 10, Right 50, width 40 plus 5 gives width 45, Right 55. Top
        /// and Left moves shift the near edge and keep the far one, so Left 10 plus 5 gives width
        /// 35.
        /// </summary>
        public virtual void AddDeltaOnRight(double delta) => ItemWidth += delta;
        public virtual void AddDeltaOnBottom(double delta) => ItemHeight += delta;
        public virtual void AddDeltaOnTop(double delta) => Top += delta;
        public virtual void AddDeltaOnLeft(double delta) => Left += delta;
        /// <summary>
        /// Midpoint of the edges: Left 0, Right 10, Top 0, Bottom 4 gives (5, 2).
        /// </summary>
        public PointD GetAbsoluteCenter() => new PointD((Left + Right) / 2, (Top + Bottom) / 2);
    }
}
