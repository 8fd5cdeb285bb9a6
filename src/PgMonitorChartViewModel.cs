/*
 * Backs the monitor chart view: it holds the record collections from the shared DBViewerModel and
 * decides which of them are visible. ChartSelectChange either shows only the clicked record
 * (single-select mode, the default) or flips the clicked record's visibility alone. The visibility
 * state lives on the RecordCollection items rather than in this class.
 */
using System.Collections.Generic;
using RenleTix.Chart;
using RenleTix.Core;
using RenleTix.Core.Model;
using RenleTix.Commons;

namespace RenleTix
{
    /// <summary>
    /// 监控结果图表视图模型
    /// </summary>
    public class PgMonitorChartViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public List<RecordCollection> RecordCollections { get => _recordCollections; set { if (Equals(_recordCollections, value)) return; _recordCollections = value; NotifyPropertyChanged(PropertyNames.RecordCollections); } }
        /// <summary>
        /// 图表选择器单选模式
        /// </summary>
        public bool IsSingleSelectMode { get => _isSingleSelectMode; set { if (_isSingleSelectMode == value) return; _isSingleSelectMode = value; NotifyPropertyChanged(PropertyNames.IsSingleSelectMode); } }

        List<RecordCollection> _recordCollections;
        bool _isSingleSelectMode = true;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            RecordCollections = DBViewerModel.Instance.RecordCollections;
        }

        /// <summary>
        /// 选择图表改变
        /// </summary>
        /// <param name="rc"></param>
        public void ChartSelectChange(RecordCollection rc)
        {
            // Init must have run first, since single-select mode loops over RecordCollections. For
            // example, with records A, B and C and B clicked, B is set visible, then A and C are
            // hidden, even if B was already visible.
            if (IsSingleSelectMode)
            {
                rc.IsVisibile = true;
                foreach (var item in RecordCollections)
                {
                    // The reference comparison skips the clicked record, which was made visible
                    // just above.
                    if (item != rc)
                    {
                        item.IsVisibile = false;
                    }
                }
            }
            else
            {
                // Clicking a visible record hides it and clicking a hidden one shows it; every
                // other record keeps its state.
                rc.IsVisibile = !rc.IsVisibile;
            }
        }

        protected void NotifyPropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
