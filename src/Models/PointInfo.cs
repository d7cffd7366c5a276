/*
 * Represents a single integer point by storing it as the base centre, with zero area, perimeter
 * and rotation, and exports it as one Location column.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class PointInfo : ShapeInfoBase
    {
        public PointInfo(Point point)
            : base(0, 0, 0, point)
        {

        }

        public PointInfo(PointInfo basedOn)
            : base(basedOn, true)
        {
            Center = basedOn.Center;
        }

        public override object Clone()
        {
            return new PointInfo(this);
        }

        /// <summary>
        /// Base columns are replaced, so only the point itself is exported.
        /// </summary>
        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>() { new RowColumnValue("Location", Center) };

            return columnizableValues;
        }
    }
}
