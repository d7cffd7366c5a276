namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// How a processor cuts its ROIs out of the source image and whether it also cuts a template out
/// of the reference image.
/// </summary>
public enum ReferenceCropMode
{
    /// <summary>Each ROI is cut out of the source at its position moved by the model's ROI offset; no template.</summary>
    None,

    /// <summary>Each ROI is cut out of the source at its declared position, without the model's ROI offset; no template.</summary>
    OriginalImage,

    /// <summary>
    /// As <see cref="None"/>, and a template is cut out of the reference image at the ROI's template zone
    /// (the internal zone of a dual ROI), to be searched for in the source ROI.
    /// </summary>
    UseOffset,

    /// <summary>As <see cref="None"/>, and a template is cut out of the reference image at the same ROI.</summary>
    LocatedReference
}
