/*
 * Editable list of preprocess steps with a region, a current bitmap and its image type. The bitmap
 * and the type are read-only and change only through the two setter methods.
 */
using System.Drawing;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IMultiPreprocessModel : IPreprocessShallowCloneable, ICloneable
{
    List<IPreprocessModel> Preprocesses { get; set; }
    RoiData Roi { get; set; }
    Bitmap Bitmap { get; }
    ProcessImageType ProcessBitmapType { get; }

    void SetBitmapType(ProcessImageType newBitmapType);
    void SetCurrentBitmap(Bitmap newBitmap);
}
