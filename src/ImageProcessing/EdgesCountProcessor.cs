using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing.VisionObjects;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
    /// <summary>
    /// Defines the <see cref="EdgesCountProcessor" />.
    /// </summary>
    [SupportedOSPlatform("windows")]

    public class EdgesCountProcessor : EdgeProcessorBase<EdgesCountParameters>
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether IsSingleRoiProcess.
        /// </summary>
        public override Boolean IsSingleRoiProcess => true;

        /// <inheritdoc />
        public override Boolean IsObjectManagerRequired => true;

        /// <inheritdoc />
        public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

        /// <inheritdoc />
        public override Boolean PreserveObjectIndexProperty => true;

        #endregion Public Properties

        #region Public Methods

        /// <inheritdoc />
        public override EdgeProcessResultData RunEdgeProcessPerRoi(RoiProcessingInput<Bgr, Byte> roiInput, EdgesCountParameters parameters, ProjectedEdgesData edgesData)
        {
            Image<Bgr, Byte> sourceRoi = roiInput.SourceModel.Image;
            Mat image = sourceRoi.Mat;

            IProcessResult procResult = this.ProcessEdgeCount(
                source: image,
                parameters,
                edgesData: edgesData,
                roiInput: roiInput,
                visionObjects: out List<VisionObject> visionObjects);

            // The found edges are copied into a new list so later changes to that list do not
            // touch edgesData.
            return new EdgeProcessResultData(procResult, new(edgesData.FoundEdges), visionObjects);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Process the measurement of found edges, including drawing the vision objects.
        /// </summary>
        /// <param name="source">The image source.</param>
        /// <param name="parameters">The processing parameters.</param>
        /// <param name="edgesData">The found edges data.</param>
        /// <param name="roiInput">The region of interest input.</param>
        /// <param name="visionObjects">The image objects.</param>
        /// <returns>The results of the edge measurement.</returns>
        private IProcessResult ProcessEdgeCount(
            Mat source,
            EdgesCountParameters parameters,
            ProjectedEdgesData edgesData,
            RoiProcessingInput<Bgr, Byte> roiInput,
            out List<VisionObject> visionObjects)
        {
            visionObjects = new List<VisionObject>();

            Int32 minCount = parameters.MinEdgesCount;
            Int32 maxCount = parameters.MaxEdgesCount;
            // Edges are drawn, and their vision objects made, in region coordinates; the region's
            // object set moves the objects into full-image coordinates.
            IReadOnlyList<DetectedEdge> foundEdges = edgesData.FoundEdges;
            Int32 edgesCount = edgesData.FoundEdges.Count;

            Mat image = parameters.DrawEdges ?
                GALMEZAImaging.DrawGenericEdges(source, foundEdges, parameters.EdgeColor, parameters.LineThickness, false) :
                source.Clone();

            // Zero found edges gives an empty object list and a count of 0, which is still judged
            // against the range.
            for (Int32 i = 0; i < edgesCount; i++)
            {
                DetectedEdge? currentEdge = foundEdges[i];

                // Index is zero-based while the description numbers edges from 1, so index 0 reads
                // "Found Edge 1".
                VisionObject edgeVisObject = new VisionObject(
                    index: i,
                    name: $"Found Edge {i+1}",
                    new EdgePositionInfo(currentEdge));
                
                visionObjects.Add(edgeVisObject);
            }

            // The range check is inclusive or exclusive as ProcessRangeResult defines; the vision
            // objects are returned through the out parameter and not handed to the result itself.
            return new ProcessRangeResult<Int32>(this.ProcessType, image.ToImage<Bgr, Byte>(false), minCount, maxCount, edgesCount, null, $"Edge(s) found: {edgesCount}.");
        }

        #endregion Private Methods
    }
}
