/*
 * Describes a rectangle ROI by its top-left and bottom-right corners plus a rotation in degrees
 * about its center, and converts it to database coordinates, corner points, line definitions and
 * enclosing rectangles. Every constructor ends in the private Initialize with points. That method
 * stores the corners, normalizes the angle through GeometryUtilities and throws if the rounded
 * width or height is under 5. The database form is a single Coordinate read and written through
 * ROIUtilities, so the output of ToDbCoordinates can be passed back to the coordinate constructor.
 * Rotated outputs turn the unrotated corners about AbsoluteCenter, and enclosing rectangles are
 * the axis-aligned bounds of that rotated polygon.
 */
using System.Drawing;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using Serilog;
using Size = System.Drawing.Size;
using GALMEZA.Vision.Core.Extensions;


namespace GALMEZA.Vision.Core.Models;

public class RectangularRoiDefinition : IRoiDefinition, ICloneable, IRotatableRoi
{
	/// <summary>
	/// ValidateDimensions and the coordinate constructor require exactly this many entries, because
	/// ToDbCoordinates packs the corner, the size and the rotation into one Coordinate.
	/// </summary>
	public const int ExpectedNumberOfCoordinates = 1;

	/// <summary>
	/// Both minimums are compared against the size rounded to whole units: a width of 4.6 rounds to
	/// 5 and passes, while 4.5 rounds to 4 under Math.Round's default to-even rule and fails.
	/// </summary>
	public const double MinHeight = 5;
	public const double MinWidth = 5;

    public int Id { get; private set; }

    public PointD TopLeft { get; set; }
    public PointD BottomRight { get; set; }

    public ShapeType RoiType => ShapeType.Rectangle;

    public bool IsReferenceRoi => false;

    /// <summary>
    /// The remainder makes multiples of 360 count as unrotated, so 720 gives false, while -90 gives
    /// true because the C# remainder keeps the sign.
    /// </summary>
    public bool HasRotation => Rotation % 360 != 0;

    public double Rotation { get; set; }

    /// <summary>
    /// These are signed differences: with TopLeft (10, 20) and BottomRight (110, 70), Width is 100,
    /// Height is 50, RelativeCenter is (50, 25) and AbsoluteCenter is (60, 45).
    /// </summary>
    public double Width => BottomRight.X - TopLeft.X;
    public double Height => BottomRight.Y - TopLeft.Y;

    public PointD RelativeCenter => new(Width / 2, Height / 2);
    public PointD AbsoluteCenter => new((TopLeft.X + BottomRight.X) / 2, (TopLeft.Y + BottomRight.Y) / 2);

	public RectangularRoiDefinition()
	{
		// Goes through the coordinate overload, so the default shape from ROIUtilities is
		// count-checked and size-validated like stored data, and it gets id -1.
		Initialize(ROIUtilities.GetDefaultRectangularCoordinates(), -1);
    }

    public RectangularRoiDefinition(RectangularRoiDefinition basedOn)
        : this(basedOn.TopLeft, basedOn.BottomRight, basedOn.Id, basedOn.Rotation)
    { }

    /// <summary>
    /// Rectangle.Right and Bottom are Left + Width and Top + Height, so the integer rectangle's
    /// size carries over unchanged.
    /// </summary>
    public RectangularRoiDefinition(Rectangle rectangle, int id, double rotation = 0)
    {
        PointD topLeft = new() { X = rectangle.Left, Y = rectangle.Top };
        PointD bottomRight = new() { X = rectangle.Right, Y = rectangle.Bottom };
        Initialize(topLeft, bottomRight, rotation, id);
    }

	public RectangularRoiDefinition(IEnumerable<Coordinate> dbCoordinates, int id)
	{
		Id = id;
		Initialize(dbCoordinates, id);
	}

	/// <summary>
	/// Takes the angle from the box itself, while the IBox overload takes it as a separate
	/// argument.
	/// </summary>
	public RectangularRoiDefinition(IRotatableBox rotatedBox, int id)
		: this(rotatedBox, rotatedBox.Rotation, id)
	{ }

	public RectangularRoiDefinition(IBox box, double rotation, int id)
	{
		PointD topLeft = new() { X = box.Left, Y = box.Top };
		PointD bottomRight = new() { X = box.Right, Y = box.Bottom };
		Initialize(topLeft, bottomRight, rotation, id);
	}

	public RectangularRoiDefinition(PointD topLeft, PointD bottomRight, int id, double rotation = 0)
    {
        Initialize(topLeft, bottomRight, rotation, id);
    }

