using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Lens distortion coefficients in OpenCV order; K4 to K6 are set only by the rational model.
/// </summary>
public record CameraDistortionCoefficients(double K1, double K2, double P1, double P2, double K3, double? K4, double? K5, double? K6)
    : ICameraDistortionCoefficients;
