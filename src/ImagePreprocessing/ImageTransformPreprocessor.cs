/*
 * Flips, then rotates and scales an image as one preprocessing step, with each operation done by
 * GALMEZAImaging.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ImageTransformPreprocessor : ImagePreprocessor<ImageTransformParameters>
    {
        /// <summary>
        /// When both flip flags are set, one combined flip call is made, and the flipped image
        /// replaces source for the later steps.
        /// </summary>
        protected override Mat PreprocessImage(Mat source, ImageTransformParameters parameters, IRoiDefinition? roi = default)
        {
            // 镜像翻转（须在缩放/旋转前执行）
            if (parameters.FlipHorizontal && parameters.FlipVertical)
                source = GALMEZAImaging.ImageFlipHorizontalVertical(source);
            else if (parameters.FlipHorizontal)
                source = GALMEZAImaging.ImageFlipHorizontal(source);
            else if (parameters.FlipVertical)
                source = GALMEZAImaging.ImageFlipVertical(source);

            double scale = parameters.Scale;
            double rotationAngle = GeometryUtilities.GetFormattedAngleTo360(parameters.AngleRotation);

            // The check uses exact equality on the formatted angle and on scale. With 0 and 1 the
            // possibly flipped image returns without ImageRotation, while a scale of 1.0001 still
            // calls it.
            if (rotationAngle == 0 && scale == 1)
                return source;
            return GALMEZAImaging.ImageRotation(source,
           rotationAngle, scale,
           parameters.OutlierRedValue, parameters.OutlierGreenValue, parameters.OutlierBlueValue);
        }
    }
}
