// Stand-in for the Prism v2 (CompositeWPF) RegionManager. The project's own code, written from the
// callers: the shell marks its placeholders with RegionManager.RegionName, modules call
// regionManager.Regions["Name"].Add(view), and the view appears in that placeholder.
//
// How a host finds its manager: RegionManager.RegionManager is an inherited attached property. The
// shell calls RegionManager.SetRegionManager(shellWindow, regionManager) (before or after
// InitializeComponent); every element below the window then sees that manager, and each element
// that also has a RegionName becomes the host of the region of that name. No static default
// manager is used.
//
// Hosts: a ContentControl shows one view at a time (the last one added or activated); an
// ItemsControl shows every view as an item (a Selector also selects the activated one). A region
// asked for before its host exists keeps its views and puts them into the host when it attaches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>The shell's region manager and the attached properties that place regions.</summary>
    public class RegionManager : IRegionManager
    {
        /// <summary>Name of the region this ContentControl or ItemsControl hosts.</summary>
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, OnHostPropertyChanged));

        /// <summary>The region manager for this element and everything below it (inherited).</summary>
        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnHostPropertyChanged));

        private readonly RegionCollection _regions;

        public RegionManager()
        {
            _regions = new RegionCollection(this);
        }

        public IRegionCollection Regions => _regions;

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject element) => (IRegionManager)element.GetValue(RegionManagerProperty);

        public static void SetRegionManager(DependencyObject element, IRegionManager value) => element.SetValue(RegionManagerProperty, value);

        private static void OnHostPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            string name = GetRegionName(element);
            if (string.IsNullOrEmpty(name) || !(element is ContentControl || element is ItemsControl))
                return;
            if (GetRegionManager(element) is RegionManager manager)
                manager._regions.GetOrCreate(name).AttachHost(element);
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly RegionManager _owner;
            private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();
            private readonly object _sync = new object();

            public RegionCollection(RegionManager owner)
            {
                _owner = owner;
            }

            public IRegion this[string regionName] => GetOrCreate(regionName);

            public bool ContainsRegionWithName(string regionName)
            {
                lock (_sync)
                    return _regions.ContainsKey(regionName);
            }

            public Region GetOrCreate(string regionName)
            {
                if (string.IsNullOrEmpty(regionName))
                    throw new ArgumentException("A region needs a name.", nameof(regionName));
                lock (_sync)
                {
                    if (!_regions.TryGetValue(regionName, out Region region))
                    {
                        region = new Region(regionName, _owner);
                        _regions.Add(regionName, region);
                    }
                    return region;
                }
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                lock (_sync)
                    return new List<IRegion>(_regions.Values).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private sealed class Region : IRegion
        {
            private readonly List<object> _views = new List<object>();
            private readonly RegionManager _manager;
            private DependencyObject _host;
            private object _active;

            public Region(string name, RegionManager manager)
            {
                Name = name;
                _manager = manager;
            }

            public string Name { get; }

            public IEnumerable Views => _views.AsReadOnly();

            public IEnumerable ActiveViews
            {
                get
                {
                    if (_host is ItemsControl && !(_host is Selector))
                        return _views.AsReadOnly();
                    return _active == null ? new object[0] : new[] { _active };
                }
            }

            public IRegionManager Add(object view)
            {
                if (view == null)
                    throw new ArgumentNullException(nameof(view));
                if (!_views.Contains(view))
                {
                    _views.Add(view);
                    if (_host is ItemsControl items)
                        items.Items.Add(view);
                }
                if (_host is ContentControl || _host == null)
                    Show(view);
                return _manager;
            }

            public void Activate(object view)
            {
                if (view == null)
                    throw new ArgumentNullException(nameof(view));
                if (!_views.Contains(view))
                    Add(view);
                Show(view);
            }

            /// <summary>Makes this element the region's host, taking the views over from any earlier host.</summary>
            public void AttachHost(DependencyObject host)
            {
                if (ReferenceEquals(host, _host))
                    return;

                if (_host is ContentControl oldContent && _views.Contains(oldContent.Content))
                    oldContent.Content = null;
                else if (_host is ItemsControl oldItems)
                    foreach (object view in _views)
                        oldItems.Items.Remove(view);

                _host = host;

                if (host is ItemsControl items)
                {
                    foreach (object view in _views)
                        if (!items.Items.Contains(view))
                            items.Items.Add(view);
                }
                if (_active != null)
                    Show(_active);
            }

            private void Show(object view)
            {
                _active = view;
                if (_host is ContentControl content)
                    content.Content = view;
                else if (_host is Selector selector)
                    selector.SelectedItem = view;
            }
        }
    }
}
