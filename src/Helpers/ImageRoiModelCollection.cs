/*
 * A list of image and ROI pairs. AddModel wraps an ROI definition and its image into an
 * ImageRoiModel and appends it, so the collection can be passed wherever ImageRoiModel sequences
 * are accepted, such as GetResultingImage.
 */
using System.Collections.Generic;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using Emgu.CV;
using Emgu.CV.CvEnum;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Helpers;

public class ImageRoiModelCollection<TColor, TDepth> : List<ImageRoiModel<TColor, TDepth>>
    where TColor : struct, IColor
    where TDepth : new()
{
    public ImageRoiModelCollection() { }

    public void AddModel(IRoiDefinition roiDefinition, Image<TColor, TDepth> image)
    {
        Add(new ImageRoiModel<TColor, TDepth>(roiDefinition, image));
    }
}
