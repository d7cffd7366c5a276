/*
 * Converts between the integer System.Drawing Point and Size and the double-based PointD and
 * SizeD, one value at a time, as nullables and as lazy sequences, and also subtracts points.
 * Double-to-integer conversions truncate through int casts. Integer-to-double conversions are
 * exact.
 */
using System.Collections.Generic;
using System.Drawing;
using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.Core.Extensions
{
    public static class PointExtensions
    {
        /// <summary>
        /// A null input returns null; otherwise the call goes to ToIntegerPoint, so the same
        /// truncation applies.
        /// </summary>
        public static Point? ToNullableIntegerPoint(this PointD? floatPoint)
        {
            if (floatPoint == null)
            {
                return null;
            }

            return floatPoint.Value.ToIntegerPoint();
        }

        /// <summary>
        /// Each coordinate is cast to int, which truncates toward zero rather than rounding: (2.7,
        /// -2.7) becomes (2, -2).
        /// </summary>
        public static Point ToIntegerPoint(this PointD floatPoint)
        {
            return new Point
            {
                X = (int) floatPoint.X,
                Y = (int) floatPoint.Y
            };
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is converted until it is enumerated, and each
        /// enumeration converts again; a null sequence throws only when enumeration starts.
        /// </summary>
        public static IEnumerable<Point> ToIntegerPoints(this IEnumerable<PointD> floatPoints)
        {
            foreach (var point in floatPoints)
            {
                yield return point.ToIntegerPoint();
            }
        }

        public static PointD? ToNullableFloatPoint(this Point? integerPoint)
        {
            if (integerPoint == null)
            {
                return null;
            }

            return integerPoint.Value.ToFloatPoint();
        }

        /// <summary>
        /// An int converts to a double exactly, so calling ToIntegerPoint on the result gives back
        /// the original point.
        /// </summary>
        public static PointD ToFloatPoint(this Point integerPoint)
        {
            return new PointD
            {
                X = integerPoint.X,
                Y = integerPoint.Y
            };
        }

        public static IEnumerable<PointD> ToFloatPoints(this IEnumerable<Point> integerPoints)
        {
            foreach (var point in integerPoints)
            {
                yield return point.ToFloatPoint();
            }
        }

        /// <summary>
        /// The point minus another, coordinate by coordinate: the offset from
        /// <paramref name="other"/> to <paramref name="point"/>.
        /// </summary>
        public static Point Substract(this Point point, Point other)
        {
            return new Point(point.X - other.X, point.Y - other.Y);
        }
    }

    public static class SizeExtensions
    {
        /// <summary>
        /// This truncates the same way as ToIntegerPoint, so a width of 3.9 becomes 3.
        /// </summary>
        public static Size ToIntegerSize(this SizeD floatSize)
        {
            return new Size
            {
                Width = (int) floatSize.Width,
                Height = (int) floatSize.Height
            };
        }

        public static SizeD ToFloatSize(this Size integerSize)
        {
            return new SizeD
            {
                Width = integerSize.Width,
                Height = integerSize.Height
            };
        }
    }
}
