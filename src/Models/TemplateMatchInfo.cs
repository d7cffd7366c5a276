/*
 * Records a template-matching result as the rectangle where the template matched, the best match
 * score and the acceptance threshold, both scaled to percent. The centre is not stored: it is
 * computed from the match zone, and setting it moves the zone so its centre lands there at the
 * same size. The base AddOffset therefore moves the whole zone.
 */
using System.Drawing;

using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models
{
    public class TemplateMatchInfo : ShapeInfoBase
    {
        public double Threshold { get; private set; }

        public double YieldResult { get; private set; }

        public Rectangle MatchZone { get; private set; }

        /// <summary>
        /// A score equal to the threshold counts as valid.
        /// </summary>
        public bool IsValidMatch { get => YieldResult >= Threshold; }

        public Point TopLeft { get => MatchZone.Location; }

        public override Point Center
        {
            // Integer division rounds half sizes down: a zone at x 10 with width 5 gives centre x
            // 12, and setting centre x 12 back gives left 10 again.
            get => GetRectangleCenter(MatchZone);
            protected set => MatchZone = GetNewRectangle(MatchZone, value);
        }

        public TemplateMatchInfo(Rectangle matchZone, double bestMatchValue, double thresholdValue)
            : base(matchZone.Size.Width * matchZone.Size.Height, matchZone.Size.Width * 2 + matchZone.Size.Height * 2, 0)
        {
            MatchZone = matchZone;
            // Both values are multiplied by 100, so 0.85 becomes 85, and IsValidMatch and the
            // exported columns work in percent.
            Threshold = thresholdValue * 100;
            YieldResult = bestMatchValue * 100;
        }

        public TemplateMatchInfo(TemplateMatchInfo matchInfo)
            : base(matchInfo, true)
        {
            MatchZone = matchInfo.MatchZone;
            Threshold = matchInfo.Threshold;
            YieldResult = matchInfo.YieldResult;
        }

        public override IEnumerable<RowColumnValue> GetColumnizableValues()
        {
            // The base columns already include Center X and Center Y; these add the same values
            // again as CenterX and CenterY, followed by top-left, threshold and score.
            var columnizableValues = new List<RowColumnValue>(base.GetColumnizableValues())
            {
                new RowColumnValue("CenterX", Center.X),
                new RowColumnValue("CenterY", Center.Y),
                new RowColumnValue("TopLeft", TopLeft),
                new RowColumnValue("Threshold", Threshold),
                new RowColumnValue("YieldResult", YieldResult)
            };

            return columnizableValues;
        }

        public override object Clone()
        {
            return new TemplateMatchInfo(this);
        }

        public override void ApplyRound(int decimals)
        {
            base.ApplyRound(decimals);

            YieldResult = System.Math.Round(YieldResult, decimals);
        }

        private static Point GetRectangleCenter(Rectangle rectangle)
        {
            var topLeft = rectangle.Location;
            var centerX = topLeft.X + (rectangle.Width / 2);
            var centerY = topLeft.Y + (rectangle.Height / 2);

            return new Point(centerX, centerY);
        }

        private static Rectangle GetNewRectangle(Rectangle rectangle, Point newCenter)
        {
            var left = newCenter.X - (rectangle.Width / 2);
            var top = newCenter.Y - (rectangle.Height / 2);

            var topLeft = new Point(left, top);
            var size = rectangle.Size;

            return new Rectangle(topLeft, size);
        }
    }
}
