// Stand-in for LiveCharts.Wpf (not served by NuGet here): keeps the elements of a collection
// property as logical children of its owner, so their bindings resolve against its DataContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace LiveCharts.Wpf
{
    internal sealed class LogicalChildTracker
    {
        private readonly FrameworkElement _owner;
        private readonly Action<object> _add;
        private readonly Action<object> _remove;
        private readonly List<FrameworkElement> _children = new List<FrameworkElement>();
        private INotifyCollectionChanged _observed;

        // add and remove are the owner's AddLogicalChild and RemoveLogicalChild.
        public LogicalChildTracker(FrameworkElement owner, Action<object> add, Action<object> remove)
        {
            _owner = owner;
            _add = add;
            _remove = remove;
        }

        public IEnumerable<FrameworkElement> Children => _children;

        // Follows a new collection (or none), replacing the previous one.
        public void SetSource(IEnumerable source)
        {
            if (_observed != null)
                _observed.CollectionChanged -= OnCollectionChanged;
            _observed = source as INotifyCollectionChanged;
            if (_observed != null)
                _observed.CollectionChanged += OnCollectionChanged;
            Sync(source);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Sync((IEnumerable)sender);

        // Elements already owned elsewhere are left alone: an element has one logical parent.
        private void Sync(IEnumerable source)
        {
            var current = source?.OfType<FrameworkElement>().Distinct().ToList() ?? new List<FrameworkElement>();
            foreach (var child in _children.Except(current).ToList())
            {
                _children.Remove(child);
                if (child.Parent == _owner)
                    _remove(child);
            }
            foreach (var child in current.Except(_children).ToList())
            {
                if (child.Parent != null)
                    continue;
                _children.Add(child);
                _add(child);
            }
        }
    }
}
