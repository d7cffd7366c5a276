/*
 * Applies a bitwise operation between the source and a second operand. The operand is either a
 * constant-colour mat of the source's size and channel count, or an image file loaded through the
 * base GetSecondImage and cropped to the ROI.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Bitwise operations with <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BitwisePreprocessor : ImagePreprocessor<BitwiseParameters>
{
    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BitwiseParameters parameters, IRoiDefinition roi = null)
    {
        var bitwiseOperationType = parameters.Operation;
        var usePixelValue = parameters.UsePixelValue;

        // NOT works on the source alone, so no second image is built or loaded for it.
        if (bitwiseOperationType == BitwiseOperation.NOT)
        {
            return GALMEZAImaging.PerformBitwiseOperation(source, bitwiseOperationType);
        }

        // The second image is disposed when the method returns, after PerformBitwiseOperation has
        // produced its result. GetSecondImage throws unless the source has 1 or 3 channels.
        using var secondImage = usePixelValue
            ? GenerateImageUsingConstantValues(source, parameters.RedValue, parameters.GreenValue, parameters.BlueValue)
            : GetSecondImage(parameters.SecondBitmapPath, source.NumberOfChannels, roi);
        return GALMEZAImaging.PerformBitwiseOperation(source, bitwiseOperationType, secondImage);
    }
}
