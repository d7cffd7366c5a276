/*
 * Carries what VerticalDisparityCalculator.Process returns for one ROI: two Y coordinates, the
 * offset in pixels and meters, the pixel-to-meter factor and the disparity.
 */
namespace GALMEZA.Vision.Core.Processing.Process.VerticalDisparity;

public class VerticalDisparityResult
{
    public double P4y { get; set; }
    
    public double P6y { get; set; }
    
    public double VerticalOffsetPixels { get; set; }
    
    public double VerticalOffsetMeters { get; set; }
    
    public double PixelToMeters { get; set; }
    
    public double DisparityMilliradians { get; set; }
}
