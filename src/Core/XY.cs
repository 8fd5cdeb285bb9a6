/*
 * Holds a mutable X, Y point whose ordering looks only at X.
 */
using System;

namespace RenleTix.Core
{
    public class XY : IComparable
    {
        public double X;
        public double Y;

        public XY(double x, double y)
        {
            X = x;
            Y = y;
        }
        public int CompareTo(object obj)
        {
            XY v = obj as XY;
            // Y is ignored, so points with equal X compare as 0.
            return this.X.CompareTo(v.X);
        }
    }
}