    /// <summary>
    /// Checks stored coordinates and reports a failure by returning false instead of throwing. A
    /// wrong count returns false without logging, and an undersized side is logged through Serilog.
    /// It measures absolute differences, so corners given in swapped order still pass here, whereas
    /// the instance check sees a negative Width and throws.
    /// </summary>
    public static bool ValidateDimensions(IEnumerable<Coordinate> coordinates)
    {
        if (coordinates == null)
            throw new ArgumentNullException(nameof(coordinates));

        if (coordinates.Count() != ExpectedNumberOfCoordinates)
            return false;

        ROIUtilities.GetRectangularProperties(coordinates.First(), out var topLeft, out var bottomRight, out _);

        var width = Math.Abs(bottomRight.X - topLeft.X);
        var height = Math.Abs(bottomRight.Y - topLeft.Y);

        if (Math.Round(width, 0) < MinWidth)
        {
            Log.Error("Width must be at least {MinWidth}. Left pos: {Left}, Right pos: {Right}.",
                MinWidth, topLeft.X, bottomRight.X);
            return false;
        }
        if (Math.Round(height, 0) < MinHeight)
        {
            Log.Error("Height must be at least {MinHeight}. Top pos: {Top}, Bottom pos: {Bottom}",
                MinHeight, topLeft.Y, bottomRight.Y);
            return false;
        }
        return true;
    }

    private void Initialize(IEnumerable<Coordinate> dbCoordinates, int id)
    {
        if (dbCoordinates == null)
            throw new ArgumentNullException(nameof(dbCoordinates));

        if (dbCoordinates.Count() != ExpectedNumberOfCoordinates)
            throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Rectangular ROI needs {ExpectedNumberOfCoordinates} db coordinates to be generated. Given: {dbCoordinates.Count()}");

        ROIUtilities.GetRectangularProperties(dbCoordinates.First(), out var topLeft, out var bottomRight, out var rotation);

        // A missing rotation in the stored coordinate is treated as 0 degrees.
        Initialize(topLeft, bottomRight, rotation ?? 0, id);
    }

    private void Initialize(PointD topLeft, PointD bottomRight, double rotation, int id)
    {
        Id = id;

        TopLeft = topLeft;
        BottomRight = bottomRight;
        Rotation = GeometryUtilities.GetFormattedAngleTo360(rotation);

        // Runs after the corners are stored because it reads Width and Height from the properties,
        // so a constructor fails with ArgumentOutOfRangeException for an undersized shape.
        ValidateDimensions();
    }

    /// <summary>
    /// Gets Top, Right, Left, Bottom lines of a rectangular 
    /// </summary>
    public BoxLineDefinitions GetLineDefinitions()
    {
        GetCoordinates(out var topLeft, out var topRight, out var bottomLeft, out var bottomRight);
        return new BoxLineDefinitions(topLeft, topRight, bottomLeft, bottomRight);
    }

    /// <summary>
    /// Gets Top, Right, Left, Bottom lines of a rectangular and rotates them to rotation degrees.
    /// </summary>
    public BoxLineDefinitions GetRotatedLineDefinitions()
    {
        // Exact multiples of 360 skip the four rotations and return the plain lines.
        if (Rotation % 360 == 0)
            return GetLineDefinitions();

        var rotationCenter = AbsoluteCenter;
        // Converts degrees to radians, so 90 becomes π/2, about 1.5708; all four corners turn
        // about the absolute center, which therefore stays fixed.
        var radian = (Math.PI * Rotation) / 180;

        GetCoordinates(out var topLeft, out var topRight, out var bottomLeft, out var bottomRight);

        var rotatedTopLeft = GeometryUtilities.GetRotatedPoint(topLeft, radian, rotationCenter);
        var rotatedTopRight = GeometryUtilities.GetRotatedPoint(topRight, radian, rotationCenter);
        var rotatedBottomLeft = GeometryUtilities.GetRotatedPoint(bottomLeft, radian, rotationCenter);
        var rotatedBottomRight = GeometryUtilities.GetRotatedPoint(bottomRight, radian, rotationCenter);

        return new(rotatedTopLeft, rotatedTopRight, rotatedBottomLeft, rotatedBottomRight);
    }

    /// <summary>
    /// The two missing corners mix coordinates, with top-right at (right X, top Y) and bottom-left
    /// at (left X, bottom Y); for (10, 20)-(110, 70) that gives (110, 20) and (10, 70).
    /// </summary>
    public void GetCoordinates(out PointD topLeft, out PointD topRight, out PointD bottomLeft, out PointD bottomRight)
    {
        topLeft = new(TopLeft.X, TopLeft.Y);
        topRight = new(BottomRight.X, TopLeft.Y);
        bottomLeft = new(TopLeft.X, BottomRight.Y);
        bottomRight = new(BottomRight.X, BottomRight.Y);
    }

