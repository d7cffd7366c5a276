using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Utilities.ROI;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing.Helpers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Exceptions;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Provides a base class for processing images to detect and analyze pointers using Hough line transformations. Implements
/// logic for identifying lines, calculating their properties, and integrating results into vision object containers for
/// further analysis. Supports generic parameterization for flexible processing scenarios.
/// </summary>
/// <typeparam name="THoughLinesParameters">
/// The type of parameters used for Hough line transformation, which must implement <see cref="IHoughLinesParameters"/>
/// and have a public constructor.
/// </typeparam>
[SupportedOSPlatform("Windows")]
public abstract class PointerProcessorBase<THoughLinesParameters> : RoiUnseparableImageProcessorBase<THoughLinesParameters> where THoughLinesParameters : IHoughLinesParameters, IVisionProcessParameters, new()
{
    /// <summary>
    /// Gets the name used to label the detected pointer line within the vision system.
    /// </summary>
    public abstract string LineName { get; }
    public override bool IsObjectManagerRequired => false;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.OriginalImage;

    /// <summary>
    /// Detects and extracts the pointer center line from the specified image region using Hough line detection.
    /// </summary>
    /// <param name="parameters">The parameters used to configure the Hough line detection algorithm.</param>
    /// <param name="pointerRoi">The region of interest defining the area within the image to analyze for the pointer line.</param>
    /// <param name="pointerRoiImg">The cropped image corresponding to the specified region of interest.</param>
    /// <param name="pointerLine">When the method returns, contains the detected pointer center line as a <see cref="LineSegment2D"/>.</param>
    /// <param name="visionObjectContainer">When the method returns, contains a <see cref="VisionObjectSet"/> with vision objects representing the detected line.</param>
    /// <returns>
    /// An <see cref="Image{TColor, TDepth}"/> containing the processed image with the detected line highlighted.
    /// </returns>
    protected Image<Bgr, byte> GetCenterLine(IHoughLinesParameters parameters, IRoiDefinition pointerRoi, Image<Bgr, byte> pointerRoiImg, out LineSegment2D pointerLine, out VisionObjectSet visionObjectContainer)
    {
        var pointerCenterLineHough = new HoughCenterLineDetector<Bgr, byte>(pointerRoiImg, parameters);
        pointerCenterLineHough.ComputeCenterLine();
        var centralLine = pointerCenterLineHough.LineResult;
        VisionObject centralLineVobj = new VisionObject(0, LineName, new LineInfo(centralLine));
        // Building the set with the ROI produces offset copies, so pointerLine is reported in
        // full-image coordinates while the returned image stays ROI-local.
        visionObjectContainer = new VisionObjectSet([centralLineVobj], pointerRoi);
        // The set always holds exactly the one line created above, so the first offset object is
        // that line.
        LineInfo pointerLineInfo = visionObjectContainer.OffsetedObjects.FirstOrDefault()!.ShapeInfo as LineInfo;
        pointerLine = pointerLineInfo.ToLineSegment2D();
        return pointerCenterLineHough.ResultImage;
    }
}
