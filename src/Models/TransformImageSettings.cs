/*
 * Carries flip, scale, rotation and per-channel outlier colour settings for transforming an image.
 */
namespace GALMEZA.Vision.Core.Models
{
  public class TransformImageSettings
  {
    public bool FlipHorizontal { get; set; }
    public bool FlipVertical { get; set; }
    public double Scale { get; set; }
    public double RotationAngle { get; set; }
    public int OutlierRedValue { get; set; }
    public int OutlierGreenValue { get; set; }
    public int OutlierBlueValue { get; set; }
    /// <summary>
    /// Sets nothing, so the flips start false and Scale, RotationAngle and the outlier values start
    /// at 0 until assigned.
    /// </summary>
    public TransformImageSettings() { }
  }
}
