using System.ComponentModel;
using System.Windows.Media;
using RenleTix.Commons;

namespace RenleTix.Chart
{
    /// <summary>
    /// One selectable line or lane of a graph: its lane index (-1 for the lane average), title,
    /// colour and whether it is shown.
    /// </summary>
    public class SeriesInfo : INotifyPropertyChanged
    {
        private int boltIndex;
        private string title;
        private Brush fill;
        private bool isVisible;

        public int BoltIndex { get => boltIndex; set { if (boltIndex == value) return; boltIndex = value; OnPropertyChanged(PropertyNames.BoltIndex); } }
        public string Title { get => title; set { if (string.Equals(title, value)) return; title = value; OnPropertyChanged(PropertyNames.Title); } }
        public Brush Fill { get => fill; set { if (Equals(fill, value)) return; fill = value; OnPropertyChanged(PropertyNames.Fill); } }
        public bool IsVisible { get => isVisible; set { if (isVisible == value) return; isVisible = value; OnPropertyChanged(PropertyNames.IsVisible); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs) => PropertyChanged?.Invoke(this, eventArgs);
    }
}
