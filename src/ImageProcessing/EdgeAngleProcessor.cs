/*
 * Measures the angle of the straight line through two edges, each found in its own region of
 * interest, and judges that angle against a configured range. For each region,
 * RunEdgeProcessPerRoi keeps only the first found edge, optionally draws it on the region image,
 * moves it into full-image coordinates and wraps it in the nested EdgeProcessResult.
 * MergeRoiResults then gathers the edges from those per-region results, requires exactly two, and
 * builds a line through one point per edge. It optionally draws that line across the whole image
 * and returns a range result holding the negated, rounded slope angle checked against MinAngle and
 * MaxAngle.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.ImageProcessing.VisionObjects;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
    /// <summary>
    /// Defines the <see cref="EdgeAngleProcessor" />.
    /// </summary>
    [SupportedOSPlatform("Windows")]
    public class EdgeAngleProcessor : EdgeProcessorBase<EdgeAngleParameters>
    {
        #region Fields

        /// <summary>
        /// Defines the RoundingDecimals.
        /// </summary>
        public const Int32 RoundingDecimals = 5;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// Gets the ExplicitDataOutsideRoiCondition.
        /// </summary>
        public override DataOutsideRoiCondition? ExplicitDataOutsideRoiCondition =>
            DataOutsideRoiCondition.FullSize;

        /// <inheritdoc />
        public override Boolean IsObjectManagerRequired => false;

        /// <inheritdoc />
        public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

        /// <inheritdoc />
        public override Boolean PreserveObjectIndexProperty => true;

        /// <inheritdoc />
        public override Boolean IsSingleRoiProcess => false;

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// The MergeRoiResults.
        /// </summary>
        /// <param name="procResults">The procResults<see cref="ICollection{IProcessResult}"/>.</param>
        /// <param name="processModel">The processModel<see cref="IProcessModel"/>.</param>
        /// <param name="parameters">The parameters<see cref="EdgeAngleParameters"/>.</param>
        /// <param name="resImage">The resImage<see cref="Image{Bgr, Byte}"/>.</param>
        /// <param name="visionObjects">The visionObjects<see cref="List{VisionObject}"/>.</param>
        /// <returns>The <see cref="IProcessResult"/>.</returns>
        protected override IProcessResult MergeRoiResults(ICollection<IProcessResult> procResults, IProcessModel processModel, EdgeAngleParameters parameters, Image<Bgr, Byte> resImage, List<VisionObject> visionObjects)
        {
            // Only nested EdgeProcessResult entries with a non-null edge count, so a region where
            // no edge was found drops out and two regions with one miss end up here with a single
            // edge.
            IReadOnlyList<DetectedEdge> edges = SelectDetectedEdges(procResults);
            if (edges.Count < 2)
                return GetErrorProcessResult("At least two edges are needed.", resImage, visionObjects);

            // More than two edges happens when three or more regions each found an edge; no pair
            // is chosen among them.
            if (edges.Count > 2)
                return GetErrorProcessResult("Cannot process more than two edges.", resImage, visionObjects);

            // The edges keep the enumeration order of procResults, so the first point of the line
            // comes from the first region result that holds an edge.
            DetectedEdge firstEdge = edges[0];
            DetectedEdge secondEdge = edges[1];
            // DrawEdgeSlope draws on a clone, so when drawing is enabled auxImage is replaced by a
            // new Mat instead of being drawn into.
            Mat auxImage = resImage.Mat;

            // Both edges were already offset by their region location in RunEdgeProcessPerRoi, so
            // the line is built in full-image coordinates and can be drawn straight onto
            // resImage's size.
            LineDefinition lineDefinition = GetLine(firstEdge, secondEdge);
            if (parameters.DrawEdges)
                auxImage = DrawEdgeSlope(auxImage, lineDefinition, parameters.LineThickness, parameters.LineColor);

            // The slope angle is negated before it is reported, so MinAngle and MaxAngle are
            // compared with the opposite sign of what GetSlopeAngle returns.
            Double detectedAngle = -lineDefinition.GetSlopeAngle(true);
            // Rounding to RoundingDecimals (5) places happens before the range check and the
            // details text, so for example 12.3456789 becomes 12.34568 in both.
            detectedAngle = Math.Round(detectedAngle, EdgeAngleProcessor.RoundingDecimals);

            Double angleMin = parameters.MinAngle;
            Double angleMax = parameters.MaxAngle;
            String resultDetails = $"Angle detected: {detectedAngle}ª";

            // Passing tryShareData false gives the result image its own pixel data apart from
            // auxImage.
            return new ProcessRangeResult<Double>(this.ProcessType, auxImage.ToImage<Bgr, Byte>(tryShareData: false), angleMin, angleMax, detectedAngle, visionObjects, resultDetails);
        }

        /// <summary>
        /// Gets the LineDefinition.
        /// </summary>
        /// <param name="firstEdge">The firstEdge<see cref="DetectedEdge"/>.</param>
        /// <param name="secondEdge">The secondEdge<see cref="DetectedEdge"/>.</param>
        /// <returns>The <see cref="LineDefinition"/>.</returns>
        private static LineDefinition GetLine(DetectedEdge firstEdge, DetectedEdge secondEdge)
        {
            // AdjustedPosition is the coordinate along the edge's projection axis and
            // SecondAxisPosition the coordinate on the other axis; GetEdgePoint maps the pair onto
            // X and Y.
            Double edge1Pos = firstEdge.AdjustedPosition;
            Double edge2Pos = secondEdge.AdjustedPosition;
            Double edge1SecondPos = firstEdge.SecondAxisPosition;
            Double edge2SecondPos = secondEdge.SecondAxisPosition;

            PointD firstPoint = EdgeAngleProcessor.GetEdgePoint(edge1Pos, edge1SecondPos, firstEdge.Projection);
            PointD secondPoint = EdgeAngleProcessor.GetEdgePoint(edge2Pos, edge2SecondPos, secondEdge.Projection);

            return new LineDefinition(firstPoint, secondPoint);
        }

        /// <summary>
        /// The GetEdgePoint.
        /// </summary>
        /// <param name="edgePosition">The edgePosition<see cref="Double"/>.</param>
        /// <param name="secondAxisPosition">The secondAxisPosition<see cref="Double"/>.</param>
        /// <param name="projection">The projection<see cref="ImageProjection"/>.</param>
        /// <returns>The <see cref="PointD"/>.</returns>
        private static PointD GetEdgePoint(Double edgePosition, Double secondAxisPosition, ImageProjection projection)
        {
            // For a Horizontal projection the edge position is X and the second-axis position is
            // Y; for Vertical it is the reverse, so position 40 with second-axis 15 gives (40, 15)
            // or (15, 40). Any other projection value uses the second-axis position for both.
            Double xPos = projection == ImageProjection.Horizontal ? edgePosition : secondAxisPosition;
            Double yPos = projection == ImageProjection.Vertical ? edgePosition : secondAxisPosition;
            return new PointD(xPos, yPos);
        }

        /// <summary>
        /// The SelectDetectedEdges.
        /// </summary>
        /// <param name="procResults">The procResults<see cref="ICollection{IProcessResult}"/>.</param>
        /// <returns>The <see cref="IReadOnlyList{DetectedEdge}"/>.</returns>
        private static IReadOnlyList<DetectedEdge> SelectDetectedEdges(ICollection<IProcessResult> procResults)
        {
            // Results of other types and results whose edge is null are skipped, so the returned
            // list holds only real edges.
            List<DetectedEdge> edges = new List<DetectedEdge>();
            foreach (IProcessResult process in procResults)
            {
                if (process is not EdgeProcessResult edgeResult)
                    continue;

                DetectedEdge? detEdge = edgeResult.Edge;
                if (detEdge != null)
                    edges.Add(detEdge);
            }
            return edges;
        }

        #endregion Protected Methods

        #region Public Methods

        /// <inheritdoc />
        public override EdgeProcessResultData RunEdgeProcessPerRoi(RoiProcessingInput<Bgr, Byte> roiInput, EdgeAngleParameters parameters, ProjectedEdgesData edgesData)
        {
            Image<Bgr, Byte> sourceRoi = roiInput.SourceModel.Image;
            Mat auxImage = sourceRoi.Mat;

            // Only the first found edge in the region is used; further edges are ignored and an
            // empty list gives null.
            DetectedEdge? detEdge = edgesData.FoundEdges.Count > 0 ? edgesData.FoundEdges[0] : null;
            // Drawing happens before the offset because the image is region-sized and the edge is
            // still in region coordinates; without drawing the Mat is cloned so the result image
            // does not reuse the source Mat.
            Mat image = parameters.DrawEdges ? DrawEdge(auxImage, detEdge, parameters.LineThickness, parameters.EdgeColor) : auxImage.Clone();
            // The offset moves the edge into full-image coordinates for MergeRoiResults; a null
            // edge stays null.
            detEdge = detEdge?.GetOffsetedEdge(roiInput.SourceRoiLocation);

            // The result stores the offset edge, and its Judge passes only when an edge was found.
            EdgeAngleProcessor.EdgeProcessResult procResult = new EdgeAngleProcessor.EdgeProcessResult(this.ProcessType, image.ToImage<Bgr, Byte>(false), detEdge);
            List<DetectedEdge> edges = new List<DetectedEdge>();
            if (detEdge != null)
                edges.Add(detEdge);

            // The edges list holds zero or one edge, matching whether this region found one.
            return new EdgeProcessResultData(procResult, edges, new List<VisionObject>());
        }

        /// <summary>
        /// The DrawEdge.
        /// </summary>
        /// <param name="source">The source<see cref="Mat"/>.</param>
        /// <param name="foundEdge">The foundEdge<see cref="DetectedEdge"/>.</param>
        /// <param name="lineThickness">The lineThickness<see cref="Int32"/>.</param>
        /// <param name="edgeColor">The edgeColor<see cref="Color"/>.</param>
        private static Mat DrawEdge(Mat source, DetectedEdge? foundEdge, Int32 lineThickness, Color edgeColor)
        {
            // A missing edge is not drawn.
            List<DetectedEdge> foundEdges = foundEdge == null ? new List<DetectedEdge>() : new List<DetectedEdge> { foundEdge };
            return GALMEZAImaging.DrawGenericEdges<DetectedEdge>(source, foundEdges, edgeColor, lineThickness, false);
        }

        /// <summary>
        /// The DrawEdgeSlope.
        /// </summary>
        /// <param name="source">The source<see cref="Mat"/>.</param>
        /// <param name="lineDefinition">The lineDefinition<see cref="LineDefinition"/>.</param>
        /// <param name="lineThickness">The lineThickness<see cref="Int32"/>.</param>
        /// <param name="edgeColor">The edgeColor<see cref="Color"/>.</param>
        /// <returns>The <see cref="Mat"/>.</returns>
        private static Mat DrawEdgeSlope(Mat source, LineDefinition lineDefinition, Int32 lineThickness, Color edgeColor)
        {
            // Cloning keeps the source unchanged; the line spans the whole image, not just the
            // segment between the two edge points.
            Mat image = source.Clone();
            (Point firstPoint, Point secondPoint) = GetPoints(lineDefinition, source.Size);

            GALMEZAImaging.DrawLine(ref image, firstPoint, secondPoint, edgeColor, lineThickness);
            return image;
        }

        /// <summary>
        /// The GetPoints.
        /// </summary>
        /// <param name="lineDefinition">The lineDefinition<see cref="LineDefinition"/>.</param>
        /// <param name="size">The size<see cref="Size"/>.</param>
        /// <returns>The <see cref="(Point firstPoint, Point secondPoint)"/>.</returns>
        private static (Point firstPoint, Point secondPoint) GetPoints(LineDefinition lineDefinition, Size size)
        {
            PointD firstPoint;
            PointD secondPoint;
            // Steep lines (slope above 1) are sampled at the top and bottom rows, other lines at
            // the left and right columns, so a slope of 2 on a 640x480 image gives end points at y
            // = 0 and y = 480.
            if (lineDefinition.Slope > 1) // Draw vertically
            {
                firstPoint = new PointD(lineDefinition.GetXValue(0), 0);
                secondPoint = new PointD(lineDefinition.GetXValue(size.Height), size.Height);
            }
            else // Draw horizontally
            {
                firstPoint = new PointD(0, lineDefinition.GetYValue(0));
                secondPoint = new PointD(size.Width, lineDefinition.GetYValue(size.Width));
            }

            // Coordinates are rounded to the nearest whole pixel, e.g. 12.6 becomes 13, because
            // the drawing call takes integer points.
            Point firstInt32Point = new Point((Int32)Math.Round(firstPoint.X), (Int32)Math.Round(firstPoint.Y));
            Point secondInt32Point = new Point((Int32)Math.Round(secondPoint.X), (Int32)Math.Round(secondPoint.Y));

            return (firstInt32Point, secondInt32Point);
        }

        #endregion Public Methods

        /// <inheritdoc />
        private class EdgeProcessResult : ProcessResultBase
        {
            #region Public Properties

            /// <inheritdoc />
            public override JudgementType JudgeType => JudgementType.Shape;

            /// <summary>
            /// Gets the Edge.
            /// </summary>
            public DetectedEdge? Edge { get; }

            #endregion Public Properties

            #region Public Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="EdgeProcessResult"/> class.
            /// </summary>
            /// <param name="processType">Defines the processType.</param>
            /// <param name="image">Defines the image.</param>
            /// <param name="edge">Defines the edge.</param>
            public EdgeProcessResult(ProcessType processType, Image<Bgr, Byte> image, DetectedEdge? edge)
                : base(processType, image)
            {
                // The edge is null when the region found none, and Judge and DetailedJudge depend
                // on that.
                this.Edge = edge;
            }

            #endregion Public Constructors

            #region Public Methods

            /// <inheritdoc />
            public override VisionJudgeResult DetailedJudge()
            {
                // The result passes only when an edge is present, and the edge is attached as
                // judge data only in that case.
                Boolean res = this.Judge();

                VisionJudgeResult detRes = new VisionJudgeResult(res, "Found edge: " + (res ? "Yes" : "No"));

                if (res)
                    detRes.Data = this.Edge;

                return detRes;
            }

            /// <inheritdoc />
            public override Boolean Judge() => this.Edge != null;

            #endregion Public Methods
        }
    }
}
