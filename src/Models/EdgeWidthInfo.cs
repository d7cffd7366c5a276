/*
 * Holds a measured width and a validity flag as a shape record with zero area, perimeter and
 * rotation; cloning copies both with the base fields, and only these two values are exported as
 * columns.
 */
using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class EdgeWidthInfo : ShapeInfoBase
    {
        public bool IsValid { get; protected set; }

        public double Width { get; protected set; }

        /// <summary>
        /// No centre is given, so Center keeps the default (0,0) until AddOffset moves it.
        /// </summary>
        public EdgeWidthInfo(double width, bool isValid)
            : base(0, 0, 0)
        {
            Width = width;
            IsValid = isValid;
        }

        public EdgeWidthInfo(EdgeWidthInfo basedOn)
            : base(basedOn, true)
        {
            Width = basedOn.Width;
            IsValid = basedOn.IsValid;
        }

        public override object Clone()
        {
            return new EdgeWidthInfo(this);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>()
            {
                new RowColumnValue("Width", Width),
                new RowColumnValue("IsValid", IsValid)
            };

            return columnizableValues;
        }
    }
}
