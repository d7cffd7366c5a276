namespace GALMEZA.Vision.DB.Interfaces;

/// <summary>
/// Intrinsic camera matrix: focal lengths and principal point, in pixels.
/// </summary>
public interface ICameraCalibrationMatrix
{
    /// <summary>Focal length along X.</summary>
    double Fx { get; }

    /// <summary>Focal length along Y.</summary>
    double Fy { get; }

    /// <summary>Principal point X.</summary>
    double Cx { get; }

    /// <summary>Principal point Y.</summary>
    double Cy { get; }
}
