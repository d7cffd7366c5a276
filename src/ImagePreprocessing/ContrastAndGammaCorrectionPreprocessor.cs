/*
 * Declares a preprocessor type bound to the whole-image contrast and gamma parameter model; it
 * adds nothing beyond what its ImagePreprocessor base provides.
 */
using GALMEZA.Vision.Core.Models;
using GALMEZA.Extensions;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core;
using GALMEZA.Vision.Core.ImageProcessing.Helpers;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
  public class ContrastAndGammaCorrectionPreprocessor : ImagePreprocessor<ContrastAndGammaCorrectionParameters>
  {
  }
}
