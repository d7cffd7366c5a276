/*
 * Holds one Y coordinate as a plain double on a shape record with zero area, perimeter and
 * rotation. It is exported as a single Y column and is not moved by AddOffset, which shifts only
 * the base centre.
 */
using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class PointYInfo : ShapeInfoBase
    {
        public double Value { get; protected set; }

        public PointYInfo(double value)
            : base(0, 0, 0)
        {
            Value = value;
        }

        public PointYInfo(PointYInfo basedOn)
            : base(basedOn, true)
        {
            Value = basedOn.Value;
        }

        public override object Clone()
        {
            return new PointYInfo(this);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>() { new RowColumnValue("Y", Value) };

            return columnizableValues;
        }
    }
}
