/*
 * Lets the user edit chart and cutting-map settings locally and write them back to the shared
 * DBViewerModel.Instance only on Apply. Init copies the shared values into PgChartConfigViewModel:
 * scan items become TechnologyItem objects and each cutting Bolt is added through Clone().
 * CreateCuttingMap checks the widths and rebuilds only the local map. Apply writes the items back
 * by DeviceID, pushes the other settings and the map sorted by Begin, saves, and reruns the
 * calculation under a progress dialog. Init must run before either button handler, since viewModel
 * is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using RenleTix.Core;
using RenleTix.Core.Model;

namespace RenleTix
{
    /// <summary>
    /// PgChartConfig.xaml 的交互逻辑
    ///  图表配置
    /// </summary>
    public partial class PgChartConfig : Page
    {
        /// <summary>
        /// Null until Init, so a button click before Init throws NullReferenceException.
        /// </summary>
        PgChartConfigViewModel viewModel;
        public PgChartConfig()
        {
            InitializeComponent();
        }

        public void Init()
        {
            viewModel = new PgChartConfigViewModel();
            viewModel.Init();
            this.DataContext = viewModel;
            // The statistics panel binds to the shared singleton rather than to the view model, so
            // it reflects the shared values and not the unapplied local edits.
            this.sp_statistics.DataContext = DBViewerModel.Instance; 

        }
       private void ButtonApplyClick(object sender, RoutedEventArgs e)
        {
            viewModel.Apply();
        }

        private void ButtonCteateCuttingClick(object sender, RoutedEventArgs e)
        {
            viewModel.CreateCuttingMap();
        }

    }

    public class PgChartConfigViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every setter returns early when the value is unchanged, so PropertyChanged fires only on
        /// a real change; setters left private are only set from Init.
        /// </summary>
        public g_tgProcess Process
        {
            get { return _process; }
            private set
            {
                if (Object.Equals(_process, value))
                    return;
                _process = value;
                NotifyPropertyChanged(nameof(Process));
            }
        }

        public int Mix
        {
            get { return _mix; }
            set
            {
                if (_mix == value)
                    return;
                _mix = value;
                NotifyPropertyChanged(nameof(Mix));
            }
        }

        public double Step
        {
            get { return _step; }
            set
            {
                if (_step == value)
                    return;
                _step = value;
                NotifyPropertyChanged(nameof(Step));
            }
        }

        public double YRangePercent
        {
            get { return _yRangePercent; }
            set
            {
                if (_yRangePercent == value)
                    return;
                _yRangePercent = value;
                NotifyPropertyChanged(nameof(YRangePercent));
            }
        }

        public int FilmWidth
        {
            get { return _filmWidth; }
            private set
            {
                if (_filmWidth == value)
                    return;
                _filmWidth = value;
                NotifyPropertyChanged(nameof(FilmWidth));
            }
        }

        public int CuttingWidth
        {
            get { return _cuttingWidth; }
            set
            {
                if (_cuttingWidth == value)
                    return;
                _cuttingWidth = value;
                NotifyPropertyChanged(nameof(CuttingWidth));
            }
        }

        public bool IsCuttingCntEven
        {
            get { return _isCuttingEven; }
            set {
                if (_isCuttingEven == value)
                    return;
                _isCuttingEven = value;
                NotifyPropertyChanged(nameof(IsCuttingCntEven));
            }
        }

        public List<TechnologyItem> TechnologyItems
        {
            get { return _technologyItems; }
            private set
            {
                // List<T> does not override Equals, so this compares references and a new list
                // raises the event even when its content is the same.
                if (Object.Equals(_technologyItems, value))
                    return;
                _technologyItems = value;
                NotifyPropertyChanged(nameof(TechnologyItems));
            }
        }

        public List<g_tgNumber> Numbers
        {
            get { return _numbers; }
            private set
            {
                if (Object.Equals(_numbers, value))
                    return;
                _numbers = value;
                NotifyPropertyChanged(nameof(Numbers));
            }
        }

        public List<ScanDataItem> ScanDataItems
        {
            get { return _scanDataItems; }
            private set
            {
                if (Object.Equals(_scanDataItems, value))
                    return;

                _scanDataItems = value;
                NotifyPropertyChanged(nameof(ScanDataItems));
            }
        }

        /// <summary>
        /// Bound directly as an ObservableCollection with no setter, so Init and CreateCuttingMap
        /// change its content in place and the view sees each Clear and Add.
        /// </summary>
        public ObservableCollection<Bolt> CuttingMap
        {
            get;
        } = new ObservableCollection<Bolt>();

        private g_tgProcess _process;
        private int _mix;
        private double _step;
        private double _yRangePercent;
        private int _filmWidth;
        private int _cuttingWidth;
        bool _isCuttingEven;
        private List<TechnologyItem> _technologyItems;
        private List<g_tgNumber> _numbers;
        private List<ScanDataItem> _scanDataItems;

        public event PropertyChangedEventHandler PropertyChanged;

        public PgChartConfigViewModel()
        {
            
        }

        public void Init()
        {
            this.Process = DBViewerModel.Instance.tgProcess;
            // Numbers comes from the last pack; Enumerable.Last throws InvalidOperationException
            // if TGProcessPacks is empty.
            this.Numbers = DBViewerModel.Instance.TGProcessPacks.Last().Numbers;
            this.Mix = DBViewerModel.Instance.Mix;
            this.Step = DBViewerModel.Instance.Step;
            
            this.ScanDataItems = DBViewerModel.Instance.ScanDataItems;
            this.TechnologyItems = new List<TechnologyItem>();
            // Edits in the page land on these TechnologyItem objects, not on the shared
            // ScanDataItem objects, until Apply matches them back by DeviceID.
            foreach (var item in ScanDataItems) {
                TechnologyItem t = new TechnologyItem();
                t.DeviceID = item.DeviceID;
                t.DeviceName = item.DeviceName;
                t.Target = item.Target;
                t.Tolerance = item.Tolerance;
                t.Ctrlline = item.Ctrlline;

                TechnologyItems.Add(t);
            }

            this.YRangePercent = DBViewerModel.Instance.YRangePercent;

            this.FilmWidth = DBViewerModel.Instance.FilmWidth; 
            // Cleared first so repeated Init calls do not append a second copy of the map.
            this.CuttingMap.Clear();
            for(int i = 0; i < DBViewerModel.Instance.CuttingMap.Count(); i++) {
                // The local map is filled in the shared order from Clone(); "as Bolt" gives null
                // for any clone that is not a Bolt.
                this.CuttingMap.Add(DBViewerModel.Instance.CuttingMap[i].Clone() as Bolt);
            }

            this.IsCuttingCntEven = DBViewerModel.Instance.IsCuttingCntEven;
            CuttingWidth = DBViewerModel.Instance.CuttingWidth;
        }

        public async void CreateCuttingMap()
        {
            // The checks run in order and stop at the first failure, e.g. CuttingWidth 30 with
            // FilmWidth 40 passes the first check and is rejected by the second, while FilmWidth
            // 60 with CuttingWidth 80 reaches the third.
            if(CuttingWidth < 20)
            {
                await DialogManager.ShowMessageAsync(App.MetroWindow,"参数出错","分切宽度 < 20mm",MessageDialogStyle.Affirmative);
                return;
            }

            if (FilmWidth < 50) {
                await DialogManager.ShowMessageAsync(App.MetroWindow, "参数出错", "基材宽度 < 50mm", MessageDialogStyle.Affirmative);
                return;
            }

            if (FilmWidth < CuttingWidth) {
                await DialogManager.ShowMessageAsync(App.MetroWindow, "参数出错", "基材宽度 < 分切宽度 ", MessageDialogStyle.Affirmative);
                return;
            }

            // Cleared before generation, so if the shared model returns null the local map is left
            // empty rather than holding the old entries.
            this.CuttingMap.Clear();
            // Only CuttingWidth and the even-count flag are passed; the shared model is not told
            // about FilmWidth here, and the result only lands in the local map until Apply.
            var list = DBViewerModel.Instance.CreateCuttingMap(CuttingWidth, IsCuttingCntEven);
            if(list == null) {
                await DialogManager.ShowMessageAsync(App.MetroWindow, "参数出错", "未知错误" , MessageDialogStyle.Affirmative);
                return;
            }
            foreach(var item in list) {
                this.CuttingMap.Add(item);
            }

            await DialogManager.ShowMessageAsync(App.MetroWindow, "通知", "分切表创建成功！", MessageDialogStyle.Affirmative);
        }

        public async void Apply()
        {
            // If a DeviceID is missing, items before it have already been written back and the
            // method returns before applying the remaining settings, saving or recalculating.
            foreach (var tech in this.TechnologyItems) {
                var sdi = DBViewerModel.Instance.ScanDataItems.Find((x) => { return x.DeviceID == tech.DeviceID; });
                if(sdi == null) {
                    await DialogManager.ShowMessageAsync(App.MetroWindow, "异常", "不能找到 设备ID 为 " + tech.DeviceID + " 的数据", MessageDialogStyle.Affirmative);
                    return;
                }
                sdi.Target = tech.Target;
                sdi.Tolerance = tech.Tolerance;
                sdi.Ctrlline = tech.Ctrlline;

            }
            DBViewerModel.Instance.YRangePercent = YRangePercent;

            DBViewerModel.Instance.Mix = Mix;
            DBViewerModel.Instance.Step = Step;

            // Sorts ascending by Begin before handing the map over, e.g. Begins 300, 0, 150 become
            // 0, 150, 300; OrderBy is lazy, so the sort runs when SetCuttingMap enumerates it.
            var bolts = this.CuttingMap.OrderBy(b => b.Begin);
            DBViewerModel.Instance.SetCuttingMap(bolts);
            DBViewerModel.Instance.CuttingWidth = this.CuttingWidth;
            DBViewerModel.Instance.IsCuttingCntEven = this.IsCuttingCntEven;
            //刷新加载数据
            DBViewerModel.Instance.Save();

            // The indeterminate dialog is shown before Update4MixChanged is called synchronously
            // and closed after it returns.
            ProgressDialogController controller = await DialogManager.ShowProgressAsync(App.MetroWindow, "请等待...", "重新开始计算", false, new MetroDialogSettings { NegativeButtonText = "停止", AnimateShow = false, AnimateHide = false });
            controller.SetIndeterminate();
            DBViewerModel.Instance.Update4MixChanged();
            await controller.CloseAsync();
            // The count reported is the shared CuttingMap after recalculation, not the local
            // collection.
            await DialogManager.ShowMessageAsync(App.MetroWindow, "计算成功", string.Format("分切数={0}", DBViewerModel.Instance.CuttingMap.Count()), MessageDialogStyle.Affirmative);
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when none is passed; the setters
        /// here pass nameof explicitly instead.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Checked because nothing has subscribed until the view model is bound as a
            // DataContext.
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }
    }
}
