/*
 * Calibration models whose values equal Emgu's CalibType, so int casts convert directly.
 */
namespace GALMEZA.Vision.Core.Models;

public enum CameraCalibrationType : int
{
    Default = (int)Emgu.CV.CvEnum.CalibType.Default,
    RationalModel = (int)Emgu.CV.CvEnum.CalibType.RationalModel
}
