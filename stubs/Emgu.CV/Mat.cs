// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV;

/// <summary>
/// An n-dimensional dense array of pixels (OpenCV's cv::Mat), held by an OpenCvSharp Mat.
/// </summary>
public class Mat : DisposableObject, IInputOutputArray
{
    /// <summary>The OpenCvSharp Mat that holds the data.</summary>
    internal OpenCvSharp.Mat CvMat { get; private set; }

    /// <summary>Wraps an OpenCvSharp Mat; this Mat owns it from now on.</summary>
    internal Mat(OpenCvSharp.Mat cvMat)
    {
        CvMat = cvMat;
    }

    /// <summary>Wraps the Mat that an input array hands out (<c>GetInputArray().GetMat()</c>).</summary>
    public static implicit operator Mat(OpenCvSharp.Mat cvMat) => new(cvMat);

    /// <summary>Creates an empty Mat.</summary>
    public Mat() : this(new OpenCvSharp.Mat())
    {
    }

    /// <summary>Creates a Mat that shares the data of <paramref name="mat"/> inside <paramref name="roi"/>.</summary>
    public Mat(Mat mat, Rectangle roi) : this(new OpenCvSharp.Mat(mat.CvMat, ToRect(roi)))
    {
    }

    /// <summary>Creates a Mat of the given size, depth and channel count (contents not set).</summary>
    public Mat(Size size, DepthType type, int channels) : this(size.Height, size.Width, type, channels)
    {
    }

    /// <summary>Creates a Mat of the given rows, columns, depth and channel count (contents not set).</summary>
    public Mat(int rows, int cols, DepthType type, int channels)
        : this(new OpenCvSharp.Mat(rows, cols, OpenCvSharp.MatType.MakeType((int)type, channels)))
    {
    }

    /// <summary>Reads an image file.</summary>
    public Mat(string fileName, ImreadModes loadType) : this(OpenCvSharp.Cv2.ImRead(fileName, (OpenCvSharp.ImreadModes)loadType))
    {
    }

    /// <summary>Number of rows.</summary>
    public int Rows => CvMat.Rows;

    /// <summary>Number of columns.</summary>
    public int Cols => CvMat.Cols;

    /// <summary>Width (columns).</summary>
    public int Width => CvMat.Cols;

    /// <summary>Height (rows).</summary>
    public int Height => CvMat.Rows;

    /// <summary>Width and height.</summary>
    public Size Size => new(CvMat.Cols, CvMat.Rows);

    /// <summary>Number of channels per element.</summary>
    public int NumberOfChannels => CvMat.Channels();

    /// <summary>Depth of one channel value.</summary>
    public DepthType Depth => (DepthType)CvMat.Depth();

    /// <summary>True when the Mat holds no element.</summary>
    public bool IsEmpty => CvMat.Empty();

    /// <summary>Number of elements (pixels).</summary>
    public IntPtr Total => (IntPtr)CvMat.Total();

    /// <summary>Bytes per row.</summary>
    public int Step => (int)CvMat.Step();

    /// <summary>Address of the first element.</summary>
    public IntPtr DataPointer => CvMat.Data;

    /// <summary>Returns a deep copy.</summary>
    public Mat Clone() => new(CvMat.Clone());

    /// <summary>Copies the elements into <paramref name="m"/>, converted to <paramref name="rtype"/> as alpha*x+beta.</summary>
    public void ConvertTo(IOutputArray m, DepthType rtype, double alpha = 1, double beta = 0)
    {
        using var dst = m.GetOutputArray();
        CvMat.ConvertTo(dst, rtype == DepthType.Default ? -1 : OpenCvSharp.MatType.MakeType((int)rtype, 1), alpha, beta);
    }

    /// <summary>Copies the elements into <paramref name="m"/>, only where <paramref name="mask"/> is non-zero when given.</summary>
    public void CopyTo(IOutputArray m, IInputArray mask = null)
    {
        using var dst = m.GetOutputArray();
        using var msk = mask?.GetInputArray();
        CvMat.CopyTo(dst, msk);
    }

    /// <summary>Sets every element (where <paramref name="mask"/> is non-zero) to <paramref name="value"/>.</summary>
    public void SetTo(MCvScalar value, IInputArray mask = null)
    {
        using var msk = mask?.GetInputArray();
        CvMat.SetTo(value.ToScalar(), msk?.GetMat());
    }

