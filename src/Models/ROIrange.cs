/*
 * Mutable pair of double bounds; nothing checks that MinValue stays at or below MaxValue.
 */
namespace GALMEZA.Vision.Core.Models
{
    public class ROIrange
    {
        public ROIrange(double minValue, double maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }
    }
}
