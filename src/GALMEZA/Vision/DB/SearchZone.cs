namespace GALMEZA.Vision.DB;

/// <summary>
/// A region of interest of a step, stored as a shape and its coordinates.
/// </summary>
public class SearchZone
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>Shape of the zone.</summary>
    public ShapeType ShapeType { get; set; }

    /// <summary>Order of the zone in its step.</summary>
    public int Position { get; set; }

    /// <summary>Key of the step the zone belongs to.</summary>
    public int VstepId { get; set; }

    /// <summary>Coordinates that define the shape, ordered by their Position.</summary>
    public ICollection<Coordinate> Coordinates { get; set; } = new List<Coordinate>();
}
