/*
 * Holds the tuning values for Canny edge detection and for Hough line and circle detection. Each
 * parameterless constructor fills in working defaults, and HoughTransformSettings builds one line
 * and one circle settings object so its nested settings start out non-null.
 */
using GALMEZA.Vision.Core.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
  /// <summary>
  /// CannyUseL2Gradient is set by neither constructor, so it stays false unless assigned.
  /// </summary>
  public class EdgeDetectionParameters : IEdgeDetectionParameters
  {
    public int CannyKernelSize { get; set; }
    public int CannyIterations { get; set; }
    public int CannyLowerThreshold { get; set; }
    public int CannyUpperThreshold { get; set; }
    public bool CannyUseL2Gradient { get; set; }
    public EdgeDetectionParameters()
    {
      CannyKernelSize = 3;
      CannyIterations = 1;
      CannyLowerThreshold = 50;
      CannyUpperThreshold = 100;
    }
    /// <summary>
    /// Takes the four numeric Canny values only; CannyUseL2Gradient still defaults to false here.
    /// </summary>
    public EdgeDetectionParameters(int kernelSize, int iterations, int cannyLowerThreshold, int cannyUpperThreshold)
    {
      CannyKernelSize = kernelSize;
      CannyIterations = iterations;
      CannyLowerThreshold = cannyLowerThreshold;
      CannyUpperThreshold = cannyUpperThreshold;
    }
  }

  /// <summary>
  /// Groups the line and circle settings with a cap of 50 on Hough results by default.
  /// </summary>
  public class HoughTransformSettings
  {
    public HoughLinesSettings HoughLines { get; set; }
    public HoughCirclesSettings HoughCircles { get; set; }
    public int MaxHoughResultsAllowed { get; set; }
    public HoughTransformSettings()
    {
      HoughLines = new HoughLinesSettings();
      HoughCircles = new HoughCirclesSettings();
      MaxHoughResultsAllowed = 50;
    }
  }
  public class HoughLinesSettings : IHoughLinesParameters
  {
    public double RhoResolution { get; set; }
    public double ThetaResolution { get; set; }
    public int IntersectionsThreshold { get; set; }
    public int MinLineLength { get; set; }
    public int MaxGapBetweenLines { get; set; }
    public HoughLinesSettings()
    {
      RhoResolution = 1;
      ThetaResolution = 1;
      IntersectionsThreshold = 50;
      MinLineLength = 50;
      MaxGapBetweenLines = 10;
    }
  }
  /// <summary>
  /// Has its own CannyUpperThreshold, independent of EdgeDetectionParameters, defaulting to 100.
  /// </summary>
  public class HoughCirclesSettings
  {
    public int MinRadius { get; set; }
    public int MaxRadius { get; set; }
    public int MinDistBetweenCircles { get; set; }
    public HoughMode DetectionMode { get; set; }
    public double Resolution { get; set; }
    public int CannyUpperThreshold { get; set; }
    public double CenterThreshold { get; set; }
    public HoughCirclesSettings()
    {
      MinRadius = 10;
      MaxRadius = 30;
      MinDistBetweenCircles = 20;
      DetectionMode = HoughMode.Gradient;
      Resolution = 2;
      CannyUpperThreshold = 100;
      CenterThreshold = 50;
    }
  }
}
