/*
 * Makes new Coordinate instances that take their position from existing ones, for a single
 * coordinate or for a whole sequence.
 */
using System.Collections.Generic;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Utilities
{
    public static class CoordinateUtilities
    {
        public static Coordinate GetCopy(Coordinate source)
        {
            Coordinate result = new Coordinate();
            result.CopyPosition(source);
            return result;
        }

        /// <summary>
        /// The sequence is read once, at call time, into a new list. A null sequence fails at the
        /// foreach.
        /// </summary>
        public static IEnumerable<Coordinate> GetListCopy(IEnumerable<Coordinate> refCoordinates)
        {
            List<Coordinate>? result = new List<Coordinate>();
            foreach (Coordinate coordinate in refCoordinates)
            {
                result.Add(GetCopy(coordinate));
            }
            return result;
        }

    }
}
