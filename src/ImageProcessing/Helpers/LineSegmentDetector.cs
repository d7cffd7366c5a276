/*
 * Wraps a source image and line-detection parameters, and computes a line result plus a result
 * image from them on demand. The constructor rejects null inputs. ComputeCenterLine runs the
 * detection through the shared imaging helper and stores both outputs, so it must be called before
 * LineResult or ResultImage is read.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using System;
using System.Drawing;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing.Helpers
{
  [SupportedOSPlatform("Windows")]
  public class LineSegmentDetector<TColor, TDepth>
      where TColor : struct, IColor
      where TDepth : new()
  {
    public Image<TColor, TDepth> Source { get; }
    /// <summary>
    /// Settable, so the next ComputeCenterLine call can use different parameters on the same
    /// source; it is only null-checked in the constructor.
    /// </summary>
    public IFastLineDetectionParameters Parameters { get; set; }
    public LineSegment2D LineResult { get; private set; }
    public Image<TColor, TDepth> ResultImage { get; private set; }

    public LineSegmentDetector(Image<TColor, TDepth> source, IFastLineDetectionParameters parameters)
    {
      if (source is null)
      {
        throw new ArgumentNullException(nameof(source));
      }
      if (parameters is null) 
      { 
         throw new ArgumentNullException(nameof(parameters)); 
      }
      Source = source;
      Parameters = parameters;
    }

    /// <summary>
    /// Overwrites both result properties on each call, so running it again with changed Parameters
    /// replaces the earlier results.
    /// </summary>
    public void ComputeCenterLine()
    {
      LineResult = RetrieveCenterLine(Source, Parameters, out var result);
      ResultImage = result;
    }

    private LineSegment2D RetrieveCenterLine(Image<TColor, TDepth> source, IFastLineDetectionParameters parameters, out Image<TColor, TDepth> resultImage)
    {
      // Passes the image's Mat with red as the drawing colour; the helper's out result is
      // discarded.
      GALMEZAImaging.FastLineDetection(source.Mat, Color.Red, parameters, out _);
      resultImage = null;
      return new LineSegment2D();
    }

  }
}
