using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// What an edge processor returns for one ROI: its result, the edges it used and the objects it
/// reports.
/// </summary>
/// <param name="ProcessResult">The result for the ROI.</param>
/// <param name="ValidEdges">The edges the result is based on.</param>
/// <param name="VisionObjects">The objects reported for the ROI.</param>
public record EdgeProcessResultData(IProcessResult ProcessResult, List<DetectedEdge> ValidEdges, List<VisionObject> VisionObjects);
