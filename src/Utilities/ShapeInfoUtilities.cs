/*
 * Converts a sequence of System.Drawing points into a new list of PointInfo, one item per point,
 * keeping the input order.
 */
using GALMEZA.Vision.Core.Models;
using System.Drawing;
namespace GALMEZA.Vision.Core.Utilities;
public static class ShapeInfoUtilities
{
    public static List<PointInfo> ToPointInfoList(this IEnumerable<Point> points)
    {
        if (points is null)
        {
            throw new ArgumentNullException(nameof(points));
        }
        // A null sequence throws, while an empty one returns a new empty list.
        if (!points.Any())
        {
            return [];
        }
        List<PointInfo> result = [];
        foreach (Point point in points)
        {
            PointInfo pointInfo = new PointInfo(point);
            result.Add(pointInfo);
        }
        return result;
    }
}
