// Stand-in for the GMap.NET WinForms marker base class: a geographic position, its projected
// control-local position, hit area, tooltip settings and a render hook for subclasses.
using System;
using System.Drawing;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// When a marker's <see cref="GMapMarker.ToolTipText"/> is drawn.
    /// </summary>
    public enum MarkerTooltipMode
    {
        OnMouseOver,
        Never,
        Always,
    }

    /// <summary>
    /// Base class of everything drawn at a point on the map. The control keeps
    /// <see cref="LocalPosition"/> as the projected <see cref="Position"/> plus <see cref="Offset"/>;
    /// <see cref="Area"/> (LocalPosition and Size) is the hit-test rectangle.
    /// </summary>
    public abstract class GMapMarker : IDisposable
    {
        private PointLatLng _position;
        private Point _offset;
        private bool _isVisible = true;

        protected GMapMarker(PointLatLng pos)
        {
            _position = pos;
        }

        /// <summary>Setting it re-projects the marker and redraws the map.</summary>
        public PointLatLng Position
        {
            get => _position;
            set
            {
                _position = value;
                Overlay?.Control?.UpdateMarkerLocalPosition(this);
                Overlay?.Control?.RequestRedraw(true);
            }
        }

        /// <summary>Top-left of the marker in control pixels; set by the control when it projects.</summary>
        public Point LocalPosition { get; set; }

        /// <summary>Added to the projected position, e.g. (-w/2, -h/2) to centre the marker.</summary>
        public Point Offset
        {
            get => _offset;
            set
            {
                _offset = value;
                Overlay?.Control?.UpdateMarkerLocalPosition(this);
                Overlay?.Control?.RequestRedraw(true);
            }
        }

        public Size Size { get; set; }

        /// <summary>Hit-test rectangle in control pixels.</summary>
        public Rectangle Area => new Rectangle(LocalPosition, Size);

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        public MarkerTooltipMode ToolTipMode { get; set; } = MarkerTooltipMode.OnMouseOver;

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                Overlay?.Control?.RequestRedraw(true);
            }
        }

        public bool IsHitTestVisible { get; set; } = true;

        /// <summary>Kept by the control's hit test as the mouse moves.</summary>
        public bool IsMouseOver { get; set; }

        /// <summary>The overlay whose <see cref="GMapOverlay.Markers"/> hold this marker.</summary>
        public GMapOverlay Overlay { get; internal set; }

        /// <summary>Draws the marker in control pixels; the base draws nothing.</summary>
        public virtual void OnRender(Graphics g)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
