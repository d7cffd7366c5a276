using System.Drawing;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The outcome of matching the key points of a template against an image.
/// </summary>
/// <param name="Found">True when a homography placing the template in the image was found.</param>
/// <param name="KeyPointsCount">Number of matches that passed the uniqueness, size and orientation votes.</param>
/// <param name="EnclosingPoints">The template corners projected into the image, or empty when not found.</param>
/// <param name="Details">A description of the outcome.</param>
public record FeatureMatchResult(bool Found, int KeyPointsCount, List<Point> EnclosingPoints, string Details);
