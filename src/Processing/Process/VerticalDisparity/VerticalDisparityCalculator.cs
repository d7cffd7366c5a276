/*
 * Measures how far apart vertically the left and right dividers of a rectangular target meet their
 * board edges, and converts that offset to metres and to an angle in milliradians. Process checks
 * the image and both scale arguments. ProcessMat then binarises the image, finds and refines the
 * four outer corners, and FindHorizontalDividerAxes repeats the left and right divider scans used
 * for the distortion grid to get p4y and p6y. ComputeDisparity turns their difference into the
 * result record, and DrawResultImage returns an annotated copy that the caller must dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Processing.Distortion;

namespace GALMEZA.Vision.Core.Processing.Process.VerticalDisparity;

public static class VerticalDisparityCalculator
{
    /// <summary>
    /// A null or empty image throws ArgumentNullException, a non-three-channel image
    /// InvalidOperationException, and a zero or negative pixelToMeters or imageDistanceMeters
    /// ArgumentOutOfRangeException; the last check keeps the angle computation from dividing by
    /// zero.
    /// </summary>
    public static (VerticalDisparityResult, Mat) 
        Process(Mat source, byte? binaryThreshold = null, double pixelToMeters = 1, double imageDistanceMeters = 100)
    {
        if (source == null || source.IsEmpty)
            throw new ArgumentNullException(nameof(source), "Source image is null or empty.");

        if (source.NumberOfChannels != 3)
            throw new InvalidOperationException("Input image must have 3 channels (BGR).");

        if (pixelToMeters <= 0)
            throw new ArgumentOutOfRangeException(nameof(pixelToMeters), "Must be positive.");

        if (imageDistanceMeters <= 0)
            throw new ArgumentOutOfRangeException(nameof(imageDistanceMeters), "Must be positive.");

        return ProcessMat(source, binaryThreshold, pixelToMeters, imageDistanceMeters);
    }
    
    private static (VerticalDisparityResult, Mat) 
        ProcessMat(Mat source, byte? binaryThreshold, double pixelToMeters, double imageDistanceMeters)
    {
        // Same front end as the distortion calculator: corners are found on the binary image and
        // refined on a grayscale copy, and both Mats are disposed when the method returns.
        using var preprocessMat = MathDistortionUtilities.GetPreprocessMat(source, binaryThreshold);
        if (!MathDistortionUtilities.FindOuterCorners(preprocessMat, out var fineCorners))
            throw new InvalidOperationException("Could not find the four outer corners.");

        using var grayMat = new Mat();
        CvInvoke.CvtColor(source, grayMat, ColorConversion.Bgr2Gray);
        fineCorners = MathDistortionUtilities.RefineOuterCorners(grayMat, fineCorners);

        // Extract corner coordinates: [0]=TL, [1]=TR, [2]=BR, [3]=BL
        var cTL = fineCorners[0];
        var cTR = fineCorners[1];
        var cBR = fineCorners[2];
        var cBL = fineCorners[3];

        var data = MathDistortionUtilities.ToByteArray(preprocessMat, out int stride);
        // Only the left and right edges are needed, so no top or bottom scans are run here.
        var (p4y, p6y) = FindHorizontalDividerAxes
        (
            data, stride, preprocessMat.Cols, preprocessMat.Rows, cTL, cTR, cBR, cBL
        );

        VerticalDisparityResult disparity = ComputeDisparity(p4y, p6y, pixelToMeters, imageDistanceMeters);
        Mat resultImage = DrawResultImage(source, fineCorners, p4y, p6y);
        return (disparity, resultImage);
    }

    private static VerticalDisparityResult ComputeDisparity
        (double p4y, double p6y, double pixelToMeters, double imageDistanceMeters)
    {
        // The offset fields keep the sign, positive when the right divider sits lower in the
        // image, while the angle uses the absolute value.
        double pixelOffset = p6y - p4y;                                                              // Signed difference along imaging direction (y)
        // With pixelToMeters 0.01 and distance 100, a 4 pixel offset gives atan(0.0004) * 1000 =
        // 0.4 mrad; with the defaults 1 and 100, the same offset gives atan(0.04) * 1000, about
        // 39.98 mrad.
        double disparityMrad = Math.Atan(Math.Abs(pixelOffset) * pixelToMeters / imageDistanceMeters) * 1000;

        return new VerticalDisparityResult
        {
            P4y = p4y,
            P6y = p6y,
            PixelToMeters = pixelToMeters,
            VerticalOffsetPixels = pixelOffset,
            VerticalOffsetMeters = pixelOffset * pixelToMeters,
            DisparityMilliradians = disparityMrad
        };
    }
    
    /// <summary>
    /// Returns as cy4 and cy6 the y values LinearFitEval gives at the left and right extents; the
    /// steps and fractions match the left and right scans in
    /// RectangleDistortionCalculator.FindDividerAxes.
    /// </summary>
    private static (float cy4, float cy6) 
        FindHorizontalDividerAxes(byte[] data, int stride, int W, int H, System.Drawing.PointF TL, System.Drawing.PointF TR, System.Drawing.PointF BR, System.Drawing.PointF BL)
    {
        float edgeMinX = Math.Min(TL.X, BL.X);
        float edgeMaxX = Math.Max(TR.X, BR.X);
        float edgeMinY = Math.Min(TL.Y, TR.Y);
        float edgeMaxY = Math.Max(BL.Y, BR.Y);

        float boardW = edgeMaxX - edgeMinX;
        float boardH = edgeMaxY - edgeMinY;

        // The valid "interior" of the board used to sample dividers
        int vVerticalMinY    = (int)(edgeMinY + boardH * 0.20f);
        int vVerticalMaxY    = (int)(edgeMaxY - boardH * 0.20f);
        int vVerticalHeight  = vVerticalMaxY - vVerticalMinY;

        float singleLineMaxHeight = vVerticalHeight * 0.8f;

        // sliceWidth and singleLineMaxHeight are only handed to FindBorderEndX.
        int sliceWidth = (int)(Math.Max(boardW, boardH) * 0.15f);

        // Buffer to add to crossing borders to treat the min/max dimensions as if they are "white",
        // otherwise break conditions will apply to lines that cross the bounds
        int xIntersectionBuffer = 15;
        
        int leftBorderEndX = MathDistortionUtilities.FindBorderEndX
        ( 
            data, stride, W, H, (int)edgeMinX + xIntersectionBuffer, 1,  
            vVerticalMinY, vVerticalMaxY, singleLineMaxHeight, sliceWidth
        );
        int rightBorderEndX = MathDistortionUtilities.FindBorderEndX
        ( 
            data, stride, W, H, (int)edgeMaxX - xIntersectionBuffer, -1,  
            vVerticalMinY, vVerticalMaxY, singleLineMaxHeight, sliceWidth
        );

        var pts4 = new List<(float ax, float cy)>();
        int scan1MaxX = (int)(edgeMinX + boardW * 0.25f);
        // Scans columns from the left border end to a quarter of the board width, skipping any
        // column with no nonzero pixel in the band or with more than 30 percent of the band lit.
        for (int x = leftBorderEndX; x <= scan1MaxX; x += 1)
        {
            if (x < 0 || x >= W) continue;
            var dist = new List<int>();
            for (int y = vVerticalMinY; y <= vVerticalMaxY; y++)
            {
                if (y < 0 || y >= H) continue;
                if (data[y * stride + x] != 0) dist.Add(y);
            }
            
            if (dist.Count == 0) continue;
            if (dist.Count > vVerticalHeight * 0.3f) continue; // reject center divider lines
            
            // If there are multiple distinct border segments, find the medial premark.
            float bestMidY = dist[dist.Count / 2];
            pts4.Add((x, bestMidY));
        }
        // Needs five qualifying columns; otherwise falls back to the midpoint of TL.Y and BL.Y.
        float cy4 = pts4.Count >= 5 ? MathDistortionUtilities.LinearFitEval(pts4, edgeMinX) : (TL.Y + BL.Y) * 0.5f;

        var pts6 = new List<(float ax, float cy)>();
        int scan2MinX = (int)(edgeMaxX - boardW * 0.25f);
        for (int x = scan2MinX; x <= rightBorderEndX; x++)
        {
            if (x < 0 || x >= W) continue;
            var dist = new List<int>();
            for (int y = vVerticalMinY; y <= vVerticalMaxY; y++)
            {
                if (y < 0 || y >= H) continue;
                if (data[y * stride + x] != 0) dist.Add(y);
            }
            
            if (dist.Count == 0) continue;
            if (dist.Count > vVerticalHeight * 0.3f) continue; // reject center divider lines
            
            // If there are multiple distinct border segments, find the medial premark.
            float bestMidY = dist[dist.Count / 2];
            pts6.Add((x, bestMidY));
        }
        // Same rule for the right side, falling back to the midpoint of TR.Y and BR.Y.
        float cy6 = pts6.Count >= 5 ? MathDistortionUtilities.LinearFitEval(pts6, edgeMaxX) : (TR.Y + BR.Y) * 0.5f;
        
        return (cy4, cy6);
    }
    
    /// <summary>
    /// Draws on a clone: a closed outline through TL, TR, BR and BL, red dots at the corners, and
    /// full-width green lines at p4y and p6y.
    /// </summary>
    private static Mat DrawResultImage(Mat src, List<PointF> corners, float p4y, float p6y)
    {
        var resultImage = src.Clone();

        // Draw board outline: TL -> TR -> BR -> BL
        using var outerPts = new VectorOfPoint(new[]
        {
            ToPoint(corners[0]), ToPoint(corners[1]),
            ToPoint(corners[2]), ToPoint(corners[3])
        });
        using var outerPtsVec = new VectorOfVectorOfPoint(outerPts);
        CvInvoke.Polylines(resultImage, outerPtsVec, true, new MCvScalar(0, 200, 255), 1, LineType.AntiAlias);

        // Labels follow list order, so P1 to P4 here mark TL, TR, BR and BL, not the grid
        // numbering used by the distortion drawing.
        for (int i = 0; i < 4; i++)
        {
            var color = new MCvScalar(0, 0, 255);
            var pt = ToPoint(corners[i]);

            CvInvoke.Circle(resultImage, pt, 3, color, -1, LineType.AntiAlias);
            CvInvoke.PutText(resultImage, $"P{i + 1}", new(pt.X + 5, pt.Y - 5), FontFace.HersheySimplex, 0.35, color, 1, LineType.AntiAlias);
        }

        // Draw horizontal divider lines at P4y and P6y
        int W = src.Width;

        // Rounds the y value and spans from x 0 to the image width, so the two lines show the
        // offset across the whole picture.
        void DrawHLine(float yVal)
        {
            var col   = new MCvScalar(0, 255, 0);

            CvInvoke.Line(resultImage,  new(0, (int)Math.Round(yVal)), new(W, (int)Math.Round(yVal)), col, 1, LineType.AntiAlias);
        }

        DrawHLine(p4y);
        DrawHLine(p6y);

        return resultImage;
    }

    /// <summary>
    /// Same half-to-even rounding as the distortion calculator's ToPoint.
    /// </summary>
    private static Point ToPoint(PointF p) => new((int)Math.Round(p.X), (int)Math.Round(p.Y));
}
