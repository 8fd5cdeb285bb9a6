/*
 * Mirrors the bindable properties of the monitor configuration view model, but fills them in its
 * constructor with fixed values instead of reading DBViewerModel. The data is an order header
 * covering one day, three numbers, one user and a single temperature record. Every setter is
 * private and returns early on an equal value, so these properties cannot be reassigned from
 * outside after construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RenleTix.Core;
using RenleTix.Core.Model;
using RenleTix.Commons;

namespace RenleTix
{
    /// <summary>
    /// 监控结果配置视图模型
    /// </summary>
    public class PgMonitorChartConfigViewModel_UnitTest : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public g_sbProcess Process { get => _process; private set { if (Equals(_process, value)) return; _process = value; NotifyPropertyChanged(PropertyNames.Process); } }
        public List<g_sbNumber> Numbers { get => _numbers; private set { if (Equals(_numbers, value)) return; _numbers = value; NotifyPropertyChanged(PropertyNames.Numbers); } }
        public List<g_sbUser> Users { get => _users; private set { if (Equals(_users, value)) return; _users = value; NotifyPropertyChanged(PropertyNames.Users); } }
        public List<RecordCollection> RecordCollections { get => _recordCollections; private set { if (Equals(_recordCollections, value)) return; _recordCollections = value; NotifyPropertyChanged(PropertyNames.RecordCollections); } }

        g_sbProcess _process;
        List<g_sbNumber> _numbers;
        List<g_sbUser> _users;
        List<RecordCollection> _recordCollections;


        public PgMonitorChartConfigViewModel_UnitTest()
        {
            // tEndTime is exactly one day after tBeginTime, so any duration derived from the pair
            // is 24 hours.
            Process = new g_sbProcess()
            {
                cOrderNo = "71412312311",
                cProjectNo = "000-00-00-01",
                cTechnologyNo = "000-00-00-00",
                tBeginTime = new DateTime(2019, 6, 10,10,30,10),
                tEndTime = new DateTime(2019, 6, 11,10, 30, 10),
                nTotalLen = 9001,
            };

            // Assigned through the private setters, so PropertyChanged is raised, but no handler
            // can be attached during construction.
            Numbers = new List<g_sbNumber>
            {
                new g_sbNumber(){cNumber = "01" },
                new g_sbNumber(){cNumber = "02" },
                new g_sbNumber(){cNumber = "03" },
            };

            Users = new List<g_sbUser>
            {
                new g_sbUser(){cUserName = "root"},
            };

            RecordCollections = new List<RecordCollection>
            {
                new RecordCollection()
                {
                    // Min 99 and Max 101 each lie within 2 of Target 100, and so does Average
                    // 100.1, which matches IsError being false.
                    DeviceID = "101",
                    DeviceName = "温度1",
                    Target = 100,
                    Tolerance = 2,
                    Average = 100.1,
                    Min = 99,
                    Max = 101,
                    Sigma3 = 1,
                    IsError = false,
                },
            };
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
