// A replacement for Emgu.CV built on OpenCvSharp.
using System.Runtime.InteropServices;

namespace Emgu.CV.Util;

/// <summary>
/// Reads the elements of a vector held in an OpenCvSharp Mat.
/// </summary>
internal static class CvVector
{
    /// <summary>Converts the Mat in place to <paramref name="type"/> (OpenCV may have written another depth).</summary>
    private static void Normalize(OpenCvSharp.Mat mat, OpenCvSharp.MatType type)
    {
        if (!mat.Empty() && mat.Type() != type)
            mat.ConvertTo(mat, type);
    }

    /// <summary>Copies the elements into an array.</summary>
    internal static T[] ToArray<T>(OpenCvSharp.Mat mat, OpenCvSharp.MatType type) where T : unmanaged
    {
        if (mat.Empty())
            return [];
        Normalize(mat, type);
        mat.GetArray(out T[] data);
        return data;
    }

    /// <summary>Reads the element at <paramref name="index"/>.</summary>
    internal static T At<T>(OpenCvSharp.Mat mat, OpenCvSharp.MatType type, int index) where T : unmanaged
    {
        Normalize(mat, type);
        return Marshal.PtrToStructure<T>(mat.Data + index * Marshal.SizeOf<T>());
    }
}
