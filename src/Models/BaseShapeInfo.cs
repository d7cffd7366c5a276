using System.Collections.Generic;
using System.Data;
using System.Drawing;
using GALMEZA.Vision.Models.Interfaces;

namespace GALMEZA.Vision.Core.Models
{

    /// <summary>
    /// Abstract class to provide the base for clacssification of Shape
    /// </summary>
    public abstract class BaseShapeInfo : IShapeInfo
    {
        /// <inheritdoc/>
        public double Area { get; set; }
        /// <inheritdoc/>
        public double Perimeter { get; set; }
        /// <inheritdoc/>
        public virtual Point Center { get; set; }
        /// <inheritdoc/>
        public double Rotation { get; set; }
        /// <inheritdoc/>
        public uint Index { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        public BaseShapeInfo()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shape">The shape to construct.</param>
        public BaseShapeInfo(BaseShapeInfo shape)
        {
            // Copies every field the base declares, so a subclass copy constructor only has to add
            // its own state. Point is a struct, so the centre is copied by value and later moves
            // of either shape do not affect the other.
            Area = shape.Area;
            Perimeter = shape.Perimeter;
            Center = shape.Center;
            Rotation = shape.Rotation;
            Index = shape.Index;
        }

        /// <summary>
        /// Shifts the coordination due to the distance of new found part from its expected position.
        /// </summary>
        /// <param name="newPoint">The new location of reference point</param>
        /// <param name="currentPoint">The current location of reference point</param>
        /// <param name="pointToOffset">The point to offset.</param>
        protected static Point ApplyOffset(Point newPoint, Point currentPoint, Point pointToOffset)
        {
            {
                // The shift is the displacement of the reference point. For example, a reference
                // expected at (100, 50) but found at (112, 47) gives (12, -3), and a point at (20,
                // 20) moves to (32, 17).
                int distanceX = newPoint.X - currentPoint.X;
                int distanceY = newPoint.Y - currentPoint.Y;

                // A zero displacement returns the input unchanged, which gives the same result as
                // the addition below.
                if (distanceX == 0 && distanceY == 0)
                {
                    return pointToOffset;
                }

                int offsetX = pointToOffset.X + distanceX;
                int offsetY = pointToOffset.Y + distanceY;

                return new Point(offsetX, offsetY);
            }
        }

        /// <inheritdoc/>
        public virtual IEnumerable<DataColumn> GetColumns()
        {
            // Column names must stay identical to the keys in GetRowValues, because the two lists
            // describe the same table columns and rows.
            var columns = new List<DataColumn>();

            columns.Add(new DataColumn("Index"));
            columns.Add(new DataColumn("Area"));
            columns.Add(new DataColumn("Perimeter"));
            columns.Add(new DataColumn("Center"));
            columns.Add(new DataColumn("Rotation"));

            return columns;
        }
        /// <inheritdoc/>
        public virtual IEnumerable<KeyValuePair<string, object>> GetRowValues()
        {
            var rowValues = new List<KeyValuePair<string, object>>();

            rowValues.Add(new KeyValuePair<string, object>("Index", Index));
            rowValues.Add(new KeyValuePair<string, object>("Area", Area));
            rowValues.Add(new KeyValuePair<string, object>("Perimeter", Perimeter));
            rowValues.Add(new KeyValuePair<string, object>("Center", Center));
            rowValues.Add(new KeyValuePair<string, object>("Rotation", Rotation));

            return rowValues;
        }

        /// <inheritdoc/>
        public abstract object Clone();
        /// <inheritdoc/>
        public abstract Rectangle ToEnclosingRectangle();

        /// <inheritdoc/>
        public virtual void AddOffset(Point offset)
        {
            // The offset is added directly to the centre, with no reference points. Subclasses
            // that hold more coordinates than Center need to override this so that the whole shape
            // moves together.
            int offsetX = Center.X + offset.X;
            int offsetY = Center.Y + offset.Y;

            Center = new Point(offsetX, offsetY);
        }
    }
}
