// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV.Structure;

namespace Emgu.CV;

/// <summary>
/// An image whose pixels have the colour <typeparamref name="TColor"/> and the depth <typeparamref name="TDepth"/>,
/// held by an OpenCvSharp Mat. While a ROI is set, every operation works on the ROI only.
/// </summary>
public class Image<TColor, TDepth> : CvArray<TDepth>
    where TColor : struct, IColor
    where TDepth : new()
{
    private readonly OpenCvSharp.Mat _full;
    private OpenCvSharp.Mat _view;

    /// <summary>Wraps an OpenCvSharp Mat of this image's type; the image owns it from now on.</summary>
    private Image(OpenCvSharp.Mat full)
    {
        _full = full;
        _view = full;
    }

    /// <summary>Creates a zero-filled image of the given size.</summary>
    public Image(Size size) : this(size.Width, size.Height)
    {
    }

    /// <summary>Creates a zero-filled image of the given width and height.</summary>
    public Image(int width, int height) : this(OpenCvSharp.Mat.Zeros(height, width, CvType).ToMat())
    {
    }

    /// <summary>Reads an image file and converts it to this image's colour and depth.</summary>
    public Image(string fileName) : this(ConvertCvMat(OpenCvSharp.Cv2.ImRead(fileName, OpenCvSharp.ImreadModes.Color), nameof(Bgr)))
    {
    }

    /// <inheritdoc/>
    internal override OpenCvSharp.Mat CvMat => _view;

    /// <summary>Width and height (of the ROI when set).</summary>
    public Size Size => new(Width, Height);

    /// <summary>The region that operations work on; <see cref="Rectangle.Empty"/> selects the whole image.</summary>
    public Rectangle ROI
    {
        get
        {
            _view.LocateROI(out _, out var offset);
            return new Rectangle(offset.X, offset.Y, _view.Cols, _view.Rows);
        }
        set
        {
            if (_view != _full)
                _view.Dispose();
            _view = value.IsEmpty ? _full : new OpenCvSharp.Mat(_full, Mat.ToRect(value));
        }
    }

    /// <summary>Gets or sets the pixel at <paramref name="row"/>, <paramref name="column"/>.</summary>
    public TColor this[int row, int column]
    {
        get
        {
            IntPtr p = _view.Ptr(row, column);
            var color = new TColor();
            var v = new double[4];
            for (int c = 0; c < color.Dimension; c++)
            {
                v[c] = CvDepth switch
                {
                    OpenCvSharp.MatType.CV_8U => Marshal.ReadByte(p, c),
                    OpenCvSharp.MatType.CV_32F => BitConverter.Int32BitsToSingle(Marshal.ReadInt32(p, 4 * c)),
                    _ => BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p, 8 * c))
                };
            }
            color.MCvScalar = new MCvScalar(v[0], v[1], v[2]) { V3 = v[3] };
            return color;
        }
        set
        {
            IntPtr p = _view.Ptr(row, column);
            MCvScalar s = value.MCvScalar;
            double[] v = [s.V0, s.V1, s.V2, s.V3];
            for (int c = 0; c < value.Dimension; c++)
            {
                switch (CvDepth)
                {
                    case OpenCvSharp.MatType.CV_8U:
                        Marshal.WriteByte(p, c, (byte)Math.Clamp(Math.Round(v[c]), 0, 255));
                        break;
                    case OpenCvSharp.MatType.CV_32F:
                        Marshal.WriteInt32(p, 4 * c, BitConverter.SingleToInt32Bits((float)v[c]));
                        break;
                    default:
                        Marshal.WriteInt64(p, 8 * c, BitConverter.DoubleToInt64Bits(v[c]));
                        break;
                }
            }
        }
    }

    /// <summary>Returns a copy of the image (of the ROI when set).</summary>
    public Image<TColor, TDepth> Clone() => new(_view.Clone());

    /// <summary>Returns a copy of the image (of the ROI when set); with a mask, pixels where it is zero stay zero.</summary>
    public Image<TColor, TDepth> Copy(Image<Gray, byte> mask = null)
    {
        var copy = new Image<TColor, TDepth>(Width, Height);
        _view.CopyTo(copy._full, mask?.CvMat);
        return copy;
    }

    /// <summary>Returns the image (the ROI when set) converted to another colour and depth.</summary>
    public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>()
        where TOtherColor : struct, IColor
        where TOtherDepth : new()
        => Image<TOtherColor, TOtherDepth>.FromCvMat(_view, typeof(TColor).Name);

    /// <summary>
    /// Creates an image from a copy of <paramref name="source"/>, whose colour is <paramref name="colorKind"/>
    /// (Gray, Bgr, Bgra, Hsv or Hls), converting colour and depth to this image type.
    /// </summary>
    internal static Image<TColor, TDepth> FromCvMat(OpenCvSharp.Mat source, string colorKind) => new(ConvertCvMat(source, colorKind));

    /// <inheritdoc/>
    protected override void DisposeObject()
    {
        if (_view != _full)
            _view.Dispose();
        _full.Dispose();
    }

    /// <summary>The OpenCV type of this image (depth of <typeparamref name="TDepth"/>, channels of <typeparamref name="TColor"/>).</summary>
    private static OpenCvSharp.MatType CvType => OpenCvSharp.MatType.MakeType(CvDepth, default(TColor).Dimension);

    /// <summary>Converts a Mat of colour <paramref name="colorKind"/> to a new Mat of this image's colour, then depth.</summary>
    private static OpenCvSharp.Mat ConvertCvMat(OpenCvSharp.Mat source, string colorKind)
    {
        string target = typeof(TColor).Name;
        using var colored = new OpenCvSharp.Mat();
        if (colorKind == target)
            source.CopyTo(colored);
        else if (colorKind == "Bgra" && target == nameof(Gray))
            OpenCvSharp.Cv2.CvtColor(source, colored, OpenCvSharp.ColorConversionCodes.BGRA2GRAY);
        else
        {
            using var bgr = new OpenCvSharp.Mat();
            if (colorKind == nameof(Bgr))
                source.CopyTo(bgr);
            else
                OpenCvSharp.Cv2.CvtColor(source, bgr, colorKind switch
                {
                    nameof(Gray) => OpenCvSharp.ColorConversionCodes.GRAY2BGR,
                    "Bgra" => OpenCvSharp.ColorConversionCodes.BGRA2BGR,
                    nameof(Hsv) => OpenCvSharp.ColorConversionCodes.HSV2BGR,
                    _ => OpenCvSharp.ColorConversionCodes.HLS2BGR
                });
            if (target == nameof(Bgr))
                bgr.CopyTo(colored);
            else
                OpenCvSharp.Cv2.CvtColor(bgr, colored, target switch
                {
                    nameof(Gray) => OpenCvSharp.ColorConversionCodes.BGR2GRAY,
                    nameof(Hsv) => OpenCvSharp.ColorConversionCodes.BGR2HSV,
                    _ => OpenCvSharp.ColorConversionCodes.BGR2HLS
                });
        }
        var result = new OpenCvSharp.Mat();
        colored.ConvertTo(result, CvDepth);
        return result;
    }
}
