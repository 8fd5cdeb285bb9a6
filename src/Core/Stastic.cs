using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleTix.Core
{
    public class TrendValue
    {
        public double Value;
        public double Position;
        public DateTime Time;

        public TrendValue(double v, double pos, DateTime t)
        {
            Value = v;
            Position = pos;
            Time = t;
        }
    }
    public class SampleValue{
        public double[] Values;
        public DateTime Time;

        public SampleValue() { }

    }
    public static class Enumerable
    {

        /// <summary>
        /// Sample standard deviation, dividing by count minus one: values 2, 4, 6 give mean 4 and
        /// squared deviations summing to 8, so 8 / 2 = 4 and the result is 2. An empty source
        /// returns -1, and a single item gives 0 / 0, which is NaN. The source is enumerated
        /// several times.
        /// </summary>
        public static double Sigma<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
        {
            if (source.Count() == 0)
            {
                return -1.0;
            }

            var avg = source.Average(selector);
            var d = source.Sum(s => Math.Pow(selector(s) - avg, 2));

            return Math.Sqrt(d / (source.Count() - 1));
        }

        public static double Sigma(this IEnumerable<double> source)
        {
            return source.Sigma(d => d);
        }

        /// <summary>
        /// Measures the mean's distance to each limit in units of three sigma. An empty source
        /// returns -1. A source whose values are all equal has sigma 0, so the divisions give
        /// infinity or NaN.
        /// </summary>
        public static double CPK<TSource>(this IEnumerable<TSource> source,Func<TSource, double> selector,double usl,double lsl) {

            if (source.Count() == 0)
            {
                return -1.0;
            }

            var mean = source.Average(selector);
            var sigma = source.Sigma(selector);

            

            var usl_v = (usl - mean) / (sigma*3);
            var lsl_v = (mean - lsl) / (sigma*3);

            // The nearer limit decides: mean 10, sigma 1, usl 13, lsl 8 give 1.0 and 0.667, so
            // 0.667. A mean outside the limits gives a negative value.
            var cpk = Math.Min(usl_v, lsl_v);

            return cpk;

        }

        public static double CPK(this IEnumerable<double> source, double usl, double lsl) {

            return source.CPK(d => d, usl, lsl);
        }

        /// <summary>
        /// Counts values per bin of width step and returns one XY per non-empty bin, with X the bin
        /// start and Y the count. An empty source gives an empty list.
        /// </summary>
        public static List<XY> GetHistogram<TSource>(this IEnumerable<TSource> source,Func<TSource, double> selector,double step) {

            var rect = new List<XY>();

            foreach (var t in source)
            {
                // Each value falls into the bin at the multiple of step below it: step 0.5 turns
                // 1.7 into 3.4, rounded down to 3, giving bin 1.5.
                double x= Math.Floor(selector(t)/ step) * step;
                // Bins are matched by exact equality, which works because every key comes from the
                // same floor-times-step computation. The search is linear in the number of bins.
                var r = rect.Find(y => y.X == x);
                if (r != null)
                {
                    r.Y++;
                }
                else
                {
                    r = new XY(x, 1);
                    rect.Add(r);
                }
            }


            // Sort uses the default comparison of XY.
            rect.Sort();

            return rect;
        }

        public static List<XY> GetHistogram(this IEnumerable<double> source, double step)
        {
            return source.GetHistogram(d => d, step);
        }
    }


}
