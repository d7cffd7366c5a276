/*
 * Wraps a detected circle as a shape record: the base class holds area, perimeter and centre, and
 * this class adds the radius and carries it through rounding, cloning and the exported columns.
 */
using System.Drawing;

using Emgu.CV.Structure;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class CircleInfo : ShapeInfoBase
    {
        public double Radius { get; set; }

        public CircleInfo(CircleInfo circle)
            : base(circle)
        {
            Radius = circle.Radius;
        }

        /// <summary>
        /// Perimeter is the circumference 2πr and rotation is fixed at zero; the float centre is
        /// truncated toward zero, so (10.9, 4.2) becomes (10, 4).
        /// </summary>
        public CircleInfo(CircleF circle)
            : base(circle.Area, (2 * System.Math.PI) * circle.Radius, 0, new Point((int)circle.Center.X, (int)circle.Center.Y))
        {
            Radius = circle.Radius;
        }

        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);

            Radius = System.Math.Round(Radius, decimals);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>(base.GetColumnizableValues())
            {
                new RowColumnValue("Radius", Radius)
            };

            return columnizableValues;
        }

        public override object Clone()
        {
            return new CircleInfo(this);
        }
    }
}
