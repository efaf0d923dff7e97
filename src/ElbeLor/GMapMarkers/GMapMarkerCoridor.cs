using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a corridor: the polyline through the corridor's bounds with a handle on each
    /// point and on each segment's midpoint. Its points are picked, moved, inserted and deleted as
    /// the survey marker's corners are; the line is open, so there is no midpoint from the last
    /// point back to the first. It has no hit area, so clicks beside it reach the map.
    /// </summary>
    public class GMapMarkerCoridor : GMapMarkerCrossPattern
    {
        private static readonly Pen _line = new Pen(Color.LightGray, 2);

        public GMapMarkerCoridor(List<PointLatLngAlt> bounds, PointLatLng p, string tag) : base(bounds, p, tag, "")
        {
            Tag = tag;
        }

        public override void OnRender(Graphics g)
        {
            ReGenerateBoundPoints();
            if (m_midPoints.Count > 0)
            {
                m_midPoints.RemoveAt(m_midPoints.Count - 1);
            }
            if (m_polygon.Length > 1)
            {
                g.DrawLines(_line, m_polygon);
            }
            DrawHandles(g);
        }
    }
}
