/*
 * Lets the user pick a process from the database and load it into the shared model. Init has to
 * run first, since it creates the view model the handlers use. Query connects through
 * DBHelper.Instance with the server settings of DBViewerModel.Instance and fills Processes. On
 * failure the page shows DBHelper's ErrorMsg. OK hands the selected row to Confirm, which loads it
 * into DBViewerModel.Instance and saves, then the page reports the result and goes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using RenleTix.Commons;
using RenleTix.Core;

namespace RenleTix
{
    /// <summary>
    /// PgSelect.xaml 的交互逻辑
    /// 选择工艺过程
    /// </summary>
    public partial class PgSelect : Page
    {
        PgSelectViewModel viewModel;
        public PgSelect()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Each call builds a new view model, so the dates, the filter and the list start over.
            viewModel = new PgSelectViewModel();
            this.DataContext = viewModel;
            // The server settings are edited on the shared model, so Save keeps them.
            this.sp_server.DataContext = DBViewerModel.Instance;
        }

        private async void ButtonQuery_Click(object sender, RoutedEventArgs e)
        {
            if (!viewModel.Query())
            {
                // ErrorMsg is set either by a failed DBHelper.Init or by the catch in Query, so
                // both failures are shown the same way.
                await DialogManager.ShowMessageAsync(App.MetroWindow, "出错", DBHelper.Instance.ErrorMsg, MessageDialogStyle.Affirmative);
            }
        }

        private async void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Confirm dereferences SelectedProcess, so it must not run until a row is chosen.
            if (viewModel.SelectedProcess == null)
            {
                await DialogManager.ShowMessageAsync(App.MetroWindow, "提示", "请选择工艺过程", MessageDialogStyle.Affirmative);
                return;
            }
            bool ok = viewModel.Confirm();
            // The page goes back after this message whether or not data was found.
            await DialogManager.ShowMessageAsync(App.MetroWindow, "通知", ok ? "数据加载成功" : "没有找到数据", MessageDialogStyle.Affirmative);
            this.NavigationService.GoBack();
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }
    }

    public class PgSelectViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A week back to now at first.
        /// </summary>
        public DateTime BeginDate { get => _beginDate; set { if (_beginDate == value) return; _beginDate = value; NotifyPropertyChanged(PropertyNames.BeginDate); } }
        public DateTime EndDate { get => _endDate; set { if (_endDate == value) return; _endDate = value; NotifyPropertyChanged(PropertyNames.EndDate); } }
        public string OrderNoFilter { get => _orderNoFilter; set { if (string.Equals(_orderNoFilter, value)) return; _orderNoFilter = value; NotifyPropertyChanged(PropertyNames.OrderNoFilter); } }
        public bool DBInitResult { get => _dBInitResult; private set { if (_dBInitResult == value) return; _dBInitResult = value; NotifyPropertyChanged(PropertyNames.DBInitResult); } }
        /// <summary>
        /// Raises PropertyChanged on every set, even with the same list, so each Query refreshes
        /// the bound list.
        /// </summary>
        public List<Process> Processes { get => _processes; private set { _processes = value; NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Processes))); } }
        public Process SelectedProcess { get; set; }

        /// <summary>
        /// Evaluated when the view model is constructed, so the week is counted back from that
        /// moment.
        /// </summary>
        DateTime _beginDate = DateTime.Now.AddDays(-7);
        DateTime _endDate = DateTime.Now;
        string _orderNoFilter;
        bool _dBInitResult;
        List<Process> _processes;

        /// <summary>
        /// Connects with the shared model's server settings and lists the processes begun between
        /// BeginDate and EndDate whose order number contains OrderNoFilter. On failure DBHelper's
        /// ErrorMsg tells why.
        /// </summary>
        public bool Query()
        {
            var dbviewer = DBViewerModel.Instance;
            // Stored before returning, so bindings to DBInitResult see a failed connection too.
            DBInitResult = DBHelper.Instance.Init(dbviewer.ServerIP, dbviewer.ServerUser, dbviewer.ServerPw);
            if (!DBInitResult)
                return false;
            // An empty or null filter keeps every process. Otherwise processes with a null OrderNo
            // are dropped, and Contains is case-sensitive: the filter "23" keeps "A123".
            try
            {
                // The server is first reached here, so an unreachable one throws now.
                Processes = DBHelper.Instance.GetProcesses(BeginDate, EndDate)
                    .Where(p => string.IsNullOrEmpty(OrderNoFilter) || (p.OrderNo != null && p.OrderNo.Contains(OrderNoFilter)))
                    .ToList();
            }
            catch (Exception ex)
            {
                DBHelper.Instance.ErrorMsg = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the chosen process into the shared model and keeps the settings. Returns whether
        /// any data was found.
        /// </summary>
        public bool Confirm()
        {
            var dbviewer = DBViewerModel.Instance;
            // The machine and step numbers are copied onto the process before it becomes
            // CurrProcess and GetProcessPacks runs.
            SelectedProcess.MachineNo = dbviewer.MachineNo;
            SelectedProcess.StepNo = dbviewer.StepNo;
            dbviewer.CurrProcess = SelectedProcess;
            dbviewer.GetProcessPacks();
            dbviewer.Save();
            // IsDBReady is read only after GetProcessPacks and Save have run.
            return dbviewer.IsDBReady;
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
