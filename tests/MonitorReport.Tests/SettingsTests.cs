/*
 * Tests that constructing a DBViewerModel reads dbsetting.json from the current directory. A valid
 * file supplies the values. When there is no file, the defaults are used and written out. When the
 * file is not JSON, the defaults are used and the file is left untouched. InTempDir runs each case
 * in a fresh temporary directory made current, passes it the settings path, and restores the old
 * directory and deletes the folder even when an assertion fails.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using RenleTix.Core;
using Xunit;

namespace MonitorReport.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            Start.Profiles();
            // The singleton is made here, in the bin folder, not in a test's temp directory.
            Assert.NotNull(DBViewerModel.Instance);
        }

        static void InTempDir(Action<string> test)
        {
            string old = Environment.CurrentDirectory;
            // A new Guid per call keeps each run's folder apart from every other.
            string dir = Path.Combine(Path.GetTempPath(), "mr_settings_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Environment.CurrentDirectory = dir;
                test(Path.Combine(dir, "dbsetting.json"));
            }
            finally
            {
                // The old directory is restored before the delete, because Windows will not remove
                // a process's current directory.
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SettingsFileIsLoadedByTheModel()
        {
            InTempDir(file =>
            {
                // The JSON doubles the backslash in ServerIP, so the model must end up holding a
                // single one.
                File.WriteAllText(file, @"{
  ""Mix"": 9, ""Step"": 0.5, ""YRangePercent"": 3.5, ""CuttingWidth"": 250,
  ""DefaultCuttingMap"": [ { ""Begin"": 100.0, ""End"": 350.0 } ],
  ""IsCuttingCntEven"": true, ""ServerUser"": ""op"", ""ServerIP"": ""127.0.0.1\\sqlx"",
  ""ServerPw"": ""pw2"", ""MachineNo"": 3, ""StepNo"": 4
}");
                // A new model, not the singleton, so that its constructor reads this file.
                var m = new DBViewerModel();

                Assert.Equal(9, m.Mix);
                Assert.Equal(0.5, m.Step);
                Assert.Equal(3.5, m.YRangePercent);
                Assert.Equal(250, m.CuttingWidth);
                Assert.True(m.IsCuttingCntEven);
                Assert.Equal("op", m.ServerUser);
                Assert.Equal(@"127.0.0.1\sqlx", m.ServerIP);
                Assert.Equal("pw2", m.ServerPw);
                Assert.Equal(3, m.MachineNo);
                Assert.Equal(4, m.StepNo);
                var bolt = Assert.Single(m.DefaultCuttingMap);
                Assert.Equal(100, bolt.Begin);
                Assert.Equal(350, bolt.End);
            });
        }

        [Fact]
        public void MissingFileGetsTheDefaultsAndAnUnreadableOneIsKept()
        {
            InTempDir(file =>
            {
                // No file at all: the defaults are used and saved.
                CheckDefaults(new DBViewerModel(), file);

                // A file that is not JSON: the defaults are used and the file stays as it was.
                File.WriteAllText(file, "Mix=9; this is not json {");
                // 6 is the default Mix, not the 9 written in the text.
                Assert.Equal(6, new DBViewerModel().Mix);
                Assert.Equal("Mix=9; this is not json {", File.ReadAllText(file));
            });
        }

        /// <summary>
        /// Checks that the model holds the defaults and that each of them was written to the file
        /// at the given path.
        /// </summary>
        static void CheckDefaults(DBViewerModel m, string file)
        {
            Assert.Equal(6, m.Mix);
            Assert.Equal(1, m.Step);
            Assert.Equal(2, m.YRangePercent);
            Assert.Equal(100, m.CuttingWidth);
            Assert.False(m.IsCuttingCntEven);
            Assert.Equal("scpw", m.ServerUser);
            Assert.Equal(@"192.168.0.186\sql2010", m.ServerIP);
            Assert.Equal(0, m.MachineNo);
            Assert.Equal(0, m.StepNo);
            Assert.Empty(m.DefaultCuttingMap);

            // Read as raw JSON, so a missing key is not hidden by DBViewerParamJsonDB's defaults.
            var j = JObject.Parse(File.ReadAllText(file));
            Assert.Equal(6, (int)j["Mix"]);
            Assert.Equal(1.0, (double)j["Step"]);
            Assert.Equal(2.0, (double)j["YRangePercent"]);
            Assert.Equal(100, (int)j["CuttingWidth"]);
            Assert.False((bool)j["IsCuttingCntEven"]);
            Assert.Equal("scpw", (string)j["ServerUser"]);
            Assert.Equal(@"192.168.0.186\sql2010", (string)j["ServerIP"]);
            Assert.Equal(0, (int)j["MachineNo"]);
            Assert.Equal(0, (int)j["StepNo"]);
            Assert.Empty((JArray)j["DefaultCuttingMap"]);
        }
    }
}
