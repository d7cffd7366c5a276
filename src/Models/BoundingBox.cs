using Emgu.CV;
using Emgu.CV.Structure;

using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PointD = GALMEZA.CommonModels.Geometry.PointD;
using GALMEZA.Vision.Core.Extensions;

namespace GALMEZA.Vision.Core.Models {
    // Implements the properties required by a Bounding Box
    public class BoundingBox : BoxBase {
        /// <summary>
        /// Top, Left, Right and Bottom are stored edges, while ItemWidth and ItemHeight are derived
        /// from them. Each setter recomputes its partner, so the four edges and the two sizes stay
        /// consistent.
        /// </summary>
        private double _top;
        /// <summary>
        /// de valor do canto superior
        /// </summary>
        public override double Top {
            get => _top;
            // Setting Top keeps Bottom fixed and recomputes ItemHeight. For example, with Top 10
            // and Bottom 50, setting Top to 20 gives ItemHeight 40.
            set {
                SetProperty(ref _top, value);
                SetProperty(ref _itemHeight, _bottom - _top, nameof(ItemHeight));
            }
        }
        private double _left;
        /// <summary>
        /// de valor do lateral esquerdo 
        /// </summary>
        public override double Left {
            get => _left;
            // Setting Left keeps Right fixed and recomputes ItemWidth as Right - Left.
            set {
                SetProperty(ref _left, value);
                SetProperty(ref _itemWidth, _right - _left, nameof(ItemWidth));
            }
        }
        private double _itemWidth;

        public override double ItemWidth {
            get => _itemWidth;
            // Setting ItemWidth keeps Left fixed and moves Right. For example, Left 5 with width
            // 30 gives Right 35.
            set {
                SetProperty(ref _itemWidth, value);
                SetProperty(ref _right, _left + _itemWidth, nameof(Right));
            }
        }

        private double _itemHeight;

        public override double ItemHeight {
            get => _itemHeight;
            // Setting ItemHeight keeps Top fixed and moves Bottom to Top + ItemHeight.
            set {
                SetProperty(ref _itemHeight, value);
                SetProperty(ref _bottom, _top + _itemHeight, nameof(Bottom));
            }
        }

        private double _right;

        public override double Right {
            get => _right;
            // Setting Right keeps Left fixed and recomputes ItemWidth. Nothing stops Right from
            // going below Left, so the width can become negative.
            set {
                SetProperty(ref _right, value);
                SetProperty(ref _itemWidth, _right - _left, nameof(ItemWidth));
            }
        }
        private double _bottom;

        public override double Bottom {
            get => _bottom;
            // Setting Bottom keeps Top fixed and recomputes ItemHeight as Bottom - Top.
            set {
                SetProperty(ref _bottom, value);
                SetProperty(ref _itemHeight, _bottom - _top, nameof(ItemHeight));

            }
        }
        private IBox _parent;
        private List<IBox> _children;

        public override IBox GetParent() => _parent;

        /// <summary>
        /// A null parent throws ArgumentNullException, and an object that is not an IBox throws
        /// InvalidCastException. This method does not add the box to the parent's children.
        /// </summary>
        public override void SetParent(object parent) {
            if (parent == null)
                throw new ArgumentNullException("parent");
            var box = parent as IBox;
            if (box == null)
                throw new InvalidCastException("Could not cast parent as an IBox.");

            _parent = box;
        }

        /// <summary>
        /// This returns a copy, so callers can change the result without touching the internal
        /// list.
        /// </summary>
        public override IEnumerable<IBox> GetChildren() {
            if (_children == null || _children.Count == 0)
                return new List<IBox>();

            return _children.ToList();
        }

        public override bool HasChildren() => _children != null && _children.Count > 0;

        /// <summary>
        /// Duplicates are not checked, so the same child can be added more than once.
        /// </summary>
        public void AddChild(IBox child) {
            _children.Add(child);
        }

        public void DeleteChild(IBox child) {
            if (_children.Contains(child)) {
                _children.Remove(child);
            }
        }

