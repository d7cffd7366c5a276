// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV;

/// <summary>
/// An object that OpenCV functions can read: it hands out its OpenCvSharp input array.
/// </summary>
public interface IInputArray
{
    /// <summary>Gets the OpenCvSharp input array over this object's data.</summary>
    OpenCvSharp.InputArray GetInputArray();
}

/// <summary>
/// An object that OpenCV functions can write: it hands out its OpenCvSharp output array.
/// </summary>
public interface IOutputArray : IInputArray
{
    /// <summary>Gets the OpenCvSharp output array over this object's data.</summary>
    OpenCvSharp.OutputArray GetOutputArray();
}

/// <summary>
/// An object that OpenCV functions read and write in place.
/// </summary>
public interface IInputOutputArray : IOutputArray
{
    /// <summary>Gets the OpenCvSharp input/output array over this object's data.</summary>
    OpenCvSharp.InputOutputArray GetInputOutputArray();
}

/// <summary>
/// A list of arrays that OpenCV functions can read (a vector of Mats or of point vectors). OpenCvSharp cannot pass
/// such a list as one InputArray, so the functions read the vector's OpenCvSharp Mats.
/// </summary>
public interface IInputArrayOfArrays
{
}

/// <summary>
/// A list of arrays that OpenCV functions can write (a vector of Mats or of point vectors); the functions fill the
/// vector's OpenCvSharp Mats.
/// </summary>
public interface IOutputArrayOfArrays
{
}
