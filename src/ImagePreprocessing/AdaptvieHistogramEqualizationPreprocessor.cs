using GALMEZA.Extensions;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using System.Runtime.Versioning;


namespace GALMEZA.Vision.Core.ImagePreprocessing
{
  /// <summary>
  /// All behaviour comes from ImagePreprocessor; this type only binds
  /// AdaptiveHistogramEqualizationParameters to it.
  /// </summary>
  public class AdaptvieHistogramEqualizationPreprocessor : ImagePreprocessor<AdaptiveHistogramEqualizationParameters>
  {
  }
}
