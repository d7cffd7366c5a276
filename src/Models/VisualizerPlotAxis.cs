/*
 * Picks the X or Y plot axis; XAxis is value 0.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum VisualizerPlotAxis
    {
        XAxis, 
        YAxis
    }
}
