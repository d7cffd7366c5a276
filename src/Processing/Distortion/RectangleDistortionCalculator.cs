/*
 * Locates a 3x3 grid of nine points on a rectangular target in a BGR image and derives distortion
 * angles from it. Process validates the input, and ProcessMat binarises the image, finds the four
 * outer corners on the binary image, refines them on a grayscale copy and places them as P1, P3,
 * P7 and P9. FindDividerAxes samples divider pixels inside the board near each edge and fits them
 * to get the coordinate where each divider meets its edge. FindEdgeMidpoint then traces the outer
 * border along that edge and reads the border point at that coordinate, giving P2, P4, P6 and P8.
 * ComputeP5 adds the centre point, the grid is turned into angles, and DrawResultImage returns an
 * annotated copy of the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GALMEZA.Vision.Core.Models.Images;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace GALMEZA.Vision.Core.Processing.Distortion;

public static class RectangleDistortionCalculator
{
    public const bool AttemptCurveFitting = true;
    
    /// <summary>
    /// Rejects a null or empty Mat with FileNotFoundException and anything other than three
    /// channels with InvalidOperationException, then runs the pipeline. The returned image is a new
    /// Mat that the caller owns and must dispose, and binaryThreshold is passed on to
    /// GetPreprocessMat unchanged.
    /// </summary>
    public static (ImageDistortionMeasurement.RectangleDistortionGridPoints gridPoints, ImageDistortionMeasurement.RectangleDistortionAngles angles, Mat drawnImage) 
        Process(Mat source, byte? binaryThreshold = null)
    {
        if (source == null || source.IsEmpty) 
            throw new System.IO.FileNotFoundException("Image mat is not valid for image distortion");

        if (source.NumberOfChannels != 3)
            throw new InvalidOperationException("Input image must have 3 channels (BGR).");

        return ProcessMat(source, binaryThreshold);
    }
    
    private static (ImageDistortionMeasurement.RectangleDistortionGridPoints, ImageDistortionMeasurement.RectangleDistortionAngles, Mat) 
        ProcessMat(Mat source, byte? binaryThreshold)
    {
        // The binary image lives only for this call; all pixel scans below read it, while corner
        // refinement works on the grayscale copy of the source made next.
        using var preprocessMat = MathDistortionUtilities.GetPreprocessMat(source, binaryThreshold);
        if (!MathDistortionUtilities.FindOuterCorners(preprocessMat, out var fineCorners))
            throw new InvalidOperationException("Could not find the four outer corners.");

        using var grayMat = new Mat();
        CvInvoke.CvtColor(source, grayMat, ColorConversion.Bgr2Gray);
        // RefineOuterCorners returns a list that replaces the coarse one; BuildGridPoints relies
        // on its order being TL, TR, BR, BL.
        fineCorners = MathDistortionUtilities.RefineOuterCorners(grayMat, fineCorners);

        var grid = BuildGridPoints(preprocessMat, fineCorners);
        // ComputeP5 reads P2 and P8, so it has to run after BuildGridPoints, and before
        // FromDistortionPoints so that the angles see a fully filled grid.
        ComputeP5(grid);
        var angles = ImageDistortionMeasurement.RectangleDistortionAngles.FromDistortionPoints(grid);
        var resultImage = DrawResultImage(source, grid);
        return (grid, angles, resultImage);
    }
    
    /// <summary>
    /// P holds the grid row by row, so index = row * 3 + column: corners go to 0, 2, 6 and 8, edge
    /// midpoints to 1, 3, 5 and 7, and index 4 is left for ComputeP5.
    /// </summary>
    private static ImageDistortionMeasurement.RectangleDistortionGridPoints 
        BuildGridPoints(Mat binary, List<PointF> corners)
    {
        var cTl = corners[0];
        var cTr = corners[1];
        var cBr = corners[2];
        var cBl = corners[3];

        var distortionGrid = new ImageDistortionMeasurement.RectangleDistortionGridPoints();

        distortionGrid.P[0] = cTl;      // P1
        distortionGrid.P[2] = cTr;      // P3
        distortionGrid.P[6] = cBl;      // P7
        distortionGrid.P[8] = cBr;      // P9
        
        // The byte copy is indexed as data[y * stride + x], one byte per pixel; FindEdgeMidpoint
        // makes its own copy on each of its four calls.
        var data = MathDistortionUtilities.ToByteArray(binary, out int stride);
        var (topCenterX, bottomCenterX, leftCenterY, rightCenterY) 
            = FindDividerAxes(data, stride, binary.Cols, binary.Rows, cTl, cTr, cBr, cBl);

        // Horizontal edges are queried at a divider x and return the border y there; vertical
        // edges are queried at a divider y and return the border x.
        distortionGrid.P[1] = FindEdgeMidpoint(binary, cTl, cTr, true,  topCenterX);
        distortionGrid.P[3] = FindEdgeMidpoint(binary, cTl, cBl, false, leftCenterY);
        distortionGrid.P[5] = FindEdgeMidpoint(binary, cTr, cBr, false, rightCenterY);
        distortionGrid.P[7] = FindEdgeMidpoint(binary, cBl, cBr, true,  bottomCenterX);

        return distortionGrid;
    }
    
    /// <summary>
    /// Comparing the image centre with the edge's corner midpoint tells which side of the picture
    /// the edge lies on, so the scan starts from that outer side. The same corner midpoint is
    /// returned when too few border pixels are found.
    /// </summary>
    private static PointF FindEdgeMidpoint(Mat binary, PointF cA, PointF cB, bool horizontal, float queryCoord)
    {
        int width = binary.Cols, height = binary.Rows;
        var imgCen = new PointF(width * 0.5f, height * 0.5f);
        var edgeMid = new PointF((cA.X + cB.X) * 0.5f, (cA.Y + cB.Y) * 0.5f);

        byte[] data = MathDistortionUtilities.ToByteArray(binary, out int stride);

        return horizontal 
            ? FindEdgeMidpointHorizontal(cA, cB, queryCoord, width, height, imgCen, edgeMid, data, stride) 
            : FindEdgeMidpointVertical  (cA, cB, queryCoord, width, height, imgCen, edgeMid, data, stride);
    }

    private static PointF FindEdgeMidpointVertical
        (PointF cA, PointF cB, float queryCoord, int width, int height, PointF imgCen, PointF edgeMid, byte[] data, int stride)
    {
        // Vertical edge (left or right). Scanline indexed by y, measure found x.
        // y-range spans between top corner (cA) and bottom corner (cB).
        int y0 = (int)Math.Min(cA.Y, cB.Y);
        // Casting truncates, so fractional corner coordinates drop their fraction, e.g. corners at
        // y 40.7 and 810.2 scan rows 40 through 810.
        int y1 = (int)Math.Max(cA.Y, cB.Y);

        // If the image center is on the right (C), scanning from the left (P_start) gets the farthest outward edge.
        // If the image center is on the left (A), scanning from the right (P_end) gets the farthest outward edge.
        bool scanFromLeft = imgCen.X > edgeMid.X;

        // Samples are stored swapped as (y, x), so the regression and the fallback below treat y
        // as the input and x as the value to predict.
        var bpoints = new List<PointF>();
        for (int y = y0; y <= y1; y++)
        {
            // Rows outside the image are skipped, so corners lying partly outside the frame do not
            // cause out-of-range reads; rows with no nonzero pixel add no sample.
            if (y < 0 || y >= height) continue;

            // Sweep horizontally to find the border point.
            if (scanFromLeft) 
                IterateDataFromLeft(width, data, stride, bpoints, y);
            else 
                IterateDataFromRight(width, data, stride, bpoints, y);
        }

        // With fewer than five samples no fit is attempted and the straight midpoint between the
        // two corners is used.
        if (bpoints.Count < 5)
            return edgeMid;

        var func = MathDistortionUtilities.FitBestRegression(bpoints);
        // A fitted function maps the query y to a border x, giving the point (x, queryCoord).
        if (func != null)
            return new(func(queryCoord), queryCoord);

        // Fallback: linear interpolation to find border at queryCoord.
        float belowY = float.MinValue, belowX = 0;
        float aboveY = float.MaxValue, aboveX = 0;
        // Finds the nearest sample at or below and at or above queryCoord; e.g. samples at y 299
        // (x 101) and y 302 (x 104) with queryCoord 300.5 interpolate to x = 101 + 1.5 / 3 * 3 =
        // 102.5.
        foreach (var bp in bpoints)
        {
            float by = bp.X, bx = bp.Y;
            if (by <= queryCoord && by > belowY) { belowY = by; belowX = bx; }
            if (by >= queryCoord && by < aboveY) { aboveY = by; aboveX = bx; }
        }

        // When queryCoord equals a sample's y exactly, both neighbours are that sample and aboveY
        // > belowY fails, so the median is used; it is also used when queryCoord lies outside the
        // sampled range.
        if (belowY > float.MinValue && aboveY < float.MaxValue && aboveY > belowY)
        {
            float interpolatedX = belowX + (queryCoord - belowY) / (aboveY - belowY) * (aboveX - belowX);
            return new(interpolatedX, queryCoord);
        }

        // p.Y holds the x values here because of the swapped storage.
        return new(MathDistortionUtilities.Median(bpoints.Select(p => p.Y).ToList()), queryCoord);
    }

    private static PointF FindEdgeMidpointHorizontal
        (PointF cA, PointF cB, float queryCoord, int width, int height, PointF imgCen, PointF edgeMid, byte[] data, int stride)
    {
        // Horizontal edge (top or bottom). Scanline indexed by x, measure found y.
        // x-range spans between left corner (cA) and right corner (cB).
        bool scanFromTop = imgCen.Y > edgeMid.Y;
        int x0 = (int)Math.Min(cA.X, cB.X), x1 = (int)Math.Max(cA.X, cB.X);

        // Unlike the vertical case, samples keep their natural (x, y) order, so the fit predicts y
        // from x.
        var bpoints = new List<PointF>();
        for (int x = x0; x <= x1; x++)
        {
            if (x < 0 || x >= width) continue;

            if (scanFromTop) 
                IterateDataFromTop(height, data, stride, bpoints, x);
            else 
                IterateDataFromBottom(height, data, stride, bpoints, x);
        }

        // Same five-sample minimum as the vertical edge.
        if (bpoints.Count < 5)
            return edgeMid;
        
        var func = MathDistortionUtilities.FitBestRegression(bpoints);
        if (func != null)
            return new(queryCoord, func(queryCoord));

        // Fallback: linear interpolation to find border at queryCoord.
        float belowX = float.MinValue, belowY = 0;
        float aboveX = float.MaxValue, aboveY = 0;
        // Same neighbour search with the roles of x and y exchanged; e.g. samples (499, 60) and
        // (501, 64) with queryCoord 500 give y = 60 + 1 / 2 * 4 = 62.
        foreach (var bp in bpoints)
        {
            float bx = bp.X, by = bp.Y;
            if (bx <= queryCoord && bx > belowX) { belowX = bx; belowY = by; }
            if (bx >= queryCoord && bx < aboveX) { aboveX = bx; aboveY = by; }
        }

        if (belowX > float.MinValue && aboveX < float.MaxValue && aboveX > belowX)
        {
            float interpolatedY = belowY + (queryCoord - belowX) / (aboveX - belowX) * (aboveY - belowY);
            return new(queryCoord, interpolatedY);
        }

        // Median of the found y values when no bracketing pair exists.
        return new(queryCoord, MathDistortionUtilities.Median(bpoints.Select(p => p.Y).ToList()));
    }

    // =========================================================
    // Helper methods
    // =========================================================
    
    private static void IterateDataFromLeft(int width, byte[] data, int stride, List<PointF> bpoints, int y)
    {
        // Walks the row from column 0, records only the first nonzero pixel as (y, x) and stops; a
        // row with no nonzero pixel adds nothing.
        for (int x = 0; x < width; x++)
        {
            if (data[y * stride + x] != 0) 
            {
                bpoints.Add(new(y, x));
                break;
            }
        }
    }

    private static void IterateDataFromRight(int width, byte[] data, int stride, List<PointF> bpoints, int y)
    {
        // Same as the left scan but starting at the last column, so it finds the rightmost nonzero
        // pixel of the row.
        for (int x = width - 1; x >= 0; x--)
        {
            if (data[y * stride + x] != 0) 
            {
                bpoints.Add(new(y, x));
                break;
            }
        }
    }

    private static void IterateDataFromBottom(int height, byte[] data, int stride, List<PointF> bpoints, int x)
    {
        // Walks the column upward from the last row and records the lowest nonzero pixel as (x,
        // y).
        for (int y = height - 1; y >= 0; y--)
        {
            if (data[y * stride + x] != 0) 
            {
                bpoints.Add(new(x, y));
                break;
            }
        }
    }

    private static void IterateDataFromTop(int height, byte[] data, int stride, List<PointF> bpoints, int x)
    {
        // Walks the column down from row 0 and records the topmost nonzero pixel as (x, y).
        for (int y = 0; y < height; y++)
        {
            if (data[y * stride + x] != 0) 
            {
                bpoints.Add(new(x, y));
                break;
            }
        }
    }
    
    /// <summary>
    /// Expects ascending values, as the row scans in FindDividerAxes add x in increasing order.
    /// Values whose neighbours differ by at most 2 form one cluster, e.g. 10, 11, 12, 50, 51, 90
    /// gives clusters centred at 11, 50.5 and 90. An empty list yields 0 and a single value is
    /// returned as is.
    /// </summary>
    private static float MultipleClusterCenter(List<int> distribution)
    {
        if (distribution.Count == 0) return 0f;
        if (distribution.Count == 1) return distribution[0];

        var clusters = new List<(float center, int width)>();
        int s = distribution[0];
        int e = distribution[0];

        for (int i = 1; i < distribution.Count; i++)
        {
            if (distribution[i] - distribution[i - 1] <= 2) // 2 pixel grouping tolerance
            {
                e = distribution[i];
            }
            else
            {
                clusters.Add(((s + e) * 0.5f, e - s + 1));
                s = distribution[i];
                e = distribution[i];
            }
        }
        clusters.Add(((s + e) * 0.5f, e - s + 1));

        // A single run returns its own centre, e.g. 40, 41, 43 gives 41.5.
        if (clusters.Count == 1) return clusters[0].center;

        // If there are multiple clusters, we elect to find the center of the medial borders of the frame.
        // From experience, optical distortion, such as halation and bloom near white backgrounds, occur at the extremities, 
        // and lens scratching is more common near edges + the possibility of borders being misidentified and thus lost is high.
        // To resolve this, we only factor in the first and last nonzero clusters into the computation of proper distortion.
        if (clusters.Count % 2 != 0) return clusters[clusters.Count / 2].center; 

        // With an odd number of clusters the middle one was returned above (50.5 in the earlier
        // example); with an even number the result is the mean of the outermost centres, e.g.
        // clusters at 10.5 and 51 give 30.75.
        float first = clusters[0].center;
        float last  = clusters[clusters.Count - 1].center;
        return (first + last) * 0.5f;
    }

    private static (float topCenterX, float bottomCenterX, float leftCenterY, float rightCenterY) 
        FindDividerAxes(byte[] data, int stride, int W, int H, PointF TL, PointF TR, PointF BR, PointF BL)
    {
        // Board extents come from the outermost corner on each side, e.g. corners spanning x 100
        // to 1100 and y 50 to 850 give boardW 1000 and boardH 800.
        float edgeMinX = Math.Min(TL.X, BL.X);
        float edgeMaxX = Math.Max(TR.X, BR.X);
        float edgeMinY = Math.Min(TL.Y, TR.Y);
        float edgeMaxY = Math.Max(BL.Y, BR.Y);

        float boardW = edgeMaxX - edgeMinX;
        float boardH = edgeMaxY - edgeMinY;

        // the valid "interior" of the board used to sample dividers
        int vVerticalMinY    = (int)(edgeMinY + boardH * 0.20f);
        int vVerticalMaxY    = (int)(edgeMaxY - boardH * 0.20f);
        // In that example the column band is rows 210 to 690, 480 rows tall, leaving out the top
        // and bottom 20 percent of the board.
        int vVerticalHeight  = vVerticalMaxY - vVerticalMinY;

        int vHorizontalMinX  = (int)(edgeMinX + boardW * 0.15f);
        int vHorizontalMaxX  = (int)(edgeMaxX - boardW * 0.15f);
        // In that example the row band is columns 250 to 950, 700 wide, dropping 15 percent at
        // each side.
        int vHorizontalWidth = vHorizontalMaxX - vHorizontalMinX;

        float singleLineMaxHeight = vVerticalHeight * 0.8f;
        float singleLineMaxWidth  = vHorizontalWidth  * 0.8f;

        // Both line limits are 80 percent of a band (384 and 560 in the example), and sliceWidth
        // is 15 percent of the larger board side (150); all three are only passed on to the
        // border-end searches.
        int sliceWidth = (int)(Math.Max(boardW, boardH) * 0.15f);

        // buffer to add to crossing borders to treat the min/max dimensions as if they are "white",
        // otherwise break conditions will apply to lines that cross the bounds
        int xIntersectionBuffer = 15, yIntersectionBuffer = 15;
        
        // Each search starts 15 pixels inside the board edge, with +1 passed for the left and top
        // sides and -1 for the right and bottom; the results bound the column and row ranges
        // scanned below.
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
        int topBorderEndY = MathDistortionUtilities.FindBorderEndY
        (
            data, stride, W, H, (int)edgeMinY + yIntersectionBuffer, 1,  
            vHorizontalMinX, vHorizontalMaxX, singleLineMaxWidth, sliceWidth
        );
        int bottomBorderEndY = MathDistortionUtilities.FindBorderEndY
        (
            data, stride, W, H, (int)edgeMaxY - yIntersectionBuffer, -1,  
            vHorizontalMinX, vHorizontalMaxX, singleLineMaxWidth, sliceWidth
        );

        var leftDividerPoints = new List<(float along, float across)>();
        int scan1MaxX = (int)(edgeMinX + boardW * 0.25f);
        // Columns from the left border end up to a quarter of the board width (x 350 in the
        // example) are scanned; columns outside the image are skipped.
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
            // In the example a column with more than 144 nonzero pixels in the band is dropped;
            // otherwise the middle entry of the y list is taken as that column's divider position.
            if (dist.Count > vVerticalHeight * 0.3f) continue; // reject center divider lines
                
            // If there are multiple distinct border segments, find the medial premark.
            float bestMidY = dist[dist.Count / 2];
            leftDividerPoints.Add((x, bestMidY));
        }
        // At least five sampled columns are needed. The (x, y) samples are passed with the left
        // extent to LinearFitEval, and otherwise the midpoint of the left corners' y is used; the
        // result is the y at which FindEdgeMidpoint queries the left edge.
        float leftCenterY = leftDividerPoints.Count >= 5 ? MathDistortionUtilities.LinearFitEval(leftDividerPoints, edgeMinX) : (TL.Y + BL.Y) * 0.5f;

        var rightDividerPoints = new List<(float along, float across)>();
        int scan2MinX = (int)(edgeMaxX - boardW * 0.25f);
        // Mirror of the left scan, from three quarters of the width up to the right border end.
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
            rightDividerPoints.Add((x, bestMidY));
        }
        float rightCenterY = rightDividerPoints.Count >= 5 ? MathDistortionUtilities.LinearFitEval(rightDividerPoints, edgeMaxX) : (TR.Y + BR.Y) * 0.5f;

        var topDividerPoints = new List<(float along, float across)>();
        int scan3MaxY = (int)(edgeMinY + boardH * 0.20f);
        // Rows from the top border end down to 20 percent of the board height are scanned, and
        // samples are stored as (y, x) so the fit predicts x from y.
        for (int y = topBorderEndY; y <= scan3MaxY; y++)
        {
            if (y < 0 || y >= H) continue;

            var dist = new List<int>();
            for (int x = vHorizontalMinX; x <= vHorizontalMaxX; x++)
            {
                if (x < 0 || x >= W) continue;
                if (data[y * stride + x] != 0) dist.Add(x);
            }

            if (dist.Count == 0) continue;
            if (dist.Count > vHorizontalWidth * 0.3f) continue; // reject center divider lines

            // Row samples use the cluster centre rather than the middle entry, so several separate
            // runs in one row collapse to a single x.
            float bestMidX = MultipleClusterCenter(dist);
            topDividerPoints.Add((y, bestMidX));
        }
        float topCenterX = topDividerPoints.Count >= 5 ? MathDistortionUtilities.LinearFitEval(topDividerPoints, edgeMinY) : (TL.X + TR.X) * 0.5f;

        var bottomDividerPoints = new List<(float along, float across)>();
        int scan4MinY = (int)(edgeMaxY - boardH * 0.20f);
        for (int y = scan4MinY; y <= bottomBorderEndY; y++)
        {
            if (y < 0 || y >= H) continue;

            var dist = new List<int>();
            for (int x = vHorizontalMinX; x <= vHorizontalMaxX; x++)
            {
                if (x < 0 || x >= W) continue;
                if (data[y * stride + x] != 0) dist.Add(x);
            }

            if (dist.Count == 0) continue;
            if (dist.Count > vHorizontalWidth * 0.3f) continue; // reject center divider lines

            float bestMidX = MultipleClusterCenter(dist);
            bottomDividerPoints.Add((y, bestMidX));
        }
        // The bottom scan mirrors the top one, with the corner-midpoint x as fallback when fewer
        // than five rows qualify.
        float bottomCenterX = bottomDividerPoints.Count >= 5 ? MathDistortionUtilities.LinearFitEval(bottomDividerPoints, edgeMaxY) : (BL.X + BR.X) * 0.5f;

        return (topCenterX, bottomCenterX, leftCenterY, rightCenterY);
    }

    /// <summary>
    /// Places P5 on the segment from P2 to P8 at their mean height. The ratio there is 0.5, so e.g.
    /// P2 (500, 60) and P8 (520, 840) give (510, 450). When the two differ by 1 pixel or less
    /// vertically, the division is avoided and the x mean is used directly. P4 and P6 do not affect
    /// P5.
    /// </summary>
    private static void ComputeP5(ImageDistortionMeasurement.RectangleDistortionGridPoints g)
    {
        var p2 = g.P[1];
        var p8 = g.P[7];

        float centerY = (p2.Y + p8.Y) * 0.5f;
        float centerX = Math.Abs(p8.Y - p2.Y) > 1f
                       ? p2.X + (p8.X - p2.X) * (centerY - p2.Y) / (p8.Y - p2.Y)
                       : (p2.X + p8.X) * 0.5f;

        g.P[4] = new(centerX, centerY);
    }

    /// <summary>
    /// Draws on a clone so the source stays unchanged. White lines join row and column neighbours
    /// of the grid, the outer quadrilateral is drawn in BGR (0, 200, 255), and each point gets a
    /// filled red dot and its P1 to P9 label.
    /// </summary>
    private static Mat DrawResultImage(Mat src, ImageDistortionMeasurement.RectangleDistortionGridPoints g)
    {
        var resultImage = src.Clone();
        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 2; c++)
                CvInvoke.Line(resultImage, ToPoint(g.P[r * 3 + c]), ToPoint(g.P[r * 3 + c + 1]), new MCvScalar(255, 255, 255), 1, LineType.AntiAlias);
        }
        for (int c = 0; c < 3; c++)
        {
            for (int r = 0; r < 2; r++)
                CvInvoke.Line(resultImage, ToPoint(g.P[r * 3 + c]), ToPoint(g.P[(r + 1) * 3 + c]), new MCvScalar(255, 255, 255), 1, LineType.AntiAlias);
        }
        // The order P1, P3, P9, P7 walks the perimeter; taking indices 0, 2, 6, 8 in order would
        // draw crossing diagonals.
        using var outerPts = new Emgu.CV.Util.VectorOfPoint(new[] { ToPoint(g.P[0]), ToPoint(g.P[2]), ToPoint(g.P[8]), ToPoint(g.P[6]) });
        using var outerPtsVec = new Emgu.CV.Util.VectorOfVectorOfPoint(outerPts);
        CvInvoke.Polylines(resultImage, outerPtsVec, true, new MCvScalar(0, 200, 255), 1, LineType.AntiAlias);

        for (int i = 0; i < 9; i++)
        {
            var color = new MCvScalar(0, 0, 255);
            var pt = ToPoint(g.P[i]);

            CvInvoke.Circle(resultImage, pt, 3, color, -1, LineType.AntiAlias);
            CvInvoke.PutText(resultImage, $"P{i+1}", new(pt.X + 5, pt.Y - 5), FontFace.HersheySimplex, 0.35, color, 1, LineType.AntiAlias);
        }
        return resultImage;
    }
    
    /// <summary>
    /// Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    private static Point ToPoint(PointF p) => new((int)Math.Round(p.X), (int)Math.Round(p.Y));
}
