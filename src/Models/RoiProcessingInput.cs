using System.Drawing;
using Emgu.CV;
using GALMEZA.Vision.Core.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// What a ROI-separable processor receives for one ROI.
/// </summary>
/// <param name="ProcessModel">The process model being run.</param>
/// <param name="SourceModel">The preprocessed ROI cut out of the source image.</param>
/// <param name="TemplateModel">The preprocessed template cut out of the reference image, or null when the processor uses none.</param>
/// <param name="SourceRoiLocation">Location of the source ROI in the source image, to move ROI coordinates into image coordinates.</param>
/// <param name="TemplateRoiLocation">Location of the template ROI in the reference image (empty without a template).</param>
public record RoiProcessingInput<TColor, TDepth>(IProcessModel ProcessModel,
                                                 ImageRoiModel<TColor, TDepth> SourceModel,
                                                 ImageRoiModel<TColor, TDepth> TemplateModel,
                                                 Point SourceRoiLocation,
                                                 Point TemplateRoiLocation)
    where TColor : struct, IColor
    where TDepth : new();
