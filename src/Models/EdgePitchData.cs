namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// One pitch of an edge pitch collection.
/// </summary>
/// <param name="Distance">The pitch distance, in pixels.</param>
public record EdgePitchData(double Distance);
