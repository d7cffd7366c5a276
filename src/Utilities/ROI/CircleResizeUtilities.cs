/*
 * Sets a circle's new radius but keeps any growth inside an outer limits box. A request at or
 * below MinRadius is refused. Shrinking is taken as given. Growth is cut down to the smallest
 * space left between the item's box and the limits on any side that would be crossed. Returns true
 * only when the stored radius changes.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    public static class CircleResizeUtilities
    {
        public const double MinRadius = 10;
        public static bool ResizeCircleRadius(ICircleRoi centerCoord, IBox itemDefinition, IBox outerLimits, double newRadius)
        {
            if (newRadius <= MinRadius)
                return false;
            
            newRadius = GetNewValidRadius(centerCoord, itemDefinition, outerLimits, newRadius);
            if (centerCoord.Radius == newRadius)
                return false;
            centerCoord.Radius = newRadius;
            return true;
        }

        private static double GetNewValidRadius(ICircleRoi centerCoord, IBox itemDefinition, IBox outerLimits, double newRadius)
        {
            // Growth is measured against itemDefinition's edges and not the circle itself. Each
            // side that would cross outerLimits adds the space it has left, and the smallest of
            // these wins. Example: radius 20, requested 30, item left 5, limit left 0 gives
            // candidates 10 and 5, so the result is 25.
            var radiusDiff = newRadius - centerCoord.Radius;
            
            // Shrinking or no change skips the limit checks entirely.
            if (radiusDiff <= 0)
                return newRadius;

            var validDifferences = new List<double>() { radiusDiff };

            if (itemDefinition.Top - radiusDiff < outerLimits.Top)
                validDifferences.Add(itemDefinition.Top - outerLimits.Top);
            if (itemDefinition.Left - radiusDiff < outerLimits.Left)
                validDifferences.Add(itemDefinition.Left - outerLimits.Left);
            if (itemDefinition.Right + radiusDiff > outerLimits.Right)
                validDifferences.Add(outerLimits.Right - itemDefinition.Right);
            if (itemDefinition.Bottom + radiusDiff > outerLimits.Bottom)
                validDifferences.Add(outerLimits.Bottom - itemDefinition.Bottom);

            return centerCoord.Radius + validDifferences.Min();
        }
    }
}
