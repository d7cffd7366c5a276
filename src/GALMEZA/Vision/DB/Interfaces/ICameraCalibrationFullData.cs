namespace GALMEZA.Vision.DB.Interfaces;

/// <summary>
/// A camera calibration: its matrix, its distortion coefficients and the capture context in which
/// the calibration images were taken.
/// </summary>
public interface ICameraCalibrationFullData : ICameraCalibrationMatrix, ICameraDistortionCoefficients, ICameraCaptureContext
{
    /// <summary>
    /// Free scaling parameter (0..1) for the new camera matrix when undistorting, or null to keep
    /// the calibration matrix.
    /// </summary>
    double? Alpha { get; }
}
