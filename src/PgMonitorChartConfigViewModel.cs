/*
 * Exposes the monitor result data held by the shared DBViewerModel instance for binding: the
 * per-device record collections, plus the process header, numbers and users of the current process
 * pack. Init copies the four values across in one pass. Process, Numbers and Users raise
 * PropertyChanged on every assignment, even when the value is unchanged. RecordCollections
 * notifies only when the reference changes.
 */
using System.Collections.Generic;
using RenleTix.Chart;
using RenleTix.Core;
using RenleTix.Core.Model;
using RenleTix.Commons;

namespace RenleTix
{
    /// <summary>
    /// 监控结果配置视图模型
    /// </summary>
    public class PgMonitorChartConfigViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public g_sbProcess Process { get => _process; private set { _process = value; NotifyPropertyChanged(PropertyNames.Process); } }
        public List<g_sbNumber> Numbers { get => _numbers; private set { _numbers = value; NotifyPropertyChanged(PropertyNames.Numbers); } }
        public List<g_sbUser> Users { get => _users; private set { _users = value; NotifyPropertyChanged(PropertyNames.Users); } }
        public List<RecordCollection> RecordCollections { get => _recordCollections; private set { if (Equals(_recordCollections, value)) return; _recordCollections = value; NotifyPropertyChanged(PropertyNames.RecordCollections); } }

        g_sbProcess _process;
        List<g_sbNumber> _numbers;
        List<g_sbUser> _users;
        List<RecordCollection> _recordCollections;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Reads DBViewerModel.Instance each time Init runs, so calling Init again picks up
            // whatever the shared model holds at that moment.
            RecordCollections = DBViewerModel.Instance.RecordCollections;
            Process = DBViewerModel.Instance.SBProcessPack.Process;
            Numbers = DBViewerModel.Instance.SBProcessPack.Numbers;
            Users = DBViewerModel.Instance.SBProcessPack.Users;
        }

        protected void NotifyPropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
