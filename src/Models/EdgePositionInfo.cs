/*
 * Records a detected edge as a one-dimensional position along an image projection, plus the edge's
 * value, on a shape base with zero area, perimeter and rotation. Offsets move the position along
 * the projection's axis as well as the base centre. Only position and value are exported as
 * columns.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Core.Edges;
using GALMEZA.Vision.Interfaces.Edges;

using static GALMEZA.Vision.Interfaces.Edges.EdgeParameters;

namespace GALMEZA.Vision.Core.Models
{
    public class EdgePositionInfo : ShapeInfoBase
    {
        public ImageProjection Projection { get; protected set; }

        public double Position { get; protected set; }

        public double Value { get; protected set; }

        /// <summary>
        /// Takes the edge's adjusted position; no centre is passed to the base, so Center keeps the
        /// default (0,0).
        /// </summary>
        public EdgePositionInfo(DetectedEdge edge)
            : base(0, 0, 0)
        {
            Projection = edge.Projection;
            Position = edge.AdjustedPosition;
            Value = edge.Value;
        }

        public EdgePositionInfo(EdgePositionInfo basedOn)
            : base(basedOn, true)
        {
            Projection = basedOn.Projection;
            Position = basedOn.Position;
            Value = basedOn.Value;
        }

        public override object Clone()
        {
            return new EdgePositionInfo(this);
        }

        public override void AddOffset(Point offset)
        {
            // Only one offset component applies: a horizontal projection moves along X, and any
            // other along Y. For example, Position 12 with offset (5, 3) becomes 17 when
            // horizontal and 15 otherwise.
            Position += Projection == ImageProjection.Horizontal ? offset.X : offset.Y;

            base.AddOffset(offset);
        }

        public override void ApplyRound(int decimals)
        {
            Position = System.Math.Round(Position, decimals);

            base.ApplyRound(decimals);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>()
            {
                new RowColumnValue("Position", Position),
                new RowColumnValue("Value", Value)
            };

            return columnizableValues;
        }
    }
}
