using System.Collections.Generic;
using System.Drawing;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a polygon geofence: the polygon through the fence's bounds, green for an
    /// inclusion and red for an exclusion fence (gf_type, the fence command id), with a handle on
    /// each corner and on each edge's midpoint. Its corners are picked, moved, inserted and
    /// deleted as the survey marker's are. It has no hit area, so clicks inside reach the map.
    /// </summary>
    public class GMapMarkerFence : GMapMarkerCrossPattern
    {
        private readonly Color _color;

        public GMapMarkerFence(List<PointLatLngAlt> bounds, string tag, int gf_type) : base(bounds, bounds[0], tag, "")
        {
            Tag = tag;
            _color = gf_type == (int)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION ? Color.Red : Color.LimeGreen;
        }

        public override void OnRender(Graphics g)
        {
            ReGenerateBoundPoints();
            if (m_polygon.Length > 2)
            {
                using (var fill = new SolidBrush(Color.FromArgb(40, _color)))
                {
                    g.FillPolygon(fill, m_polygon);
                }
            }
            if (m_polygon.Length > 1)
            {
                using (var pen = new Pen(_color, 2))
                {
                    g.DrawPolygon(pen, m_polygon);
                }
            }
            DrawHandles(g);
        }
    }
}
