using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace GALMEZA.Vision.Core.Processing.Distortion
{
    public static class MathDistortionUtilities
    {
        public static List<PointF> RefineOuterCorners(Mat gray, List<PointF> corners, int winSize = 9)
        {
            using VectorOfPointF vecPts = new(corners.ToArray());
            // A zero size of (-1, -1) disables the dead zone; refinement stops after 30 iterations
            // or when a corner moves less than 0.01 px.
            CvInvoke.CornerSubPix(gray, vecPts, new Size(winSize, winSize), new Size(-1, -1), new MCvTermCriteria(30, 0.01));
            return [.. vecPts.ToArray()];
        }

        public static Mat GetPreprocessMat(Mat src, byte? binaryThreshold)
        {
            Mat gray = GetGrayMat(src);

            if (binaryThreshold is not { } threshold)
                return gray;

            Mat binary = new();
            CvInvoke.Threshold(gray, binary, threshold, 255, Emgu.CV.CvEnum.ThresholdType.Binary);
            // The gray intermediate is released here because only the thresholded image is
            // returned; the caller owns whichever Mat comes back.
            gray.Dispose();
            return binary;
        }

        private static Mat GetGrayMat(Mat src)
        {
            var dst = new Mat();

            if (src.NumberOfChannels == 1)
            {
                // Single-channel input is copied rather than returned, so the result can always be
                // disposed independently of the source.
                src.CopyTo(dst);
                return dst;
            }

            CvInvoke.CvtColor(src, dst, Emgu.CV.CvEnum.ColorConversion.Bgr2Gray);
            return dst;
        }

        /// <summary>
        /// Encuentra dónde termina el borde consultando un rango de píxeles
        /// </summary>
        /// <param name="threshold">Cantidad mínima de píxeles distintos de 0 para seguir considerando borde</param>
        /// <param name="minConsecutive">Píxeles de margen para considerar que el borde se terminó </param>
        /// <returns>Valor X o Y dependiendo de la dirección</returns>
        public static int FindBorderEndX(byte[] data, int stride, int width, int height,
                              int startX, int direction, int yLo, int yHi,
                              float threshold, int maxSearch, int minConsecutive = 15)
        {
            int gapLength = 0;
            int gapStartX = -1;  // último X con cero antes del margen

            for (int i = 0; i < maxSearch; i++)
            {
                int x = startX + direction * i;
                if (x < 0 || x >= width) break;

                int nonZeroCount = 0;
                for (int y = yLo; y <= yHi; y++)
                {
                    if (y < 0 || y >= height) continue;
                    if (data[y * stride + x] != 0) nonZeroCount++;
                }

                // A column with at least threshold nonzero pixels counts as border and cancels any
                // gap in progress.
                if (nonZeroCount >= threshold)
                {
                    gapLength = 0;
                    gapStartX = -1;
                }
                else
                {
                    // The first x of a gap is remembered so the result is where the border
                    // stopped, not where the gap was confirmed; with minConsecutive 15 the
                    // returned x lies 14 steps before the confirming one.
                    if (gapLength == 0) gapStartX = x;
                    if (++gapLength >= minConsecutive)
                    {
                        return gapStartX;
                    }
                }
            }

            // If the scan leaves the image or runs maxSearch steps without a long enough gap, the
            // far end of the search range is returned even when it lies outside the image.
            return startX + direction * maxSearch;
        }

        /// <summary>
        /// Encuentra dónde termina el borde consultando un rango de píxeles
        /// </summary>
        /// <param name="threshold">Cantidad mínima de píxeles distintos de 0 para seguir considerando borde</param>
        /// <param name="minConsecutive">Píxeles de margen para considerar que el borde se terminó </param>
        /// <returns>Valor X o Y dependiendo de la dirección</returns>
        public static int FindBorderEndY(byte[] data, int stride, int width, int height,
                              int startY, int direction, int xLo, int xHi,
                              float threshold, int maxSearch, int minConsecutive = 15)
        {
            int gapLength = 0;
            int gapStartY = -1;

            for (int i = 0; i < maxSearch; i++)
            {
                int y = startY + direction * i;
                if (y < 0 || y >= height) break;

                // contamos cuántos píxeles son distintos de 0 en el rango xLo..xHi
                int nonZeroCount = 0;
                for (int x = xLo; x <= xHi; x++)
                {
                    if (x < 0 || x >= width) continue;

                    if (data[y * stride + x] != 0) nonZeroCount++;
                }

                // si los píxeles cumplen el umbral del threshold, reiniciamos el contador
                if (nonZeroCount >= threshold)
                {
                    gapLength = 0;
                    gapStartY = -1;
                }
                else
                {
                    if (gapLength == 0) gapStartY = y;
                    if (++gapLength >= minConsecutive)
                    {
                        return gapStartY;
                    }
                }
            }

            // Same fallback as the X search: the unclamped end of the search range.
            return startY + direction * maxSearch;
        }

        public static float LinearFitEval(List<(float X, float Y)> points, float evaluation)
        {
            int n = points.Count;
            // No points returns the query value itself; one point gives a constant line.
            if (n == 0) return evaluation;
            if (n == 1) return points[0].Y;

            double sumX = 0, sumY = 0, sumXY = 0, sumX2 = 0;

            foreach (var (X, Y) in points)
            {
                sumX += X;
                sumY += Y;
                sumXY += X * Y;
                sumX2 += X * X;
            }

            // denominador = n * Σx² - (Σx)²
            double denom = n * sumX2 - sumX * sumX;
            // Near-zero denominator means all X are equal and the slope is undefined, so the mean
            // Y is returned.
            if (Math.Abs(denom) < 1e-6)
            {
                return (float)(sumY / n); // Si todos los puntos tienen el mismo X, devolvemos el promedio de Y
            }

            double m = (n * sumXY - sumX * sumY) / denom;
            double b = (sumY - m * sumX) / n;

            return (float)(m * evaluation + b);
        }

        /// <summary>
        /// Busca los centroides superiores de izquierda para adelante y ese punto es el "mejor" superior izquierda
        /// </summary>
        public static bool FindOuterCorners(Mat binary, out List<PointF> corners, int topCentroids = 15)
        {
            corners = [];

            int W = binary.Cols, H = binary.Rows;
            int Wm = W / 2, Hm = H / 2;

            // 4 puntos cardinales en la imagen
            List<(float distance, PointF)> posibleTopLeft = [];
            List<(float distance, PointF)> possibleRightTop = [];
            List<(float distance, PointF)> possibleBottomRight = [];
            List<(float distance, PointF)> possibleLeftBottom = [];

            var data = ToByteArray(binary, out var stride);

            // A three-pixel frame at each edge is skipped, so border noise is never taken as a
            // corner.
            for (int y = 3; y < H - 3; y++)
            {
                int offSet = y * stride;
                for (int x = 3; x < W - 3; x++)
                {
                    // pregunta si el pixel es 0
                    if (data[offSet + x] == 0) continue;

                    float xf = x, yf = y;

                    // Each quadrant scores pixels by a diagonal projection: x + y is smallest
                    // toward top-left and largest toward bottom-right, x - y is largest toward
                    // top-right and smallest toward bottom-left.
                    if (x < Wm && y < Hm)
                        //  top-left
                        posibleTopLeft.Add((xf + yf, new PointF(xf, yf)));

                    if (x >= Wm && y < Hm)
                        // top-right
                        possibleRightTop.Add((xf - yf, new PointF(xf, yf)));

                    if (x >= Wm && y >= Hm)
                        // bottom-right
                        possibleBottomRight.Add((xf + yf, new PointF(xf, yf)));

                    if (x < Wm && y >= Hm)
                        // bottom-left
                        possibleLeftBottom.Add((xf - yf, new PointF(xf, yf)));
                }
            }

            // Averaging the best few candidates rather than taking one extreme pixel damps single
            // noisy pixels; with the default of 15 each corner is the mean of up to 15 points.
            PointF topLeft = GetCentroid(posibleTopLeft.OrderBy(t => t.distance).Take(topCentroids).Select(t => t.Item2));
            PointF topRight = GetCentroid(possibleRightTop.OrderByDescending(t => t.distance).Take(topCentroids).Select(t => t.Item2));
            PointF rightBottom = GetCentroid(possibleBottomRight.OrderByDescending(t => t.distance).Take(topCentroids).Select(t => t.Item2));
            PointF bottomLeft = GetCentroid(possibleLeftBottom.OrderBy(t => t.distance).Take(topCentroids).Select(t => t.Item2));

            // An empty quadrant yields the (-1, -1) sentinel from GetCentroid, which fails the
            // whole search.
            if (topLeft.X < 0 || topRight.X < 0 || rightBottom.X < 0 || bottomLeft.X < 0)
                return false;

            const int RequiredCorners = 4;
            var list = new List<PointF>(RequiredCorners);
            CollectionsMarshal.SetCount(list, RequiredCorners);
            var span = CollectionsMarshal.AsSpan(list);

            // Corner order is clockwise from top-left: top-left, top-right, bottom-right,
            // bottom-left.
            span[0] = topLeft;
            span[1] = topRight;
            span[2] = rightBottom;
            span[3] = bottomLeft;

            corners = list;

            return true;
        }

        // ajuste cuadrático para que se ajuste más al borde
        public static Func<float, float>? FitParabola(List<PointF> points)
        {
            if (points.Count < MathDistortionConstants.MinRegressionLinePoints)
                return null;

            // X is centred on its mean before forming powers up to u⁴, which keeps the normal
            // equations far better conditioned for pixel coordinates in the hundreds.
            double meanX = points.Average(p => p.X);

            double n = 0, sumU = 0, sumU2 = 0, sumU3 = 0, sumU4 = 0;
            double sumY = 0, sumUY = 0, sumU2Y = 0;

            foreach (var p in points)
            {
                var xi = p.X;
                var yi = p.Y;

                var u = xi - meanX;
                var u2 = u * u;

                n++;
                sumU += u;
                sumU2 += u2;
                sumU3 += u2 * u;
                sumU4 += u2 * u2;

                sumY += yi;
                sumUY += u * yi;
                sumU2Y += u2 * yi;
            }

            // Normal equations for y = a·u² + B·u + c; the returned function shifts the query by
            // the same mean.
            var A = new[,]
            {
                { sumU4, sumU3, sumU2 },
                { sumU3, sumU2, sumU },
                { sumU2, sumU,  n }
            };

            var b = new[] { sumU2Y, sumUY, sumY };

            if (Solve3x3(A, b, out var sol) == false)
                return null;

            double a = sol[0], B = sol[1], c = sol[2];

            return xq =>
            {
                double u = xq - meanX;
                return (float)(a * u * u + B * u + c);
            };
        }

        // resolver el sistema de 3 incognitas para sacar las 3 variables
        public static bool Solve3x3(double[,] A, double[] b, out double[] x)
        {
            x = new double[3];

            double[,] M = new double[3, 4];

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    M[i, j] = A[i, j];
                M[i, 3] = b[i];
            }

            for (int i = 0; i < 3; i++)
            {
                int p = i;
                for (int k = i + 1; k < 3; k++)
                    if (Math.Abs(M[k, i]) > Math.Abs(M[p, i])) p = k;
                for (int j = 0; j <= 3; j++)
                {
                    (M[i, j], M[p, j]) = (M[p, j], M[i, j]);
                }

                if (Math.Abs(M[i, i]) < 1e-12) return false;
                for (int k = i + 1; k < 3; k++)
                {
                    double f = M[k, i] / M[i, i];
                    for (int j = i; j <= 3; j++) M[k, j] -= f * M[i, j];
                }
            }

            // Back substitution on the upper triangular system, last unknown first.
            for (int i = 2; i >= 0; i--)
            {
                x[i] = M[i, 3];
                for (int j = i + 1; j < 3; j++) x[i] -= M[i, j] * x[j];
                x[i] /= M[i, i];
            }
            return true;

        }

        public static float Median(List<float> v)
        {
            if (v.Count == 0) return 0f;
            var s = v.OrderBy(val => val).ToList();
            var n = s.Count;

            if (n % 2 == 1) return s[n / 2];
            // Even counts average the two middle values; an empty list returns 0.
            return (s[n / 2 - 1] + s[n / 2]) * 0.5f;
        }

        public static float GetDistanceBetweenPoints(PointF a, PointF b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return (float)(Math.Sqrt(dx * dx + dy * dy));
        }

        public static PointF GetCentroid(IEnumerable<PointF> points)
        {
            if (points.Any() == false)
                return new PointF(-1, -1);

            var list = points.ToList();

            return new PointF(list.Average(p => p.X), list.Average(p => p.Y));
        }

        public static byte[] ToByteArray(Mat mat, out int stride)
        {
            stride = mat.Step;
            // Rows times step bytes covers any row padding, so callers must index with the
            // returned stride, not the width.
            byte[] arr = new byte[mat.Rows * stride];
            Marshal.Copy(mat.DataPointer, arr, 0, arr.Length);
            return arr;
        }

        public static Func<float, float>? FitLine(List<PointF> points)
        {
            if (points.Count < 2) return null;

            double meanX = points.Average(p => p.X);

            double Sxx = 0, Sxy = 0, avgY = 0;

            foreach (var p in points)
            {
                float xi = p.X, yi = p.Y;
                double dx = xi - meanX;
                Sxx += dx * dx;
                Sxy += dx * yi;
                avgY += yi;
            }

            // Centring makes the intercept equal to mean Y at mean X; identical X values give a
            // flat line at mean Y.
            double slope = Sxx > 1e-12 ? Sxy / Sxx : 0.0;
            double intercept = avgY / points.Count;
            double mx = meanX;

            return xq => (float)(slope * (xq - mx) + intercept);
        }

        /// <summary>
        /// Ajuste por gradiente, comparamos la parabola con la linea recta según el MSE (Error Cuadrado),
        /// si la parabola tiene mayor precisión se retorna como ajuste de gradiente
        /// </summary>
        public static Func<float, float>? FitBestRegression(List<PointF> pts, float k = MathDistortionConstants.ParabolaToLineFit)
        {
            if (pts.Count < 2)
                return null;

            var line = FitLine(pts);
            if (line is null) return null;
            // Fewer than five points are too few for the parabola, which requires at least five.
            if (pts.Count < MathDistortionConstants.MinRegressionLinePoints) return line;

            var parabola = FitParabola(pts);
            if (parabola is null) return line;

            double mseLine = GetMSE(pts, line);

            // usamos la parábola si su MSE es menor que ese porcentaje del de la recta, si no la recta
            // k is a ratio: with k 0.8 the parabola must cut the line's mean squared error by more
            // than 20 percent to be chosen.
            bool useParabola = GetMSE(pts, parabola) < (mseLine * k);

            return useParabola ? parabola : line;
        }

        /// <summary>
        /// Obtiene el Error Cuadrado entre los puntos y la función de ajuste
        /// </summary>
        /// <param name="fit">Un x evaluado para insertar en el polinomio (ecuación de polinomio)</param>
        public static double GetMSE(List<PointF> points, Func<float, float> fit)
            => points.Average(p =>
            {
                double d = fit(p.X) - p.Y;
                return d * d;
            });
    }
}
