/*
 * Computes the normal probability density at x for mean u and standard deviation sigma.
 */
using System;

namespace RenleTix.Chart
{
    public static class MathExt
    {
        /// <summary>
        /// 正态分布的公式
        /// </summary>
        public static double NormDist(double x, double u, double sigma)
        {
            // For x = u and sigma = 1, a is about 0.3989 and b is 1, so the result is about
            // 0.3989.
            double a = 1.0 / (Math.Sqrt(2 * Math.PI) * sigma);
            double b = Math.Exp(-(Math.Pow(x - u, 2)) / (2 * Math.Pow(sigma, 2)));
            return a * b;

        }



    }


}
