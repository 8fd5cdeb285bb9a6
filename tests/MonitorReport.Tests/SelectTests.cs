/*
 * Tests DBHelper.GetProcesses, DBHelper.GetSBProcessPack and PgSelectViewModel.Confirm against a
 * TestDBModel filled in memory and set as DBHelper.Instance.dBModel. Tg builds a tg process with
 * times in minutes from T0. Rec builds a record whose 12 probes hold one value, with its time and
 * position taken from its scan number. Confirm writes into the shared DBViewerModel singleton, so
 * the tests that call it first set the singleton fields they check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleTix;
using RenleTix.Core;
using RenleTix.Core.Model;
using Xunit;

namespace MonitorReport.Tests
{
    public class SelectTests
    {
        static readonly DateTime T0 = new DateTime(2019, 6, 11, 8, 0, 0);

        public SelectTests()
        {
            Start.Profiles();
        }

        static DateTime At(int minutes) => T0.AddMinutes(minutes);

        static g_tgProcess Tg(int id, string order, int begin, int end, int master) =>
            new g_tgProcess { ide = id, nId = id, nMasterId = master, cOrderNo = order, tBeginTime = At(begin), tEndTime = At(end) };

        /// <summary>
        /// The value is formatted with the invariant culture, so the JSON gets a decimal point
        /// whatever the machine's locale. The film begins at 5, so a film end of 115 gives a width
        /// of 110.
        /// </summary>
        static g_tgRecord Rec(int id, int process, string device, int jb, int jt, double value, int filmEnd) =>
            new g_tgRecord
            {
                ide = id, nProcessId = process, cDeviceId = device, nJb = jb, nJt = jt, tTime = At(jb),
                nProcessLen = jb * 10, nFilmBegin = 5, nFilmEnd = filmEnd,
                nValues = "[" + string.Join(",", System.Linq.Enumerable.Repeat(value.ToString(System.Globalization.CultureInfo.InvariantCulture), 12)) + "]"
            };

        [Fact]
        public void GetProcessesJoinsTgIntoSbSpansAndGroupsTheRestByMaster()
        {
            var db = new TestDBModel();
            db.SbProcesses.Add(new g_sbProcess { ide = 1, cOrderNo = "A", tBeginTime = At(0), tEndTime = At(120), nTotalLen = 500 });
            // Still running: no end time, so its span reaches up to now.
            db.SbProcesses.Add(new g_sbProcess { ide = 2, cOrderNo = "C", tBeginTime = At(180) });
            // Begins before the queried range.
            db.SbProcesses.Add(new g_sbProcess { ide = 3, cOrderNo = "A", tBeginTime = At(-600), tEndTime = At(-500) });
            db.TgProcesses.AddRange(new[]
            {
                Tg(10, "A", -3, 123, 100),  // inside sb 1 within the 5-minute error
                Tg(11, "B", 30, 60, 110),   // inside sb 1's span but of another order
                Tg(13, "A", 190, 210, 300), // sub-process of master 300, listed before its sibling
                Tg(12, "A", 150, 170, 300), // order A but after sb 1's span
                Tg(14, "A", -10, 60, 400),  // starts 10 minutes before sb 1
                Tg(15, "A", -700, -650, 300), // master 300 too, but before the queried range
                Tg(16, "C", 200, 230, 500), // inside the running sb 2
                Tg(17, "A", 700, 710, 600), // after the queried range
            });
            DBHelper.Instance.dBModel = db;

            // The query runs from −60 to 300: sb 3 and tg 15 end before it and tg 17 begins after
            // it, so none of them appear.
            var ps = DBHelper.Instance.GetProcesses(At(-60), At(300));

            // Entries come in begin order. Tg 14 stays alone because −10 is ten minutes before sb
            // 1, while tg 10 joins sb 1, since −3 and 123 are three minutes outside 0–120. Tg 12
            // and 13 form one entry under master 300, which begins at the earlier time, 150, and
            // lists its ids in ascending order. Tg 16 joins the open sb 2.
            Assert.Equal(new DateTime[] { At(-10), At(0), At(30), At(150), At(180) }, ps.Select(p => p.BeginTime));
            Assert.Equal(new[] { 14 }, ps[0].TGID);
            Assert.Equal(new[] { 10 }, ps[1].TGID);
            Assert.Equal(new[] { 11 }, ps[2].TGID);
            Assert.Equal(new[] { 12, 13 }, ps[3].TGID);
            Assert.Equal(new[] { 16 }, ps[4].TGID);

            // Entries without an sb row get SBID 0 and HasSBData false. A joined entry takes its
            // order, end time and total length from its sb row.
            Assert.Equal(new[] { 0, 1, 0, 0, 2 }, ps.Select(p => p.SBID));
            Assert.Equal(new[] { false, true, false, false, true }, ps.Select(p => p.HasSBData));
            Assert.True(ps.All(p => p.HasTGData));
            Assert.Equal("A", ps[1].OrderNo);
            Assert.Equal(At(120), ps[1].EndTime);
            Assert.Equal(500, ps[1].TotalLen);
            Assert.Equal("B", ps[2].OrderNo);
        }

        [Fact]
        public void ConfirmLoadsTheRealGaugeOfATgProcess()
        {
            var db = new TestDBModel();
            db.TgProcesses.Add(Tg(1, "X", 0, 60, 1));
            db.TgProcesses.Add(Tg(2, "X", 70, 90, 1));
            db.TgTechs.AddRange(new[]
            {
                // Ctrlline 1 is below Tolerance/2, so it becomes Tolerance*2/3 = 2.
                new g_tgTech { ide = 1, nProcessId = 1, cDeviceId = "G1", cDeviceName = "一号", bIsReal = true, nTarget = 50, nTolerance = 3, nCtrlLine = 1 },
                new g_tgTech { ide = 2, nProcessId = 1, cDeviceId = "G2", cDeviceName = "虚拟", bIsReal = false, nTarget = 10, nTolerance = 1, nCtrlLine = 0.8m },
                // Another process's device.
                new g_tgTech { ide = 3, nProcessId = 2, cDeviceId = "G3", cDeviceName = "三号", bIsReal = true, nTarget = 20, nTolerance = 1, nCtrlLine = 0.8m },
            });
            db.TgRecords.AddRange(new[]
            {
                // G1 rows stored out of order; film widths 110 (G1) and 90 (G2) average to 100.
                Rec(3, 1, "G1", 3, 0, 52, 115),
                Rec(1, 1, "G1", 1, 0, 50, 115),
                Rec(2, 1, "G1", 2, 0, 51, 115),
                Rec(4, 1, "G2", 1, 0, 10, 95),
                Rec(5, 1, "G2", 2, 0, 10, 95),
                Rec(6, 1, "G2", 3, 0, 10, 95),
                // Valid but not for calculation: left out.
                Rec(7, 1, "G1", 4, 1, 90, 405),
                Rec(8, 2, "G3", 1, 0, 20, 115),
            });
            DBHelper.Instance.dBModel = db;

            var dbviewer = DBViewerModel.Instance;
            // The map is cleared so Confirm lays lanes from CuttingWidth 30 in the odd layout,
            // rather than reusing a map left by another test.
            dbviewer.DefaultCuttingMap.Clear();
            dbviewer.CuttingWidth = 30;
            dbviewer.IsCuttingCntEven = false;
            dbviewer.Mix = 2;
            var process = new Process { TGID = new List<int> { 1 }, HasTGData = true, HasSBData = false, OrderNo = "X" };

            Assert.True(new PgSelectViewModel { SelectedProcess = process }.Confirm());

            Assert.True(dbviewer.IsDBReady);
            Assert.Same(process, dbviewer.CurrProcess);
            Assert.Equal(1, dbviewer.tgProcess.ide);
            // Only real gauges of the process are loaded: G2 is not real and G3 belongs to process
            // 2, which leaves G1 as the one scan item.
            var item = Assert.Single(dbviewer.ScanDataItems);
            Assert.Equal("G1", item.DeviceID);
            Assert.Equal(50, item.Target);
            Assert.Equal(3, item.Tolerance);
            Assert.Equal(2, item.Ctrlline, 9);
            Assert.Equal(100, dbviewer.FilmWidth);
            // Each Rec stores 12 values, and NBolts matches that count.
            Assert.Equal(12, dbviewer.NBolts);
            // Odd layout of 30-wide lanes on a 100-wide film, centred on 50.
            Assert.Equal(new[] { 5.0, 35, 65 }, dbviewer.CuttingMap.Select(b => b.Begin));
            // The lanes start from the middle at 50: 35–65, then 5–35 and 65–95. The lanes −25–5
            // and 95–125 would leave the 100-wide film.
            Assert.Equal(new[] { 35.0, 65, 95 }, dbviewer.CuttingMap.Select(b => b.End));

            // Records come in scan order even though they were stored as 3, 1, 2, and record 7,
            // with nJt 1, is left out.
            Assert.Equal(new[] { 1, 2, 3 }, item.Values.Select(v => v.ide));
            Assert.Equal(3, item.MixValues.Count);
            // Mix 2: each scan is the mean of itself and the one before.
            Assert.Equal(new[] { 50, 50.5, 51.5 }, item.MixValues.Select(v => v[0]));
            // Three scans of three lanes give nine values. Every probe of a scan holds the same
            // value, so the average is the mean of the three mixed scans.
            Assert.Equal(9, item.TotalCount);
            Assert.Equal((50 + 50.5 + 51.5) / 3, item.Average, 9);
        }

        [Fact]
        public void ConfirmFindsNoDataWhenNoRecordIsForCalculation()
        {
            var db = new TestDBModel();
            db.TgProcesses.Add(Tg(5, "Y", 0, 60, 5));
            db.TgTechs.Add(new g_tgTech { ide = 1, nProcessId = 5, cDeviceId = "G1", bIsReal = true, nTarget = 50, nTolerance = 3, nCtrlLine = 2 });
            db.TgRecords.Add(Rec(1, 5, "G1", 1, 1, 50, 115));
            db.TgRecords.Add(Rec(2, 5, "G1", 2, 2, 50, 115));
            DBHelper.Instance.dBModel = db;
            // IsDBReady is set beforehand so the test shows that Confirm clears it when nothing is
            // found.
            DBViewerModel.Instance.IsDBReady = true;
            var process = new Process { TGID = new List<int> { 5 }, HasTGData = true, HasSBData = false };

            // Both records have an nJt other than 0, so none is used for calculation. Confirm then
            // returns false and marks the process as having no tg data.
            Assert.False(new PgSelectViewModel { SelectedProcess = process }.Confirm());

            Assert.False(process.HasTGData);
            Assert.False(DBViewerModel.Instance.IsDBReady);
        }

        [Fact]
        public void GetSBProcessPackTakesItsOwnRowsWithRecordsInTimeOrder()
        {
            var db = new TestDBModel();
            // Processes 1 and 2 each get one row in every sb table, so the pack must filter by
            // process id.
            foreach (int p in new[] { 1, 2 })
            {
                db.SbProcesses.Add(new g_sbProcess { ide = p, cOrderNo = "O" + p, tBeginTime = At(0) });
                db.SbPTechs.Add(new g_sbPTech { ide = p, nProcessId = p, cDeviceId = "T" + p });
                db.SbNumbers.Add(new g_sbNumber { ide = p, nProcessId = p, cNumber = "N" + p });
                db.SbUsers.Add(new g_sbUser { ide = p, nProcessId = p, cUserName = "U" + p });
            }
            db.SbRecords.AddRange(new[]
            {
                new g_sbRecord { ide = 1, nProcessId = 1, tTime = At(20), cDeviceId = "T1", nMValue = 1 },
                new g_sbRecord { ide = 2, nProcessId = 2, tTime = At(5), cDeviceId = "T2", nMValue = 2 },
                new g_sbRecord { ide = 3, nProcessId = 1, tTime = At(0), cDeviceId = "T1", nMValue = 3 },
                new g_sbRecord { ide = 4, nProcessId = 1, tTime = At(10), cDeviceId = "T1", nMValue = 4 },
            });
            DBHelper.Instance.dBModel = db;

            var pack = DBHelper.Instance.GetSBProcessPack(1);

            Assert.Equal(1, pack.Process.ide);
            Assert.Equal("T1", Assert.Single(pack.Technologies).cDeviceId);
            Assert.Equal("N1", Assert.Single(pack.Numbers).cNumber);
            Assert.Equal("U1", Assert.Single(pack.Users).cUserName);
            // Process 1's records come in time order: ide 3 at 0, 4 at 10 and 1 at 20. Record 2
            // belongs to process 2.
            Assert.Equal(new[] { 3, 4, 1 }, pack.Records.Select(r => r.ide));
        }
    }
}