    private void ValidateDimensions()
    {
        // Width is checked first, so a shape too small in both directions reports only the width.
        if (Math.Round(Width, 0) < MinWidth)
        {
            const string propertyName = nameof(Width);
            throw new ArgumentOutOfRangeException(propertyName,
                $"Width must be at least {MinWidth}. Left pos: {TopLeft.X}, Right pos: {BottomRight.X}.");
        }

        if (Math.Round(Height, 0) < MinHeight)
        {
            const string propertyName = nameof(Height);
            throw
                new ArgumentOutOfRangeException(propertyName,
                    $"Height must be at least {MinHeight}. Top pos: {TopLeft.Y}, Bottom pos: {BottomRight.Y},");
        }
    }

    public IEnumerable<Coordinate> ToDbCoordinates()
    {
        return new List<Coordinate>()
        {
            ROIUtilities.ToRectangularCoordinate(TopLeft, Width, Height, Rotation),
        };
    }

    public IEnumerable<PointD> ToPolygonCoordinates()
    {
        var topLeft = TopLeft;
        var bottomRight = BottomRight;
        // Corners go top-left, top-right, bottom-right, bottom-left in ring order around the edge,
        // unlike the TL, TR, BL, BR order of GetCoordinates.
        var coordinates = new List<PointD>()
                      {
                            new (topLeft.X,     topLeft.Y),
                            new (bottomRight.X, topLeft.Y),
                            new (bottomRight.X, bottomRight.Y),
                            new (topLeft.X,     bottomRight.Y)
                      };

        var radian = Rotation * (Math.PI / 180);
        // Only an exact zero returns the points unrotated; any other angle, including 360, goes
        // through the rotation about the center.
        if (radian == 0)
            return coordinates;

        var center_X = (topLeft.X + bottomRight.X) / 2;
        var center_Y = (topLeft.Y + bottomRight.Y) / 2;
        var center = new PointD(center_X, center_Y);

        return GeometryUtilities.GetRotatedPoints(coordinates, radian, center);
    }

    /// <summary>
    /// A rotated shape is measured by the axis-aligned bounds of its rotated corners, so a 100 by
    /// 50 rectangle turned 90 degrees about its center gives a 50 by 100 box.
    /// </summary>
    public Rectangle ToIntegerEnclosingRectangle()
    {
        if (!HasRotation)
            return GetIntegerUnrotatedRectangle();

        return GetRotatedIntegerEnclosingRectangle();
    }

    public RectD ToFloatEnclosingRectangle()
    {
        if (!HasRotation)
            return GetFloatUnrotatedRectangle();

        return GetRotatedFloatEnclosingRectangle();
    }

    private Rectangle GetRotatedIntegerEnclosingRectangle()
    {
        var rotatedPolygon = ToPolygonCoordinates();
        var rotatedPolygonEnclosingRectangle = GeometryUtilities.GetEnclosingRectangle(rotatedPolygon.ToList());

        // The bounding box is already axis-aligned, so it reuses the unrotated conversion with the
        // box's location and size.
        return GetIntegerUnrotatedRectangle(rotatedPolygonEnclosingRectangle.Location,
                                            rotatedPolygonEnclosingRectangle.Size);
    }

    private RectD GetRotatedFloatEnclosingRectangle()
    {
        var rotatedPolygon = ToPolygonCoordinates();
        var rotatedPolygonEnclosingRectangle = GeometryUtilities.GetEnclosingRectangle(rotatedPolygon.ToList());

        return GetFloatUnrotatedRectangle(rotatedPolygonEnclosingRectangle.Location,
                                          rotatedPolygonEnclosingRectangle.Size);
    }

    private RectD GetFloatUnrotatedRectangle()
    {
        return GetFloatUnrotatedRectangle(TopLeft, new SizeD(Width, Height));
    }

    private static RectD GetFloatUnrotatedRectangle(PointD topLeft, SizeD size)
    {
        return new RectD(topLeft, size);
    }

    private Rectangle GetIntegerUnrotatedRectangle()
    {
        return GetIntegerUnrotatedRectangle(TopLeft, new SizeD(Width, Height));
    }

    private static Rectangle GetIntegerUnrotatedRectangle(PointD topLeft, SizeD size)
    {
        // The corner and the size are converted to integers separately, each by its own extension,
        // not by converting the far corner.
        return new Rectangle(topLeft.ToIntegerPoint(), size.ToIntegerSize());
    }

    public IRoiDefinition ToLocalDefinition()
    {
	    // Keeps size, id and rotation but moves the corner to the origin, so (10, 20)-(110, 70)
	    // becomes (0, 0)-(100, 50), whose absolute center equals the original RelativeCenter (50,
	    // 25).
	    return new RectangularRoiDefinition(new PointD(0, 0), new PointD(Width, Height), Id, Rotation);
    }
    
	public object Clone()
	{
        // Goes through the copy constructor, so the clone is re-initialized, with its angle
        // normalized and its size validated again.
        return new RectangularRoiDefinition(this);
	}
}
