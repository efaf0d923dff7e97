// Stand-in for the GMap.NET WinForms overlay: a layer of polygons, routes and markers that
// the map control draws in that order.
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A layer of the map. Adding a marker makes this overlay the marker's owner and projects it;
    /// every change redraws the control the overlay is on.
    /// </summary>
    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Markers = new OwnedCollection<GMapMarker>(m => m.Overlay = this, m => m.Overlay = null, m => Control?.UpdateMarkerLocalPosition(m), Changed);
            Routes.CollectionChanged += (sender, e) => Changed();
            Polygons.CollectionChanged += (sender, e) => Changed();
        }

        public ObservableCollection<GMapMarker> Markers { get; }

        public ObservableCollection<GMapRoute> Routes { get; } = new ObservableCollection<GMapRoute>();

        public ObservableCollection<GMapPolygon> Polygons { get; } = new ObservableCollection<GMapPolygon>();

        /// <summary>The control whose <see cref="GMapControl.Overlays"/> hold this overlay.</summary>
        public GMapControl Control { get; internal set; }

        private void Changed()
        {
            Control?.RequestRedraw(true);
        }

        /// <summary>Draws the polygons, routes and markers, in that order.</summary>
        internal void Render(Graphics g)
        {
            foreach (GMapPolygon polygon in Control.Snapshot(Polygons))
            {
                polygon.Render(g, Control);
            }
            foreach (GMapRoute route in Control.Snapshot(Routes))
            {
                route.Render(g, Control);
            }
            foreach (GMapMarker marker in Control.Snapshot(Markers))
            {
                if (marker.IsVisible)
                {
                    marker.OnRender(g);
                }
            }
        }
    }

    /// <summary>
    /// Observable collection that tells its owner when items join or leave, including on Clear.
    /// </summary>
    internal sealed class OwnedCollection<T> : ObservableCollection<T> where T : class
    {
        private readonly Action<T> _attach;
        private readonly Action<T> _detach;
        private readonly Action<T> _added;
        private readonly Action _changed;

        public OwnedCollection(Action<T> attach, Action<T> detach, Action<T> added, Action changed)
        {
            _attach = attach;
            _detach = detach;
            _added = added;
            _changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            _attach(item);
            _added?.Invoke(item);
            base.InsertItem(index, item);
            _changed();
        }

        protected override void SetItem(int index, T item)
        {
            _detach(this[index]);
            _attach(item);
            _added?.Invoke(item);
            base.SetItem(index, item);
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            _detach(this[index]);
            base.RemoveItem(index);
            _changed();
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                _detach(item);
            }
            base.ClearItems();
            _changed();
        }
    }
}
