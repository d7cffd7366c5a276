/*
 * Stores a line segment as two end points and a midpoint kept in step: setting any one of P1, P2
 * or Center shifts the other two by the same difference, so the segment moves without changing
 * shape. The points live in this class's own backing fields. Length is assigned only at
 * construction and by rounding. Exported columns are the end points, length and centre only.
 */
using System.Drawing;

using Emgu.CV.Structure;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class LineInfo : ShapeInfoBase
    {
        private Point _p1;
        public Point P1
        {
            get => _p1;
            protected set
            {
                if (value != _p1)
                {
                    // Both other points move before _p1 is overwritten, because ApplyOffset needs
                    // the old value to compute the shift. For example, moving P1 from (0,0) to
                    // (2,1) turns P2 (4,4) into (6,5).
                    _p2 = ApplyOffset(value, _p1, _p2);
                    _center = ApplyOffset(value, _p1, _center);
                    _p1 = value;
                }
            }
        }

        private Point _p2;
        public Point P2
        {
            get => _p2;
            protected set
            {
                if (value != _p2)
                {
                    _p1 = ApplyOffset(value, _p2, _p1);
                    _center = ApplyOffset(value, _p2, _center);
                    _p2 = value;
                }
            }
        }

        private Point _center;
        public override Point Center
        {
            get => _center;
            protected set
            {
                if (value != _center)
                {
                    _p1 = ApplyOffset(value, _center, _p1);
                    _p2 = ApplyOffset(value, _center, _p2);
                    _center = value;
                }
            }
        }
        public double Length { get; private set; }

        public LineInfo(LineSegment2D line)
            : base(0, 0, 0)
        {
            _p1 = line.P1;
            _p2 = line.P2;
            Length = line.Length;
            // The midpoint uses integer division, which rounds toward zero: ends (0,0) and (5,3)
            // give (2,1).
            _center = GetLineCenter(_p1, P2);
        }

        public LineInfo(LineInfo line)
            : base(line, false)
        {
            _p1 = line.P1;
            _p2 = line.P2;
            _center = line.Center;
            Length = line.Length;
        }

        public override object Clone()
        {
            return new LineInfo(this);
        }

        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);

            Length = System.Math.Round(Length, decimals);
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            var columnizableValues = new List<RowColumnValue>()
            {
                new RowColumnValue("P1", P1),
                new RowColumnValue("P2", P2),
                new RowColumnValue("Length", Length),
                new RowColumnValue(CenterColumnName, Center)
            };

            return columnizableValues;
        }

        public LineSegment2D ToLineSegment2D()
        {
            return new LineSegment2D(P1, P2);
        }

        private static Point GetLineCenter(Point p1, Point p2)
        {
            var sumX = p1.X + p2.X;
            var sumY = p1.Y + p2.Y;

            var centerX = sumX / 2;
            var centerY = sumY / 2;

            return new Point(centerX, centerY);
        }
    }
}
