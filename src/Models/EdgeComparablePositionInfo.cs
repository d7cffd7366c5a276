/*
 * Extends an edge position record with a minimum and maximum position given at construction,
 * rounds them alongside the position, and exports them around the position and peak value.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class EdgeComparablePositionInfo : EdgePositionInfo
    {
        public double MinPosition { get; protected set; }

        public double MaxPosition { get; protected set; }

        /// <summary>
        /// Returns false where the base returns true; AddOffset still shifts Position along the
        /// projection axis through the base, but it leaves both bounds unchanged.
        /// </summary>
        public override bool NeedsOffsetUpdate
        {
            get
            {
                return false;
            }
        }

        public EdgeComparablePositionInfo(DetectedEdge edge, double minPosition, double maxPosition)
            : base(edge)
        {
            MinPosition = minPosition;
            MaxPosition = maxPosition;
        }

        public EdgeComparablePositionInfo(EdgeComparablePositionInfo basedOn)
            : base(basedOn)
        {
            MinPosition = basedOn.MinPosition;
            MaxPosition = basedOn.MaxPosition;
        }

        public override object Clone()
        {
            return new EdgeComparablePositionInfo(this);
        }

        public override void AddOffset(Point offset)
        {
            base.AddOffset(offset);
        }

        public override void ApplyRound(int decimals)
        {
            MinPosition = System.Math.Round(MinPosition, decimals);
            MaxPosition = System.Math.Round(MaxPosition, decimals);

            base.ApplyRound(decimals);
        }

        /// <summary>
        /// Replaces the base columns instead of extending them, so area, perimeter, centre and
        /// rotation are not exported; the order is min, position, max, then peak value.
        /// </summary>
        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>()
            {
                new RowColumnValue("Min Position", MinPosition),
                new RowColumnValue("Position", Position),
                new RowColumnValue("Max Position", MaxPosition),
                new RowColumnValue("Peak Value", Value)
            };

            return columnizableValues;
        }
    }
}