        public BoundingBox() : base() {
            _children = new List<IBox>();
        }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided rectangle and </para>
        /// an (optional) margin value.
        /// </summary>
        /// <param name="rectangle">The rectangle used as a definition of Top, Bottom, Left and Right properties.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        public BoundingBox(Rectangle rectangle, double margin = 0) : this((double)rectangle.Top, (double)rectangle.Left, (double)rectangle.Right, (double)rectangle.Bottom, margin) { }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided rectangle and </para>
        /// an (optional) margin value.
        /// </summary>
        /// <param name="rectangle">The rectangle used as a definition of Top, Bottom, Left and Right properties.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        public BoundingBox(GALMEZA.CommonModels.Geometry.RectD rectangle, double margin = 0) : this(rectangle.Top, rectangle.Left, rectangle.Right, rectangle.Bottom, margin) { }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided top-left point, box size and </para>
        /// an (optional) margin value.
        /// </summary>
        /// <param name="topLeft">The point used as the Left and Top values.</param>
        /// <param name="boxSize">The size used to define the Right and Bottom values.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        public BoundingBox(PointD topLeft, SizeD boxSize, double margin = 0) {
            // Top must be set before Right and Bottom are derived from it, because Right and
            // Bottom read the just-assigned Left and Top.
            Left = topLeft.X;
            Top = topLeft.Y;
            Right = Left + boxSize.Width;
            Bottom = Top + boxSize.Height;
            // InitializeRelations runs before SetBoxMargin so that _children exists. AddMargin
            // itself does not touch the children.
            InitializeRelations();
            SetBoxMargin(margin);
        }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided points and </para>
        /// an (optional) margin value.
        ///     Left                         Right 
        /// Top  +---------------------------------------+
        ///      |                                       |
        ///      |                                       |
        ///      |                                       |
        ///      |                                       |
        /// Bottom+---------------------------------------+
        /// </summary>
        /// <param name="topLeft">The point used as the Left and Top values.</param>
        /// <param name="bottomRight">The point used as the Right and Bottom values.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        public BoundingBox(PointD topLeft, PointD bottomRight, double margin = 0) {
            Left = topLeft.X;
            Top = topLeft.Y;
            Right = bottomRight.X;
            Bottom = bottomRight.Y;
            InitializeRelations();
            SetBoxMargin(margin);
        }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided coordinates and </para>
        /// an (optional) margin value.
        ///     Left                         Right 
        /// Top  +---------------------------------------+
        ///      |                                       |
        ///      |                                       |
        ///      |                                       |
        ///      |                                       |
        /// Bottom+---------------------------------------+
        /// </summary>
        /// <param name="top">The coordinate used as the Top value.</param>
        /// <param name="left">The coordinate used as the Left value.</param>
        /// <param name="right">The coordinate used as the Right value.</param>
        /// <param name="bottom">The coordinate used as the Bottom value.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        public BoundingBox(double top, double left, double right, double bottom, double margin = 0) {
            // The edges are set in sequence, and each setter recomputes a size from the other
            // edge's current value. The size stays correct only after both edges of a pair have
            // been set.
            Top = top;
            Left = left;
            Right = right;
            Bottom = bottom;
            InitializeRelations();
            SetBoxMargin(margin);
        }

        /// <summary>
        /// <para>Initializes an instance of the GALMEZA.Vision.Core.Models.BoundingBox class, using the provided box and </para>
        /// an (optional) margin value.
        /// 
        /// This is useful when a box sharing the same coordinates are required, without the need to clone it.
        /// </summary>
        /// <param name="box">The box to be used, presumably, as a template for the new bounding box.</param>
        /// <param name="margin">(optional) The margin used for the bounding box.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public BoundingBox(IBox box, double margin = 0) {
            InitializeBox(box);
            // The parent and a copy of the source box's children list are shared. The child
            // objects themselves are the same instances, not clones.
            InitializeRelations(box);
            SetBoxMargin(margin);
        }

        private void InitializeBox(IBox box) {
            if (box == null)
                throw new ArgumentNullException(nameof(box));

            Top = box.Top;
            Left = box.Left;
            Right = box.Right;
            Bottom = box.Bottom;
        }

        private void SetBoxMargin(double margin) {
            // A zero margin skips AddMargin and the property-change notifications it would raise.
            if (margin == 0)
                return;

            AddMargin(margin);
        }

        /// <summary>
        /// Sets the relations box that want to be used. (Parent or Children)
        /// Likely used in a copying situation.
        /// 
        /// This method use <paramref name="box"/> parent and child relations. If the box is not defined as null, but it has no parent and child lists (are null) the initialization of _parent sets as its origial, which is also null.
        /// However, _children goes on a diffferent setting: By default, it copies the list of <paramref name="box"/> children.If children are not set, or are null the BoudingBox._children are set as new empty List.
        /// This process guarantees that _child values are not null, even if <paramref name="box"/> are.
        /// </summary>
        /// <param name="box"></param>
        private void InitializeRelations(IBox box = null) {
            // When box is null, _parent becomes null and _children becomes a new empty list, so
            // _children is never null after construction.
            _parent = box?.GetParent();
            _children = box?.GetChildren()?.ToList() ?? new List<IBox>();
        }

        public void ClearChildren() => _children.Clear();

        // 1--2
        // |  |
        // 3--4
        public List<PointD> GetBoundingPoints() {
            return new List<PointD>() {
                new PointD(Left,Top),
                new PointD(Right,Top),
                new PointD(Left,Bottom),
                new PointD(Right,Bottom) };
        }

        /// <summary>
        /// Only the edge on the side of the point is moved. A point already inside the box changes
        /// nothing.
        /// </summary>
        public void IncludePoint(PointD point) {
            if (point.X > Right)
                Right = point.X;
            else if (point.X < Left)
                Left = point.X;

            if (point.Y > Bottom)
                Bottom = point.Y;
            else if (point.Y < Top)
                Top = point.Y;
        }

        /// <summary>
        /// Returns a line crossing one of the four different side limits of the bounding box.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public virtual LineDefinition GetLineDefinition(RectangularSide side) {
            switch (side) {
                case RectangularSide.Top:
                    return LineDefinition.CreateHorizontalLine(this.Top);
                case RectangularSide.Left:
                    return LineDefinition.CreateVerticalLine(this.Left);
                case RectangularSide.Bottom:
                    return LineDefinition.CreateHorizontalLine(this.Bottom);
                case RectangularSide.Right:
                    return LineDefinition.CreateVerticalLine(this.Right);
                default:
                    throw new NotImplementedException($"Rectangular side {side} is not implemented.");
            }
        }

        /// <summary>
        /// <para>Applies an AddMargin call on the Top, Left, Right and Bottom points of this bounding box, respecting their nature.</para>
        /// </summary>
        /// <param name="margin">The margin to add.</param>
        public void AddMargin(double margin) {
            // A positive margin grows the box on every side. For example, a 10x10 box with margin
            // 2 becomes 14x14, and a negative margin shrinks it.
            this.Top -= margin;
            this.Left -= margin;
            this.Right += margin;
            this.Bottom += margin;
        }

        /// <summary>
        /// <para>Applies an AddMargin call on the Top, Left, Right and Bottom points of this bounding box, respecting their nature.</para>
        /// </summary>
        /// <param name="topMargin">The margin to add on the top line.</param>
        /// <param name="leftMargin">The margin to add on the left line.</param>
        /// <param name="rightMargin">The margin to add on the right line.</param>
        /// <param name="bottomMargin">The margin to add on the bottom line.</param>
        public void AddMargin(double topMargin, double leftMargin, double rightMargin, double bottomMargin) {
            // Unlike the single-value overload, these values are added directly to each edge. A
            // positive topMargin or leftMargin therefore moves that edge inward.
            this.Top += topMargin;
            this.Left += leftMargin;
            this.Right += rightMargin;
            this.Bottom += bottomMargin;
        }

        /// <summary>
        /// <para>Applies an AddMargin call on the Top, Left, Right and Bottom points of this bounding box, respecting their nature.</para>
        /// </summary>
        /// <param name="margin">The margin to add. Uses the Top, Left, Right and Bottom properties.</param>
        public void AddMargin(IBox margin) {
            // The edges of margin are used as per-side amounts, not as a position. Top and Left
            // are subtracted, while Right and Bottom are added.
            this.Top -= margin.Top;
            this.Left -= margin.Left;
            this.Right += margin.Right;
            this.Bottom += margin.Bottom;
        }

        /// <summary>
        /// This shifts the box so that its coordinates are relative to the parent's top-left
        /// corner. It throws when no parent has been set.
        /// </summary>
        public void AdaptToParentCoordSystem(bool applyOnChildren) {
            if (_parent == null)
                throw new InvalidOperationException("Parent is null");

            // For example, a parent at Top 100, Left 50 and a box at Top 120 give the box a new
            // Top of 20.
            AddOffset(-_parent.Top, -_parent.Left, applyOnChildren);
        }

        public override void AddOffset(double topOffset, double leftOffset, bool applyOnChildren) {
            // Each edge is set separately, so the size is recomputed twice and ends up unchanged.
            Top = Top + topOffset;
            Bottom = Bottom + topOffset;

            Left = Left + leftOffset;
            Right = Right + leftOffset;

            // The same offset propagates recursively through the children when applyOnChildren is
            // true.
            if (applyOnChildren)
                foreach (var item in _children)
                    item.AddOffset(topOffset, leftOffset, applyOnChildren);
        }

        /// <summary>
        /// Validates if this box is strictly inside of <paramref name="box"/> <see cref="IBox"/>
        /// by checking if the box limits are inside the limits at first sight.
        /// </summary>
        /// <param name="box">The box to check if inside.</param>
        /// <param name="inclusive">Indicates the operator to evaluate the limits.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool Contains(IBox box, bool inclusive = true) {
            if (box == null)
                throw new ArgumentNullException(nameof(box));

            if (!inclusive)
                return ContainsBoxExclusive(box);

            return ContainsBoxInclusive(box);
        }

        /// <summary>
        /// An inclusive check lets shared edges count as contained, so a box contains itself.
        /// </summary>
        private bool ContainsBoxInclusive(IBox box) {
            if (this.Top > box.Top)
                return false;
            if (this.Left > box.Left)
                return false;
            if (this.Right < box.Right)
                return false;
            if (this.Bottom < box.Bottom)
                return false;

            return true;
        }

        /// <summary>
        /// An exclusive check requires every edge to be strictly inside, so any shared edge returns
        /// false.
        /// </summary>
        private bool ContainsBoxExclusive(IBox box) {
            if (this.Top >= box.Top)
                return false;
            if (this.Left >= box.Left)
                return false;
            if (this.Right <= box.Right)
                return false;
            if (this.Bottom <= box.Bottom)
                return false;

            return true;
        }

        public BoundingBox GetIntersectionBox(IBox box) {
            // The overlap: the larger left and top edges and the smaller right and bottom edges.
            List<IBox> boxes = new List<IBox>() { this, box };
            var left = boxes.Max(b => b.Left);
            var top = boxes.Max(b => b.Top);
            var right = boxes.Min(b => b.Right);
            var bottom = boxes.Min(b => b.Bottom);

            return new BoundingBox(top, left, right, bottom);
        }

        public BoundingBox GetDifferenceBox(IBox box) {
            // Each value is the gap between this box's edge and the matching edge of box, placed
            // into the edge slots of the new box. For example, this Top 0 and box Top 5 give t =
            // 5.
            double t, l, r, b;
            t = box.Top - this.Top;
            l = box.Left - this.Left;
            r = this.Right - box.Right;
            b = this.Bottom - box.Bottom;
            return new BoundingBox(t, l, r, b);
        }

        /// <summary>
        /// The conversion to integers goes through PointD.ToIntegerPoint and SizeD.ToIntegerSize,
        /// so the rounding depends on those methods.
        /// </summary>
        public Rectangle ToRectangle() => new Rectangle(new GALMEZA.CommonModels.Geometry.PointD(Left, Top).ToIntegerPoint(), new GALMEZA.CommonModels.Geometry.SizeD(ItemWidth, ItemHeight).ToIntegerSize());
    }
}
