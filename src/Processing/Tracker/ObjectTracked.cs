/*
 * Holds one tracked object's identifier, centroid position and how many frames it has been
 * missing.
 */
using System.Drawing;
using System.Runtime.Loader;

namespace GALMEZA.Vision.Core.Processing.Tracker;

public class ObjectTracked
{
    public int ID { get; set; }
    public Point Centroid { get; set; }
    public int FramesDisappeared { get; set; }
    public ObjectTracked(int id, Point centroid, int framesDisappeared)
    {
        ID = id;
        Centroid = centroid;
        FramesDisappeared = framesDisappeared;
    }
}
