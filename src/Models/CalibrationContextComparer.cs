using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Compares the capture context a calibration was made in with the context of the current
/// capture.
/// </summary>
/// <param name="calibrationData">The calibration, with the context it was made in.</param>
/// <param name="currentContext">The context of the current capture.</param>
public class CalibrationContextComparer(ICameraCalibrationFullData calibrationData, ICameraCaptureContext currentContext)
{
    /// <summary>
    /// The context the calibration was made in.
    /// </summary>
    public ICameraCaptureContext CalibrationContext { get; } = calibrationData;

    /// <summary>
    /// The context of the current capture.
    /// </summary>
    public ICameraCaptureContext CurrentContext { get; } = currentContext;

    /// <summary>
    /// True when the two captures differ in horizontal flip.
    /// </summary>
    public bool HasDifferentFlipX => CalibrationContext.FlipX != CurrentContext.FlipX;

    /// <summary>
    /// True when the two captures differ in vertical flip.
    /// </summary>
    public bool HasDifferentFlipY => CalibrationContext.FlipY != CurrentContext.FlipY;
}
