/*
 * Base for the vision result records. It holds area, perimeter, rotation and an integer centre,
 * and gives subclasses shared moving, rounding, rotation folding and export as named columns.
 * Subclasses override Center when they keep related points in step, and they use ApplyOffset to
 * shift those points by the change in one of them. The copy constructor's addCenter flag lets such
 * subclasses skip the centre copy and set their own fields.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Vision.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
    public abstract class ShapeInfoBase : IShapeInfo
    {
        protected const string AreaColumnName = "Area";
        protected const string PerimeterColumnName = "Perimeter";
        protected const string CenterColumnName = "Center";
        protected const string CenterXColumnName = "Center X";
        protected const string CenterYColumnName = "Center Y";
        protected const string RotationColumnName = "Rotation";


        public double Area { get; protected set; }

        public double Perimeter { get; protected set; }

        public double Rotation { get; protected set; }

        public virtual Point Center { get; protected set; }

        public virtual bool NeedsOffsetUpdate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Without a centre, Center is not assigned and keeps the default (0,0). Because Center is
        /// virtual, passing one runs a subclass setter before the subclass constructor body.
        /// </summary>
        public ShapeInfoBase(double area, double perimeter, double rotation, Point? center = null)
        {
            Area = area;
            Perimeter = perimeter;
            Rotation = rotation;

            if (center.HasValue)
            {
                Center = center.Value;
            }
        }

        public ShapeInfoBase(ShapeInfoBase shape, bool addCenter = true)
        {
            Area = shape.Area;
            Perimeter = shape.Perimeter;
            Rotation = shape.Rotation;

            if (addCenter == true)
            {
                Center = shape.Center;
            }
        }

        public void SetCustomArea(double area)
        {
            Area = area;
        }

        public void SetCustomPerimeter(double perimeter)
        {
            Perimeter = perimeter;
        }

        /// <summary>
        /// Folds rotation by a quarter turn. With negatives disallowed, a negative angle gains 90
        /// and returns at once, so -30 becomes 60. Otherwise an angle above 45 loses 90, so 60
        /// becomes -30.
        /// </summary>
        public void EnsureRotationFormat(bool isNegativeAllowed)
        {
            if (!isNegativeAllowed && Rotation < 0)
            {
                Rotation += 90;
                return;
            }

            if (Rotation > 45)
            {
                Rotation -= 90;
            }
        }

        public virtual IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>()
            {
                new RowColumnValue(AreaColumnName, Area),
                new RowColumnValue(PerimeterColumnName, Perimeter),
                new RowColumnValue(CenterColumnName, Center),
                new RowColumnValue(CenterXColumnName, Center.X),
                new RowColumnValue(CenterYColumnName, Center.Y),
                new RowColumnValue(RotationColumnName, Rotation)
            };

            return columnizableValues;
        }

        /// <summary>
        /// Goes through the virtual Center setter, so subclasses that tie other points to the
        /// centre move them too.
        /// </summary>
        public virtual void AddOffset(Point offset)
        {
            var x = Center.X + offset.X;
            var y = Center.Y + offset.Y;

            Center = new Point(x, y);
        }

        /// <summary>
        /// Only the three doubles are rounded; Center is already whole pixels.
        /// </summary>
        public virtual void ApplyRound(int decimals)
        {
            Perimeter = System.Math.Round(Perimeter, decimals);
            Area = System.Math.Round(Area, decimals);
            Rotation = System.Math.Round(Rotation, decimals);
        }

        public abstract object Clone();

        /// <summary>
        /// Returns pointToOffset moved by the change from currentPoint to newPoint. For example,
        /// current (2,2), new (5,1) and point (10,10) give (13,9). A zero change returns the point
        /// unchanged.
        /// </summary>
        protected static Point ApplyOffset(Point newPoint, Point currentPoint, Point pointToOffset)
        {
            var diffX = newPoint.X - currentPoint.X;
            var diffY = newPoint.Y - currentPoint.Y;

            if (diffX == 0 && diffY == 0)
            {
                return pointToOffset;
            }

            var x = pointToOffset.X + diffX;
            var y = pointToOffset.Y + diffY;

            return new Point(x, y);
        }
    }
}
