/*
 * Tests the shared DBViewerModel singleton and PgChartConfigViewModel on data built in memory.
 * Load sets a TestDBModel as DBHelper.Instance.dBModel, resets the singleton's scan items, default
 * map and Mix, and runs GetProcessPacks to get one ScanDataItem. Every test drives the same
 * singleton, so settings the load needs are set before Load. The others are set after it, because
 * Load resets Mix to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenleTix;
using RenleTix.Core;
using RenleTix.Core.Model;
using Xunit;

namespace MonitorReport.Tests
{
    public class ChartConfigTests
    {
        public ChartConfigTests()
        {
            Start.Profiles();
        }

        /// <summary>
        /// Loads one tg process with one real gauge "A" (target 10, tolerance 1, control line 0.5)
        /// and one record per scan, through GetProcessPacks, with Mix 1 and no default map.
        /// </summary>
        static ScanDataItem Load(int filmBegin, int filmEnd, params double[][] scans)
        {
            var db = new TestDBModel();
            db.TgProcesses.Add(new g_tgProcess { ide = 7 });
            db.TgTechs.Add(new g_tgTech { ide = 1, nProcessId = 7, cDeviceId = "A", cDeviceName = "测厚仪",
                nTarget = 10, nTolerance = 1, nCtrlLine = 0.5m, bIsReal = true });
            // Record i is scan i: nJb = i, nJt = 0, a time i minutes after the first and a process
            // length of 10 i, with its probes stored as a JSON array.
            for (int i = 0; i < scans.Length; i++)
                db.TgRecords.Add(new g_tgRecord { ide = i + 1, nProcessId = 7, nJt = 0, nJb = i, cDeviceId = "A",
                    nFilmBegin = filmBegin, nFilmEnd = filmEnd, tTime = new DateTime(2020, 1, 1).AddMinutes(i),
                    nProcessLen = i * 10, nValues = JsonConvert.SerializeObject(scans[i]) });
            DBHelper.Instance.dBModel = db;
            var m = DBViewerModel.Instance;
            // Clearing the default map makes the load lay lanes from CuttingWidth and
            // IsCuttingCntEven, not from a map an earlier test saved.
            m.ScanDataItems.Clear();
            m.DefaultCuttingMap.Clear();
            m.Mix = 1;
            m.CurrProcess = new Process { HasTGData = true, TGID = new List<int> { 7 } };
            Assert.True(m.GetProcessPacks());
            return m.ScanDataItems.Single();
        }

        /// <summary>Scan s holds probe k = k + 10 s.</summary>
        static double[][] Ramps(int scans, int probes) =>
            System.Linq.Enumerable.Range(0, scans)
                .Select(s => System.Linq.Enumerable.Range(0, probes).Select(k => k + 10.0 * s).ToArray()).ToArray();

        static (double, double)[] Spans(IEnumerable<Bolt> bolts) => bolts.Select(b => (b.Begin, b.End)).ToArray();

        [Fact]
        public void InitCopiesTheSharedModelAndEditsStayInTheCopies()
        {
            var m = DBViewerModel.Instance;
            m.CuttingWidth = 20;
            m.IsCuttingCntEven = true;
            var item = Load(0, 100, Ramps(2, 11));
            m.Mix = 4;
            m.Step = 0.05;
            m.YRangePercent = 1.5;

            var vm = new PgChartConfigViewModel();
            vm.Init();

            Assert.Same(m.tgProcess, vm.Process);
            Assert.Equal(4, vm.Mix);
            Assert.Equal(0.05, vm.Step);
            Assert.Equal(1.5, vm.YRangePercent);
            Assert.Equal(100, vm.FilmWidth);
            Assert.Equal(20, vm.CuttingWidth);
            Assert.True(vm.IsCuttingCntEven);
            var tech = Assert.Single(vm.TechnologyItems);
            Assert.Equal(("A", "测厚仪", 10.0, 1.0, 0.5), (tech.DeviceID, tech.DeviceName, tech.Target, tech.Tolerance, tech.Ctrlline));
            // The middle of the 100-wide film is 50, and even 20-wide lanes meet there: 30–50 and
            // 50–70, then 10–30 and 70–90. The lanes −10–10 and 90–110 would leave the film, so
            // they are not laid.
            Assert.Equal(new[] { (10.0, 30.0), (30.0, 50.0), (50.0, 70.0), (70.0, 90.0) }, Spans(vm.CuttingMap));

            // Edits to the view model's copies must leave the model's map and the scan item's
            // target as they were loaded.
            vm.CuttingMap[0].Begin = 0;
            vm.TechnologyItems[0].Target = 12;
            Assert.Equal(10, m.CuttingMap[0].Begin);
            Assert.Equal(10, item.Target);
        }

        [Fact]
        public void CreateCuttingMapLaysLanesFromTheMiddle()
        {
            var m = DBViewerModel.Instance;
            Load(0, 1000, Ramps(1, 3));
            Assert.Equal(1000, m.FilmWidth);

            // FilmWidth is 1000, so the middle is 500. The odd layout centres one lane at 450–550
            // and adds lanes outwards while they fit, 50 to 950 in nine. The even layout puts a
            // boundary at 500 and fills 0 to 1000 with ten.
            var odd = m.CreateCuttingMap(100, false);
            Assert.Equal(System.Linq.Enumerable.Range(0, 9).Select(i => (50.0 + 100 * i, 150.0 + 100 * i)), Spans(odd));
            var even = m.CreateCuttingMap(100, true);
            Assert.Equal(System.Linq.Enumerable.Range(0, 10).Select(i => (100.0 * i, 100.0 * i + 100)), Spans(even));
            Assert.Equal(new[] { (50.0, 350.0), (350.0, 650.0), (650.0, 950.0) }, Spans(m.CreateCuttingMap(300, false)));
            Assert.NotNull(m.CreateCuttingMap(20, false));
            Assert.Null(m.CreateCuttingMap(19, false));

            // On a 49-wide film an even layout of 20 gives null, and the map the load made is
            // empty.
            Load(0, 49, Ramps(1, 3));
            Assert.Null(m.CreateCuttingMap(20, true));
            Assert.Empty(m.CuttingMap);
        }

        [Fact]
        public void SetCuttingMapAndMixRecomputeTheLanes()
        {
            var m = DBViewerModel.Instance;
            // Film from 20 to 120: probe k sits at 10 k, so lane 0..30 covers probes 2..5.
            var item = Load(20, 120, Ramps(3, 13));

            // Lanes are offsets from the film begin, with both ends included. So 0–30 is 20–50 on
            // the film, probes 2 to 5, and 30–100 is probes 5 to 12.
            m.SetCuttingMap(new[] { new Bolt(0, 30), new Bolt(30, 100) });

            Assert.Equal(new[] { (0.0, 30.0), (30.0, 100.0) }, Spans(m.CuttingMap));
            Assert.Equal(new[] { (0.0, 30.0), (30.0, 100.0) }, Spans(m.DefaultCuttingMap));
            Assert.Equal(3, item.MixCuttingValues.Count);
            // Lane values are probe means: (2+3+4+5)/4 = 3.5 and (5+…+12)/8 = 8.5, plus 10 for
            // each scan. The scan average is their mean, 6 + 10 s.
            for (int s = 0; s < 3; s++)
            {
                Assert.Equal(new[] { (2.0, 5.0, 3.5 + 10 * s), (5.0, 12.0, 8.5 + 10 * s) },
                    item.MixCuttingValues[s].Select(v => (v.From, v.To, v.Value)));
                Assert.Equal(6 + 10 * s, item.MixCuttingAverages[s]);
            }
            // Three scans of two lanes make six values, and 16 is the mean of 6, 16 and 26.
            Assert.Equal(6, item.TotalCount);
            Assert.Equal(16, item.Average);

            item.Values[0].nValues[0] = double.NaN;
            item.Values[1].nValues[3] = double.NaN;
            m.Mix = 3;

            // Mix 3 averages each probe over the scan and up to two scans before it, taken from
            // the edited raw values and skipping NaN. Scan 0 probe 0 has only its own NaN. Scan 1
            // gives 3 for probe 3 and (1 + 11)/2 = 6 for probe 1. Scan 2 probe 3 gives (3 + 23)/2
            // = 13.
            Assert.True(double.IsNaN(item.MixValues[0][0]));
            Assert.Equal(3, item.MixValues[1][3]);
            Assert.Equal(6, item.MixValues[1][1]);
            Assert.Equal(13, item.MixValues[2][3]);
            Assert.Equal(14, item.MixValues[2][4]);
            // Lanes are rebuilt from the mixed scan: probes 2–5 of mixed scan 2 are 12–15, mean
            // 13.5, and probes 5–12 are 15–22, mean 18.5.
            Assert.Equal(13.5, item.MixCuttingValues[2][0].Value);
            Assert.Equal(18.5, item.MixCuttingValues[2][1].Value);
        }
    }
}
