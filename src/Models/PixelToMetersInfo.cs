/*
 * Carries a single pixel-to-meters conversion value as a shape record with zero area, perimeter
 * and rotation; cloning copies it with the base fields, and it is exported as one column.
 */
using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class PixelToMetersInfo : ShapeInfoBase
    {
        public double Value { get; protected set; }

        public PixelToMetersInfo(double value)
            : base(0, 0, 0)
        {
            Value = value;
        }

        public PixelToMetersInfo(PixelToMetersInfo basedOn)
            : base(basedOn, true)
        {
            Value = basedOn.Value;
        }

        public override object Clone()
        {
            return new PixelToMetersInfo(this);
        }

        /// <summary>
        /// Base columns are not included.
        /// </summary>
        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>() { new RowColumnValue("Pixel to meters", Value) };

            return columnizableValues;
        }
    }
}