    /// <summary>Sets every element (where <paramref name="mask"/> is non-zero) to <paramref name="value"/>.</summary>
    public void SetTo(IInputArray value, IInputArray mask)
    {
        using var val = value.GetInputArray();
        using var msk = mask?.GetInputArray();
        CvMat.SetTo(val, msk?.GetMat());
    }

    /// <summary>Returns a Mat over the same data with another channel count (0: same) and row count (0: same).</summary>
    public Mat Reshape(int cn, int rows) => new(CvMat.Reshape(cn, rows));

    /// <summary>Returns a Mat over row <paramref name="y"/>.</summary>
    public Mat Row(int y) => new(CvMat.Row(y));

    /// <summary>Returns the transposed matrix.</summary>
    public Mat T() => new(CvMat.T().ToMat());

    /// <summary>Splits the channels into single-channel Mats.</summary>
    public Mat[] Split() => OpenCvSharp.Cv2.Split(CvMat).Select(c => new Mat(c)).ToArray();

    /// <summary>
    /// Copies the elements into an array of the element type: [rows, cols] (one channel) or [rows, cols, channels]
    /// when <paramref name="jagged"/> is true, else a one-dimensional array in row-major order.
    /// </summary>
    public Array GetData(bool jagged = true)
    {
        Type elementType = Depth switch
        {
            DepthType.Cv8U => typeof(byte),
            DepthType.Cv8S => typeof(sbyte),
            DepthType.Cv16U => typeof(ushort),
            DepthType.Cv16S => typeof(short),
            DepthType.Cv32S => typeof(int),
            DepthType.Cv32F => typeof(float),
            _ => typeof(double)
        };
        int channels = NumberOfChannels;
        Array data = !jagged ? Array.CreateInstance(elementType, Rows * Cols * channels)
            : channels == 1 ? Array.CreateInstance(elementType, Rows, Cols)
            : Array.CreateInstance(elementType, Rows, Cols, channels);
        using var continuous = CvMat.Clone();
        var bytes = new byte[Buffer.ByteLength(data)];
        Marshal.Copy(continuous.Data, bytes, 0, bytes.Length);
        Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);
        return data;
    }

    /// <summary>
    /// Copies this Mat into a new image. Colour is converted only when the channel count differs from
    /// <typeparamref name="TColor"/>'s (1: gray, 3: BGR, 4: BGRA); depth is converted when it differs.
    /// </summary>
    public Image<TColor, TDepth> ToImage<TColor, TDepth>(bool tryShareData = false)
        where TColor : struct, IColor
        where TDepth : new()
    {
        var colorKind = NumberOfChannels == default(TColor).Dimension ? typeof(TColor).Name
            : NumberOfChannels switch { 1 => nameof(Gray), 4 => "Bgra", _ => nameof(Bgr) };
        return Image<TColor, TDepth>.FromCvMat(CvMat, colorKind);
    }

    /// <summary>Returns a new Mat filled with zeros.</summary>
    public static Mat Zeros(int rows, int cols, DepthType type, int channels)
        => new(OpenCvSharp.Mat.Zeros(rows, cols, OpenCvSharp.MatType.MakeType((int)type, channels)).ToMat());

    /// <summary>Element-wise sum (saturated).</summary>
    public static Mat operator +(Mat mat1, Mat mat2)
    {
        var sum = new OpenCvSharp.Mat();
        OpenCvSharp.Cv2.Add(mat1.CvMat, mat2.CvMat, sum);
        return new Mat(sum);
    }

    /// <inheritdoc/>
    public OpenCvSharp.InputArray GetInputArray() => OpenCvSharp.InputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.OutputArray GetOutputArray() => OpenCvSharp.OutputArray.Create(CvMat);

    /// <inheritdoc/>
    public OpenCvSharp.InputOutputArray GetInputOutputArray() => OpenCvSharp.InputOutputArray.Create(CvMat);

    /// <inheritdoc/>
    protected override void DisposeObject() => CvMat.Dispose();

    /// <summary>Converts a System.Drawing rectangle to an OpenCvSharp one.</summary>
    internal static OpenCvSharp.Rect ToRect(Rectangle r) => new(r.X, r.Y, r.Width, r.Height);
}
