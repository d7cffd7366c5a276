// A replacement for Emgu.CV built on OpenCvSharp.
using System.Runtime.InteropServices;

namespace Emgu.CV;

/// <summary>
/// A matrix whose elements have the depth <typeparamref name="TDepth"/>, held by an OpenCvSharp Mat.
/// </summary>
public class Matrix<TDepth> : CvArray<TDepth>
    where TDepth : new()
{
    private readonly OpenCvSharp.Mat _mat;

    /// <summary>Creates a one-channel matrix holding a copy of <paramref name="data"/> ([rows, cols]).</summary>
    public Matrix(TDepth[,] data) : this(data.GetLength(0), data.GetLength(1), 1)
    {
        var bytes = new byte[Buffer.ByteLength(data)];
        Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
        Marshal.Copy(bytes, 0, _mat.Data, bytes.Length);
    }

    /// <summary>Creates a matrix of the given rows, columns and channel count (contents not set).</summary>
    public Matrix(int rows, int cols, int channels)
    {
        _mat = new OpenCvSharp.Mat(rows, cols, OpenCvSharp.MatType.MakeType(CvDepth, channels));
    }

    /// <inheritdoc/>
    internal override OpenCvSharp.Mat CvMat => _mat;

    /// <inheritdoc/>
    protected override void DisposeObject() => _mat.Dispose();
}
