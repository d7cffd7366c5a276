/*
 * Groups fixed minimum sizes as compile-time double constants; each is 5 except the outer radius
 * and radius-difference minimums, which are 10.
 */
namespace GALMEZA.Vision.Core.Models
{
    public static class MinROILengthDefinitions
    {
        public const double SingleRectangleMinLength = 5;
        public const double InnerRectangleMinLength = 5;
        public const double OuterRectangleMinLength = 5;
        public const double InnerRadiusMinLength = 5;
        /// <summary>
        /// Twice InnerRadiusMinLength.
        /// </summary>
        public const double OutterRadiusMinLength = 10;
        public const double PointerCoordinateMinAngle = 5;
        public const double PointerCoordinateMinRadiusDifference = 10;
    }
}
