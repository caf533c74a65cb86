using System;

namespace HIDSP15
{
    /// <summary>
    /// The perspective transform that takes four source points (camera) onto four destination
    /// points (screen). Points are given as x0, y0 .. x3, y3 in the same order on both sides.
    /// </summary>
    public class CalibrationMapping
    {
        private readonly float[] source = new float[8];
        private readonly float[] destination = new float[8];

        public void setSource(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            new float[] { x0, y0, x1, y1, x2, y2, x3, y3 }.CopyTo(source, 0);
        }

        public void setDestination(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            new float[] { x0, y0, x1, y1, x2, y2, x3, y3 }.CopyTo(destination, 0);
        }

        /// <summary>
        /// Returns the 3x3 matrix h, row by row with h[8] = 1, so that a source point (x, y) goes to
        /// ((h0 x + h1 y + h2) / w, (h3 x + h4 y + h5) / w) with w = h6 x + h7 y + 1.
        /// </summary>
        public float[] computeWarp()
        {
            // Each point pair gives two linear equations in h0..h7.
            double[,] a = new double[8, 9];
            for (int i = 0; i < 4; i++)
            {
                double x = source[2 * i], y = source[2 * i + 1], u = destination[2 * i], v = destination[2 * i + 1];
                double[] rowU = { x, y, 1, 0, 0, 0, -u * x, -u * y, u };
                double[] rowV = { 0, 0, 0, x, y, 1, -v * x, -v * y, v };
                for (int c = 0; c < 9; c++)
                {
                    a[2 * i, c] = rowU[c];
                    a[2 * i + 1, c] = rowV[c];
                }
            }
            // Gauss-Jordan elimination with partial pivoting.
            for (int col = 0; col < 8; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 8; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                for (int c = 0; c < 9; c++)
                {
                    double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
                }
                for (int r = 0; r < 8; r++)
                {
                    if (r == col) continue;
                    double f = a[r, col] / a[col, col];
                    for (int c = col; c < 9; c++)
                        a[r, c] -= f * a[col, c];
                }
            }
            float[] h = new float[9];
            for (int i = 0; i < 8; i++)
                h[i] = (float)(a[i, 8] / a[i, i]);
            h[8] = 1;
            return h;
        }
    }
}
