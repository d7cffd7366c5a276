using GALMEZA.Extensions;
using GALMEZA.Mathematics;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GALMEZA.Vision.Core.Extensions;

namespace GALMEZA.Vision.Core.Processing.Tracker
{
    public class CentroidTracker
    {
        private readonly Dictionary<int, ObjectTracked> TrackedObjects = [];
        private readonly int MaxFramesDisappeared;
        private int NextTrackedID;

        /// <summary>
        /// The objects being tracked, each with its ID, last centroid and frames without a match.
        /// </summary>
        public IReadOnlyCollection<ObjectTracked> Objects => TrackedObjects.Values;

        public CentroidTracker(int maxFramesDisappeared = 50)
        {
            NextTrackedID = 0;
            MaxFramesDisappeared = maxFramesDisappeared;
        }

        public void Register(IEnumerable<Point> centroids)
        {
            foreach (Point centroid in centroids)
                Register(centroid);
        }

        public void Register(Point centroid)
        {
            // IDs only increase and are never reused after deregistration.
            ObjectTracked newObject = new(NextTrackedID++, centroid, 0);

            if (TrackedObjects.ContainsKey(newObject.ID))
                throw new InvalidOperationException($"ID '{newObject.ID}' already exist");

            TrackedObjects.Add(newObject.ID, newObject);
        }

        public void Deregister(IEnumerable<int> ids)
        {
            if (ids.Any() == false)
                return;

            foreach (int id in ids)
                Deregister(id);
        }

        public void Deregister(int id)
        {
            if (TrackedObjects.ContainsKey(id) == false)
                return;

            TrackedObjects.Remove(id);
        }

        public void Update(List<Rectangle> boundingBoxes)
        {
            // With no detections every tracked object ages by one frame; an object is dropped only
            // once its count exceeds the limit, so with the default of 50 it survives 50 empty
            // frames and is removed on the 51st.
            if (boundingBoxes.Any() == false)
            {
                AgeObjects(TrackedObjects.Keys);
                return;
            }

            List<Point> inputCentroids = [];

            foreach (Rectangle box in boundingBoxes)
                inputCentroids.Add(GetCentroid(box));

            // The first non-empty frame registers every detection with a fresh ID and no matching.
            if (TrackedObjects.Any() == false)
            {
                Register(inputCentroids);
                return;
            }

            double[,] D = GetEuclideanDistances(TrackedObjects.Values.Select(x => x.Centroid), inputCentroids);

            // Rows are tracked objects, in dictionary enumeration order, and columns are input
            // centroids; rows are taken from the closest pair on, each with its nearest column.
            var rows = GetMinValuesIndicesPerRowSorted(D);
            var cols = rows.Select(row => Enumerable.Range(0, D.GetLength(1)).MinBy(col => D[row, col])).ToList();

            HashSet<int> usedRows = [];
            HashSet<int> usedCols = [];

            // Used row and column sets keep an object or a centroid from being matched twice.
            rows.IterateAction(cols, (row, col) => UpdateTrackedObject(row, col, usedRows, usedCols, inputCentroids));

            // As on an empty frame, an unmatched object ages by one frame; an unmatched centroid is
            // a new object.
            AgeObjects(TrackedObjects.Keys.Where((id, row) => usedRows.Contains(row) == false));
            Register(inputCentroids.Where((centroid, col) => usedCols.Contains(col) == false));
        }

        /// <summary>
        /// Ages each given object by one frame and drops those past the limit.
        /// </summary>
        private void AgeObjects(IEnumerable<int> ids)
        {
            List<int> disappeared = [];

            foreach (int id in ids)
            {
                ObjectTracked trackedObject = TrackedObjects[id];
                int framesDisappeared = ++trackedObject.FramesDisappeared;

                if (framesDisappeared > MaxFramesDisappeared)
                    disappeared.Add(id);
            }

            Deregister(disappeared);
        }

        private void UpdateTrackedObject(int row, int col, HashSet<int> usedRows, HashSet<int> usedCols, List<Point> inputCentroids)
        {
            if (usedRows.Contains(row) || usedCols.Contains(col))
                return;

            // Keys are listed again per call so the row index maps to the same enumeration order
            // used to build the distance matrix; rows beyond the tracked count are skipped.
            var trackedObjectIds = TrackedObjects.Keys.ToList();

            if (row >= trackedObjectIds.Count)
            {
                Console.WriteLine($"Error: row '{row}' > keys.Count '{trackedObjectIds.Count}'");
                return;
            }

            int trackedObjectID = trackedObjectIds[row];

            if (TrackedObjects.ContainsKey(trackedObjectID) == false)
            {
                Console.WriteLine($"Tracked objects does not contain key {trackedObjectID}");
                return;
            }

            ObjectTracked trackedObject = TrackedObjects.GetValueOrDefault(trackedObjectID);

            // Actualiza el centroide del objeto a la nueva posición
            trackedObject.Centroid = inputCentroids[col];
            trackedObject.FramesDisappeared = 0;

            // Marca estas filas/columnas como usadas
            usedRows.Add(row);
            usedCols.Add(col);
        }

        /// <summary>
        /// Sorts the row indices of a 2D rectangular array by the minimum value of each row.
        /// Example, if row 0 has values (5, 2, 9, 1), its minimum value used for sorting is 1.
        /// </summary>
        private static List<int> GetMinValuesIndicesPerRowSorted(double[,] D, List<int>? rowIndices = null)
        {
            int nRow = D.GetLength(0);
            int nCol = D.GetLength(1);

            int[] indices = new int[nRow];

            // A supplied index list is used only when it covers every row; otherwise the
            // zero-filled array is kept.
            if (rowIndices != null && rowIndices.Count >= nRow)
                indices = rowIndices.ToArray();

            List<double> rowValues = [];
            List<double> minValues = [];

            for (int i = 0; i < nRow; i++)
            {
                for (int j = 0; j < nCol; j++)
                    rowValues.Add(D[i, j]);

                minValues.Add(rowValues.Min());
                indices[i] = rowIndices == null ? i : indices[i];

                rowValues.Clear();
            }

            // Sorting a copy of the minima carries the indices along, so the result lists rows
            // from the smallest minimum to the largest.
            Array.Sort([.. minValues], indices);

            return [.. indices];
        }

        private static double[,] GetEuclideanDistances(IEnumerable<Point> trackedCentroids, IEnumerable<Point> inputCentroids)
        {
            int rows = trackedCentroids.Count();
            int cols = inputCentroids.Count();

            var distances = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double distance = GetEuclideanDistance(trackedCentroids.ElementAt(i), inputCentroids.ElementAt(j));
                    distances[i, j] = distance;
                }
            }

            return distances;
        }

        private static double GetEuclideanDistance(Point p1, Point p2) => GeometryUtilities.GetDistanceBetweenPoints(p1.ToFloatPoint(), p2.ToFloatPoint());

        private static Point GetCentroid(Rectangle rect)
        {
            var left = rect.X;
            var right = rect.X + rect.Width;

            var upper = rect.Y;
            var lower = rect.Y + rect.Height;

            // Integer division happens before the conversion to double, so halves truncate: a box
            // at X 3 with Width 4 gives centre 5, and X 3 Width 3 gives 4.
            double x = (left + right) / 2;
            double y = (upper + lower) / 2;

            return new Point((int)x, (int)y);
        }
    }
}
