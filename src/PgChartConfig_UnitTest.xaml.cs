/*
 * Supplies fixed sample data for the chart configuration screen: a process header with order,
 * project and technology numbers, five cutting ranges, four technology targets with matching scan
 * items, and three numbers. The scalar settings raise PropertyChanged only when their value
 * actually changes. The four lists are get-only and are filled once in the constructor, so items
 * added to them later raise no notification.
 */
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RenleTix.Core;
using RenleTix.Core.Model;
using RenleTix.Commons;

namespace RenleTix
{
    public class PgChartConfigViewModel_UnitTest : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public List<TechnologyItem> TechnologyItems { get; } = new List<TechnologyItem>();
        public List<ScanDataItem> ScanDataItems { get; } = new List<ScanDataItem>();
        public List<g_tgNumber> Numbers { get; } = new List<g_tgNumber>();
        public List<Bolt> CuttingMap { get; } = new List<Bolt>();

        /// <summary>
        /// Each setter returns early on an equal value, so writing back the same value raises no
        /// PropertyChanged event.
        /// </summary>
        public g_tgProcess Process { get => _process; set { if (Equals(_process, value)) return; _process = value; NotifyPropertyChanged(PropertyNames.Process); } }
        public double Step { get => _step; set { if (_step == value) return; _step = value; NotifyPropertyChanged(PropertyNames.Step); } }
        public int Mix { get => _mix; set { if (_mix == value) return; _mix = value; NotifyPropertyChanged(PropertyNames.Mix); } }
        public int FilmWidth { get => _filmWidth; set { if (_filmWidth == value) return; _filmWidth = value; NotifyPropertyChanged(PropertyNames.FilmWidth); } }
        public double YRangePercent { get => _yRangePercent; set { if (_yRangePercent == value) return; _yRangePercent = value; NotifyPropertyChanged(PropertyNames.YRangePercent); } }
        public int CuttingWidth { get => _cuttingWidth; set { if (_cuttingWidth == value) return; _cuttingWidth = value; NotifyPropertyChanged(PropertyNames.CuttingWidth); } }
        public bool IsCuttingCntEven { get => _isCuttingCntEven; set { if (_isCuttingCntEven == value) return; _isCuttingCntEven = value; NotifyPropertyChanged(PropertyNames.IsCuttingCntEven); } }

        /// <summary>
        /// These defaults hold until a binding or caller sets the properties: step 1, mix 6, film
        /// width 1550 and Y range 1.5. The cutting width and even-count flag start at 0 and false.
        /// </summary>
        double _step = 1;
        int _mix = 6;
        int _filmWidth = 1550;
        double _yRangePercent = 1.5;
        int _cuttingWidth;
        g_tgProcess _process;
        bool _isCuttingCntEven;

        public PgChartConfigViewModel_UnitTest()
        {
            // Assigned through the property, so PropertyChanged is raised, but no handler can be
            // attached yet during construction.
            Process = new g_tgProcess()
            {
                cOrderNo = "71412312311",
                cProjectNo = "000-00-00-01",
                cTechnologyNo = "000-00-00-00"
            };

            // The ranges are contiguous: each Bolt's second argument equals the next one's first,
            // stepping by 50 from 40 to 290.
            CuttingMap.Add(new Bolt(40, 90));
            CuttingMap.Add(new Bolt(90, 140));
            CuttingMap.Add(new Bolt(140, 190));
            CuttingMap.Add(new Bolt(190, 240));
            CuttingMap.Add(new Bolt(240, 290));

            // DeviceID and DeviceName match the ScanDataItems entries one for one, so the two
            // lists can be paired by DeviceID ("0", "1", "10", "11").
            TechnologyItems.Add(new TechnologyItem() { DeviceID = "0", DeviceName = "2涂", Target = 100, Ctrlline = 2, Tolerance = 4 });
            TechnologyItems.Add(new TechnologyItem() { DeviceID = "1", DeviceName = "底料", Target = 60, Ctrlline = 2, Tolerance = 4 });
            TechnologyItems.Add(new TechnologyItem() { DeviceID = "10", DeviceName = "3涂", Target = 150, Ctrlline = 2, Tolerance = 5 });
            TechnologyItems.Add(new TechnologyItem() { DeviceID = "11", DeviceName = "胶水", Target = 50, Ctrlline = 2, Tolerance = 5 });

            ScanDataItems.Add(new ScanDataItem() { DeviceID = "0", DeviceName = "2涂" });
            ScanDataItems.Add(new ScanDataItem() { DeviceID = "1", DeviceName = "底料" });
            ScanDataItems.Add(new ScanDataItem() { DeviceID = "10", DeviceName = "3涂" });
            ScanDataItems.Add(new ScanDataItem() { DeviceID = "11", DeviceName = "胶水" });

            Numbers.Add(new g_tgNumber() { cNumber = "01" });
            Numbers.Add(new g_tgNumber() { cNumber = "02" });
            Numbers.Add(new g_tgNumber() { cNumber = "03" });
        }


        /// <summary>
        /// Takes ready-made event args from PropertyNames rather than a property name string, and
        /// does nothing when no handler is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
