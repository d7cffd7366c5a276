using System.Drawing;
using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The measured shape of a vision object (blob, line, edge, point, ...): its size, angle and
/// center, with the helpers a result uses to move, round and tabulate it.
/// </summary>
public interface IShapeInfo : ICloneable
{
    /// <summary>Area of the shape, in pixels.</summary>
    double Area { get; }

    /// <summary>Rotation of the shape, in degrees.</summary>
    double Rotation { get; }

    /// <summary>Center of the shape, in image coordinates.</summary>
    Point Center { get; }

    /// <summary>False when the shape must not be moved by a ROI offset.</summary>
    bool NeedsOffsetUpdate { get; }

    /// <summary>Replaces the area, for example with the exact contour area.</summary>
    void SetCustomArea(double area);

    /// <summary>Replaces the perimeter, for example with the exact contour length.</summary>
    void SetCustomPerimeter(double perimeter);

    /// <summary>Brings the rotation into a 90° range, with or without negative angles.</summary>
    void EnsureRotationFormat(bool isNegativeAllowed);

    /// <summary>Moves the shape by the offset.</summary>
    void AddOffset(Point offset);

    /// <summary>Rounds the measured values to the given number of decimals.</summary>
    void ApplyRound(int decimals = 6);

    /// <summary>The shape's values as named table columns.</summary>
    IEnumerable<RowColumnValue> GetColumnizableValues();
}
