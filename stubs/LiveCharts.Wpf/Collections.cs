// Stand-in for LiveCharts (not served by NuGet here): the value and series collections the
// program fills, written from how the program calls them.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }

    public class SeriesCollection : ObservableCollection<LiveCharts.Wpf.Series> { }
}

namespace LiveCharts.Defaults
{
    // Only keeps the namespace LiveCharts.Defaults in existence, so `using LiveCharts.Defaults;` compiles.
    internal static class NamespaceKeeper { }
}
