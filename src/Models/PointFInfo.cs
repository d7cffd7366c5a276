/*
 * Wraps a floating-point point as a shape record. The point lives in its own property while the
 * base centre is set to (0,0), so AddOffset moves the centre but not PointF.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class PointFInfo : ShapeInfoBase
    {
        public PointF PointF { get; set; }

        public PointFInfo(PointF pointF)
            : base(0, 0, 0, new Point())
        {
            PointF = pointF;
        }

        public PointFInfo(PointFInfo basedOn)
            : base(basedOn, true)
        {
            PointF = basedOn.PointF;
        }

        public override object Clone()
        {
            return new PointFInfo(this);
        }

        /// <summary>
        /// Only PointF's X and Y are exported, not the base centre.
        /// </summary>
        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>() {
                new RowColumnValue("X", PointF.X),
                new RowColumnValue("Y", PointF.Y)
            };

            return columnizableValues;
        }
    }
}
