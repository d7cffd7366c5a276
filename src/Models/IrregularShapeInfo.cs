/*
 * Describes a shape with no fitted geometry by its area, perimeter, centre and mean intensity
 * value, with rotation fixed at zero. The intensity is rounded after the base values and appended
 * as an extra column after the base ones.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class IrregularShapeInfo : ShapeInfoBase
    {
        public double MeanIntensityValue { get; private set; }

        public IrregularShapeInfo(double area, double perimeter, Point center, double meanValue)
            : base(area, perimeter, 0, center)
        {
            Area = area;
            Perimeter = perimeter;
            Center = center;
            MeanIntensityValue = meanValue;
        }

        public IrregularShapeInfo(IrregularShapeInfo irregularShape)
            : base(irregularShape, true)
        {
            MeanIntensityValue = irregularShape.MeanIntensityValue;
        }

        public override object Clone()
        {
            return new IrregularShapeInfo(this);
        }

        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);

            MeanIntensityValue = System.Math.Round(MeanIntensityValue, decimals);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {

            // Starts from the base list, so the full base column set is kept and the intensity
            // comes last under the name MIV.
            var columnizableValues = new List<RowColumnValue>(base.GetColumnizableValues())
            {
                new RowColumnValue("MIV", MeanIntensityValue)
            };

            return columnizableValues;
        }
    }
}
