namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The outcome of a camera calibration.
/// </summary>
/// <param name="CalibrationType">The calibration model used.</param>
/// <param name="ValidItemsCount">Number of views that took part.</param>
/// <param name="Matrix">The camera matrix.</param>
/// <param name="DistortionCoefficients">The distortion coefficients.</param>
/// <param name="Rms">Overall RMS reprojection error, in pixels.</param>
/// <param name="MeanErrors">Reprojection error of each view.</param>
public record CameraCalibrationResult(CameraCalibrationType CalibrationType, int ValidItemsCount, CameraCalibrationMatrix Matrix,
    CameraDistortionCoefficients DistortionCoefficients, double Rms, List<double> MeanErrors);
