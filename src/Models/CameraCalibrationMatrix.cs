using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The focal lengths and principal point of a 3x3 camera matrix
/// [[fx, 0, cx], [0, fy, cy], [0, 0, 1]].
/// </summary>
public class CameraCalibrationMatrix : ICameraCalibrationMatrix
{
    /// <summary>
    /// Reads the values from a 3x3 camera matrix.
    /// </summary>
    public CameraCalibrationMatrix(double[,] matrixArray)
    {
        Fx = matrixArray[0, 0];
        Fy = matrixArray[1, 1];
        Cx = matrixArray[0, 2];
        Cy = matrixArray[1, 2];
    }

    /// <inheritdoc />
    public double Fx { get; }

    /// <inheritdoc />
    public double Fy { get; }

    /// <inheritdoc />
    public double Cx { get; }

    /// <inheritdoc />
    public double Cy { get; }
}
