using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing.Helpers;

/// <summary>
/// Handles the required operations for finding the center line of
/// a source image by using <see cref="GALMEZAImaging.DetectLinesProbabilistic"/>.
/// </summary>
/// <typeparam name="TColor">The type of color of the image.</typeparam>
/// <typeparam name="TDepth">The type of depth of the bits of the image.</typeparam>
[SupportedOSPlatform("windows")]
public class HoughCenterLineDetector<TColor, TDepth> where TColor : struct, IColor where TDepth : new()
{
    /// <summary>
    /// The source image to find the center line of.
    /// </summary>
    public Image<TColor, TDepth> Source { get; }

    /// <summary>
    /// The Hough modified transform parameters.
    /// </summary>
    public IHoughLinesParameters Parameters { get; }

    /// <summary>
    /// Gets the resulting segment line, after performing the computation.
    /// </summary>
    public LineSegment2D LineResult { get; private set; }

    /// <summary>
    /// Gets the resulting image after performing the computation.
    /// </summary>
    public Image<TColor, TDepth> ResultImage { get; private set; }

    /// <summary>
    /// Initializes a new instance of a <see cref="HoughCenterLineDetector{TColor,TDepth}"/>.
    /// </summary>
    /// <param name="source">The source image to find the center line of.</param>
    /// <param name="parameters">The Hough modified transform parameters.</param>
    public HoughCenterLineDetector(Image<TColor, TDepth> source, IHoughLinesParameters parameters)
    {
        Source = source;
        Parameters = parameters;
    }

    /// <summary>
    /// Executes the logic to find the center line of the source image.
    /// </summary>
    public void ComputeCenterLine()
    {
        // LineResult and ResultImage stay unset until this method runs.
        LineResult = RetrieveCenterLine(Source, Parameters, out Image<TColor, TDepth> result);
        ResultImage = result;
    }

    /// <summary>
    /// The probabilistic Hough settings are passed through unchanged; their ranges are not checked
    /// here.
    /// </summary>
    private static LineSegment2D RetrieveCenterLine(Image<TColor, TDepth> source, IHoughLinesParameters parameters, out Image<TColor, TDepth> result)
    {
        // Local parameters
        double rhoResolution = parameters.RhoResolution, thetaResolution = parameters.ThetaResolution;
        int intersectionThreshold = parameters.IntersectionsThreshold;
        int minLineLength = parameters.MinLineLength;
        int maxGapBetweenLines = parameters.MaxGapBetweenLines;

        // Retrieve the lines detected in the images
        GALMEZAImaging.DetectLinesProbabilistic(source.Mat, Color.Red, out List<VisionObject> lines, rhoResolution, thetaResolution, intersectionThreshold, minLineLength, maxGapBetweenLines);

        // Find the center line between all of them
        return CenterLineUtilities.GetCenterLine(source, out result, lines);
    }
}
