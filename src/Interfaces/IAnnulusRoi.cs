using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Annulus ROI interface, which represents a sector of a ring
/// </summary>
public interface IAnnulusRoi : IRoiDefinition, ICircleRoi
{
    /// <summary>
    /// Gets or sets the inner radius.
    /// </summary>
    /// <value>
    /// The inner radius.
    /// </value>
    double InnerRadius { get; set; }

    /// <summary>
    /// Gets or sets the outer radius.
    /// </summary>
    /// <value>
    /// The outer radius.
    /// </value>
    double OuterRadius { get; set; }

    /// <summary>
    /// Gets or sets the theta start.
    /// </summary>
    /// <value>
    /// The theta start.
    /// </value>
    double ThetaStart { get; set; }

    /// <summary>
    /// Gets or sets the theta end.
    /// </summary>
    /// <value>
    /// The theta end.
    /// </value>
    double ThetaEnd { get; set; }
    /// <summary>
    /// Gets the arc difference.
    /// </summary>
    /// <value>
    /// The arc difference.
    /// </value>
    double ArcDifference { get; }
    /// <summary>
    /// Gets the arc length.
    /// </summary>
    /// <value>
    /// The arc length.
    /// </value>
    double ArcLength { get; }
    /// <summary>
    /// Sets the angle.
    /// </summary>
    /// <param name="angleInDegrees">The angle in degrees.</param>
    /// <param name="selectedAngle">The selected theta end.</param>
    void SetAngle(double angleInDegrees, Theta selectedAngle);
    /// <summary>
    /// Readjusts the with minimum.
    /// </summary>
    /// <param name="minAngleInDegrees">The minimum angle in degrees.</param>
    /// <param name="selectedAngle">The selected theta end.</param>
    void ReadjustWithMinimum(double minAngleInDegrees, Theta selectedAngle);
    /// <summary>
    /// Converts to annulusenclosingbox.
    /// </summary>
    /// <param name="includeCenter">if set to <c>true</c> [include center].</param>
    /// <returns></returns>
    IBox ToAnnulusEnclosingBox(bool includeCenter);
    /// <summary>
    /// Gets the angle.
    /// </summary>
    /// <param name="selectedAngle">The selected theta end.</param>
    /// <returns></returns>
    double GetAngle(Theta selectedAngle);
    /// <summary>
    /// Gets the opposite angle.
    /// </summary>
    /// <param name="selectedAngle">The selected theta end.</param>
    /// <returns></returns>
    double GetOppositeAngle(Theta selectedAngle);
}
