/*
 * Declares a preprocessor type that takes per-channel contrast and gamma parameters; it adds no
 * members of its own to its ImagePreprocessor base.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
  public class ContrastAndGammaCorrectionPerChannelPreprocessor : ImagePreprocessor<ContrastAndGammaCorrectionPerChannelParameters>
  {
  }
}
