namespace GALMEZA.Vision.DB.Interfaces;

/// <summary>
/// Lens distortion coefficients in OpenCV order (k1, k2, p1, p2, k3[, k4, k5, k6]).
/// </summary>
public interface ICameraDistortionCoefficients
{
    /// <summary>Radial coefficient k1.</summary>
    double K1 { get; }

    /// <summary>Radial coefficient k2.</summary>
    double K2 { get; }

    /// <summary>Tangential coefficient p1.</summary>
    double P1 { get; }

    /// <summary>Tangential coefficient p2.</summary>
    double P2 { get; }

    /// <summary>Radial coefficient k3.</summary>
    double K3 { get; }

    /// <summary>Rational coefficient k4, or null for the 5-coefficient model.</summary>
    double? K4 { get; }

    /// <summary>Rational coefficient k5, or null for the 5-coefficient model.</summary>
    double? K5 { get; }

    /// <summary>Rational coefficient k6, or null for the 5-coefficient model.</summary>
    double? K6 { get; }
}
