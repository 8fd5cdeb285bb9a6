/*
 * Tests ScanDataItem's trend and histogram and the Sigma and CPK extensions on items built by
 * hand, with no database. Item fills the mixed lane values, their averages and one record per scan
 * directly.
 */
using System;
using System.Linq;
using RenleTix.Core;
using RenleTix.Core.Model;
using Xunit;

namespace MonitorReport.Tests
{
    public class ScanDataTests
    {
        static readonly DateTime T0 = new DateTime(2020, 1, 1);

        public ScanDataTests()
        {
            Start.Profiles();
        }

        /// <summary>
        /// One scan per row, one lane per column; scan i lies at position 100 (i + 1) and time
        /// T0 + i minutes, its average over its non-NaN lanes.
        /// </summary>
        static ScanDataItem Item(params double[][] scans)
        {
            var item = new ScanDataItem();
            for (int i = 0; i < scans.Length; i++)
            {
                item.MixCuttingValues.Add(scans[i].Select(v => new BoltValue(0, 0, v)).ToArray());
                item.MixCuttingAverages.Add(scans[i].Where(v => !double.IsNaN(v)).Average());
                item.Values.Add(new lc_tgRecord { nProcessLen = 100 * (i + 1), tTime = T0.AddMinutes(i) });
            }
            return item;
        }

        /// <summary>
        /// Rounds each bin start to 10 places, since a bin start computed from the step can carry a
        /// tiny floating error.
        /// </summary>
        static (double, double)[] Bins(System.Collections.Generic.IEnumerable<XY> xys) =>
            xys.Select(p => (Math.Round(p.X, 10), p.Y)).ToArray();

        [Fact]
        public void TrendGivesLaneAveragesOrOneLane()
        {
            var item = Item(new[] { 1.0, 2 }, new[] { 3.0, double.NaN }, new[] { 5.0, 6 });

            // Lane −1 gives each scan's lane average with NaN left out, and a lane number gives
            // that lane's value with NaN kept. Position and Time come from the record's
            // nProcessLen and tTime.
            Assert.Equal(new[] { (1.5, 100.0, T0), (3.0, 200.0, T0.AddMinutes(1)), (5.5, 300.0, T0.AddMinutes(2)) },
                item.GetTrend(-1).Select(t => (t.Value, t.Position, t.Time)));
            Assert.Equal(new[] { (2.0, 100.0, T0), (double.NaN, 200.0, T0.AddMinutes(1)), (6.0, 300.0, T0.AddMinutes(2)) },
                item.GetTrend(1).Select(t => (t.Value, t.Position, t.Time)));
            // A lane past the last one, or an item with no scans, yields nothing.
            Assert.Empty(item.GetTrend(2));
            Assert.Empty(new ScanDataItem().GetTrend(0));
        }

        [Fact]
        public void HistogramBinsDownAndSkipsNaNAndMissingLanes()
        {
            var item = Item(new[] { 0.12, 0.14 }, new[] { -0.12, double.NaN }, new[] { 0.31, 0.06 });

            // Values round down to multiples of 0.05: 0.12 and 0.14 go to 0.1, −0.12 to −0.15,
            // 0.31 to 0.3 and 0.06 to 0.05. Y counts each bin, and NaN is skipped.
            var all = new[] { (-0.15, 1.0), (0.05, 1.0), (0.1, 2.0), (0.3, 1.0) };
            Assert.Equal(all, Bins(item.GetHistogram(new[] { -1 }, 0.05)));
            // −1 selects all lanes, and naming lane 0 beside it counts nothing twice. A lane that
            // does not exist, such as 5, is passed over, and with no valid lane the result is
            // empty.
            Assert.Equal(all, Bins(item.GetHistogram(new[] { 0, -1 }, 0.05)));
            Assert.Equal(new[] { (0.05, 1.0), (0.1, 1.0) }, Bins(item.GetHistogram(new[] { 1 }, 0.05)));
            Assert.Equal(new[] { (-0.15, 1.0), (0.1, 1.0), (0.3, 1.0) }, Bins(item.GetHistogram(new[] { 5, 0 }, 0.05)));
            Assert.Empty(item.GetHistogram(new[] { 2, -2 }, 0.05));
            Assert.Empty(new ScanDataItem().GetHistogram(new[] { 0 }, 0.05));
            Assert.Empty(new ScanDataItem().GetCuttingValue(0));
        }

        [Fact]
        public void SigmaAndCpk()
        {
            // Sigma divides by n − 1: {2, 4} has mean 3, giving sqrt((1 + 1)/1) = √2. An empty set
            // gives −1.
            Assert.Equal(Math.Sqrt(2), new[] { 2.0, 4 }.Sigma(), 10);
            var data = new[] { 9.0, 10, 11 };                      // mean 10, sigma 1
            // CPK takes the upper limit first: min((13 − 10)/3, (10 − 8)/3) = min(1, 2/3).
            Assert.Equal(2 / 3.0, data.CPK(13, 8), 10);             // lower limit nearer
            Assert.Equal(1 / 3.0, data.CPK(11, 5), 10);             // upper limit nearer
            Assert.Equal(-1 / 3.0, data.CPK(9, 5), 10);             // mean above the upper limit
            Assert.Equal(-1, new double[0].Sigma());
            Assert.Equal(-1, new double[0].CPK(13, 8));
        }
    }
}
