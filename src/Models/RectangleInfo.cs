/*
 * Describes an upright or rotated rectangle by its bounding top-left corner, centre, size and
 * integer corner points, on top of the base area, perimeter and rotation. The TopLeft and Center
 * setters keep the two points in step, so moving either shifts the other by the same difference.
 * Rotated input is reduced to its axis-aligned bounding box for TopLeft and Size, which
 * IsInsideRectangle then tests against. AddOffset moves the centre, and with it the top-left,
 * through the base call, then rebuilds the vertex list.
 */
using System.Drawing;

using Emgu.CV.Structure;

using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
    public class RectangleInfo : ShapeInfoBase, IRectangleInfo
    {
        public Size Size { get; set; }

        public List<Point> Vertices { get; set; }

        private Point _topLeft;
        public virtual Point TopLeft
        {
            get => _topLeft;
            set
            {
                if (value != _topLeft)
                {
                    // The centre is shifted using the old _topLeft before that field is
                    // overwritten. For example, moving the top-left from (10,10) to (15,8) moves
                    // centre (20,20) to (25,18).
                    _center = ApplyOffset(value, _topLeft, _center);
                    _topLeft = value;
                }
            }
        }

        private Point _center;
        public override Point Center
        {
            get => _center;
            protected set
            {
                if (value != _center)
                {
                    _topLeft = ApplyOffset(value, _center, _topLeft);
                    _center = value;
                }
            }
        }

        /// <summary>
        /// Area and perimeter come from the float width and height of the rotated rectangle, and
        /// its angle becomes the base rotation. TopLeft and Size come from the bounding box of the
        /// four corners, so for a turned rectangle Size is that box, not the rotated width and
        /// height.
        /// </summary>
        public RectangleInfo(RotatedRect rotatedRect)
            : base(rotatedRect.Size.Width * rotatedRect.Size.Height, rotatedRect.Size.Width * 2f + rotatedRect.Size.Height * 2f, rotatedRect.Angle)
        {
            _topLeft = GetTopLeft(rotatedRect.GetVertices());
            // The centre is truncated toward zero, so (12.7, 8.3) becomes (12, 8).
            _center = new Point((int)rotatedRect.Center.X, (int)rotatedRect.Center.Y);
            Vertices = GetIntegerVertices(rotatedRect);
            Size = GetSize(rotatedRect.GetVertices());
        }

        public RectangleInfo(Rectangle rectangle)
            : base(rectangle.Size.Width * rectangle.Size.Height, rectangle.Size.Width * 2 + rectangle.Size.Height * 2, 0)
        {
            _topLeft = new Point(rectangle.X, rectangle.Y);
            // Integer division puts the centre of an odd-sized rectangle toward the top-left: x 0
            // with width 5 gives centre x 2.
            _center = new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
            Size = rectangle.Size;
            Vertices = GetIntegerVertices(rectangle);
        }

        public RectangleInfo(RectangleInfo rectangleInfo)
            : base(rectangleInfo, false)
        {
            _center = rectangleInfo.Center;
            _topLeft = rectangleInfo.TopLeft;
            Size = rectangleInfo.Size;
            Vertices = rectangleInfo.Vertices;
        }

        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);
        }

        public override void AddOffset(Point offset)
        {
            // The base call goes through the overridden Center setter, which also moves _topLeft.
            // Vertices are not tied to the setters, so they are shifted here separately.
            base.AddOffset(offset);

            Vertices = GetOffsetedPoints(Vertices, offset).ToList();
        }

        public override object Clone()
        {
            return new RectangleInfo(this);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>(base.GetColumnizableValues())
            {
                new RowColumnValue("TopLeft", TopLeft)
            };

            return columnizableValues;
        }

        /// <summary>
        /// The tolerance only enlarges width and height from TopLeft, so it widens the box toward
        /// the right and bottom. Rectangle.Contains excludes the right and bottom edges: with
        /// TopLeft (0,0) and Size 10×10, it contains (9,9) but not (10,10).
        /// </summary>
        public bool IsInsideRectangle(Point point, Size? tolerance = null)
        {
            tolerance ??= new Size(0, 0);

            var toleratedSize = new Size(Size.Width + tolerance.Value.Width, Size.Height + tolerance.Value.Height);
            var rectangle = new Rectangle(TopLeft, toleratedSize);

            return rectangle.Contains(point);
        }

        /// <summary>
        /// Gives the bounding width and height in whole pixels; corners are truncated before
        /// subtracting.
        /// </summary>
        private static Size GetSize(PointF[] vertices)
        {
            var topLeft = GetTopLeft(vertices);
            var bottomRight = GetBottomRight(vertices);

            var width = bottomRight.X - topLeft.X;
            var height = bottomRight.Y - topLeft.Y;

            return new Size(width, height);
        }

        private static Point GetBottomRight(PointF[] vertices)
        {
            var right = 0;
            var bottom = 0;

            for (int i = 0; i < vertices.Length; i++)
            {
                var point = vertices[i];

                // Each coordinate is its own maximum, so a turned rectangle gives its bounding corner.
                right = Math.Max(right, (int)point.X);
                bottom = Math.Max(bottom, (int)point.Y);
            }

            return new Point(right, bottom);
        }

        private static Point GetTopLeft(PointF[] vertices)
        {
            var left = int.MaxValue;
            var top = int.MaxValue;

            for (int i = 0; i < vertices.Length; i++)
            {
                var point = vertices[i];

                // Each coordinate is its own minimum, as in GetBottomRight.
                left = Math.Min(left, (int)point.X);
                top = Math.Min(top, (int)point.Y);
            }

            return new Point(left, top);
        }

        /// <summary>
        /// Lists the corners from the location as top-left, top-right, bottom-right, bottom-left,
        /// with right and bottom at X+Width and Y+Height.
        /// </summary>
        private static List<Point> GetIntegerVertices(Rectangle rectangle)
        {
            List<Point> result = new List<Point>
            {
                rectangle.Location,
            };

            var p2Point = new Point(rectangle.Location.X + rectangle.Width, rectangle.Location.Y);
            result.Add(p2Point);

            var p3Point = new Point(rectangle.Location.X + rectangle.Width, rectangle.Location.Y + rectangle.Height);
            result.Add(p3Point);

            var p4Point = new Point(rectangle.Location.X, rectangle.Location.Y + rectangle.Height);
            result.Add(p4Point);

            return result;
        }

        /// <summary>
        /// Keeps the corner order of RotatedRect.GetVertices and truncates each coordinate toward
        /// zero.
        /// </summary>
        private static List<Point> GetIntegerVertices(RotatedRect rotatedRect)
        {
            var vertices = rotatedRect.GetVertices();
            List<Point> result = new List<Point>();

            for (int i = 0; i < vertices.Length; i++)
            {
                result.Add(new Point
                {
                    X = (int)vertices[i].X,
                    Y = (int)vertices[i].Y
                });
            }

            return result;
        }

        /// <summary>
        /// Lazily yields shifted copies; AddOffset materialises them with ToList before assigning.
        /// </summary>
        private static IEnumerable<Point> GetOffsetedPoints(List<Point> points, Point offset)
        {
            foreach (var point in points)
            {
                yield return new Point
                {
                    Y = point.Y + offset.Y,
                    X = point.X + offset.X
                };
            }
        }
    }
}
