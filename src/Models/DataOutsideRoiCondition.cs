namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// What an image keeps of the data outside its region of interest when a ROI is cut out or a
/// processed ROI is pasted back (see ImageRoiManager.GetImageCopy).
/// </summary>
public enum DataOutsideRoiCondition
{
    /// <summary>The whole image: data outside the ROI stays as it is.</summary>
    FullSize,

    /// <summary>Only the ROI: the image is cropped to the ROI's enclosing rectangle.</summary>
    RoiOnly,

    /// <summary>The whole image size, with every pixel outside the ROI set to black.</summary>
    RoiOnlyFullSize
}
