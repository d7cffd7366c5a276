/*
 * Holds one indexed colour result: a measured HSV, an expected HSV and a tolerance, and exports
 * them as a table row. GetColumns and GetRowValues use the same seven name strings, so a column
 * added to one must be added to the other. The tolerance is kept and rounded but is not part of
 * the row. Clone goes through the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    public class ColorInfo : ShapeInfoBase
    {
        public HSV ResultHsv { get; }
        public HSV ExpectedHsv { get; }
        public HSVtolerance Tolerance { get; }

        /// <summary>
        /// All three HSV arguments are required; a null one throws ArgumentNullException before any
        /// property is set.
        /// </summary>
        public ColorInfo(uint index, HSV resultHsv, HSV expHsv, HSVtolerance hSVtolerance) : base(index)
        {
            if(resultHsv is null)
                throw new ArgumentNullException(nameof(resultHsv));

            if(expHsv is null)
                throw new ArgumentNullException(nameof(expHsv));

            if (hSVtolerance is null)
                throw new ArgumentNullException(nameof(hSVtolerance));

            this.ResultHsv = resultHsv;
            this.ExpectedHsv = expHsv;
            this.Tolerance = hSVtolerance;
        }

        /// <summary>
        /// The HSV and tolerance references are shared with the source, not copied, so rounding
        /// either instance changes both.
        /// </summary>
        public ColorInfo(ColorInfo colorInfo) : base(colorInfo, true)
        {
            ResultHsv = colorInfo.ResultHsv;
            ExpectedHsv = colorInfo.ExpectedHsv;
            Tolerance = colorInfo.Tolerance;
        }

        /// <summary>
        /// Rounds the base data first, then each HSV object in place.
        /// </summary>
        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);
            this.ExpectedHsv.ApplyRound(decimals);
            this.ResultHsv.ApplyRound(decimals);
            this.Tolerance.ApplyRound(decimals);
        }

        /// <summary>
        /// Names must match the keys in GetRowValues.
        /// </summary>
        public override IEnumerable<DataColumn> GetColumns()
        {
            return new List<DataColumn>
            {
                new DataColumn("Index"),
                new DataColumn("Res Hue"),
                new DataColumn("Res Saturation"),
                new DataColumn("Res Value"),
                new DataColumn("Exp Hue"),
                new DataColumn("Exp Saturation"),
                new DataColumn("Exp Value")
            };
        }

        /// <summary>
        /// Pairs each value with its column name, in the order of GetColumns.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, object>> GetRowValues()
        {
            return new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("Index", Index),
                new KeyValuePair<string, object>("Res Hue", ResultHsv.Hue),
                new KeyValuePair<string, object>("Res Saturation", ResultHsv.Saturation),
                new KeyValuePair<string, object>("Res Value", ResultHsv.Value),
                new KeyValuePair<string, object>("Exp Hue", ExpectedHsv.Hue),
                new KeyValuePair<string, object>("Exp Saturation", ExpectedHsv.Saturation),
                new KeyValuePair<string, object>("Exp Value", ExpectedHsv.Value)
            };
        }

        public override object Clone() => new ColorInfo(this);

        /// <summary>
        /// Always throws InvalidOperationException, so callers must not ask a ColorInfo for a
        /// rectangle.
        /// </summary>
        public override Rectangle ToEnclosingRectangle() => throw new InvalidOperationException($"Could not get enclosing rectangle for type {typeof(ColorInfo)}");
    }
}
