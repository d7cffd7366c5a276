/*
 * Contour retrieval modes that share Emgu's RetrType values, so a cast through int converts
 * directly.
 */
namespace GALMEZA.Vision.Core.Models;

public enum ContourType : int
{
    External = (int)Emgu.CV.CvEnum.RetrType.External,
    List = (int)Emgu.CV.CvEnum.RetrType.List,
    Tree = (int)Emgu.CV.CvEnum.RetrType.Tree,
    Floodfill = (int)Emgu.CV.CvEnum.RetrType.Floodfill
}
