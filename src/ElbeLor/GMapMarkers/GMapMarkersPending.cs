using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    public class GMapMarkerWP : GMapMarker
    {
        public bool drawButtons;

        public GMapMarkerWP(PointLatLng p, int waypointId, string label, Color? color = null) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerRect : GMapMarker
    {
        public GMapMarker InnerMarker;
        public int wprad;
        public Color Color;

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerROI : GMapMarker
    {
        public GMapMarkerROI(PointLatLng p, string tag, string caption) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerRallyPoint : GMapMarker
    {
        public GMapMarkerRallyPoint(PointLatLng p, string tag, string caption) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerCommand : GMapMarker
    {
        public GMapMarkerCommand(PointLatLng p, string tag, string caption, int shift) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerLoiter : GMapMarker
    {
        public GMapMarkerLoiter(PointLatLng p, double radius, int waypointId, string label, float yaw, bool dynamic = true) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerFence : GMapMarker
    {
        public GMapMarkerFence(List<PointLatLngAlt> bounds, string tag, int gf_type) : base(bounds[0])
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerFenceCircle : GMapMarker
    {
        public GMapMarkerFenceCircle(PointLatLng p, double radius, int gf_type) : base(p)
        {
            throw new NotImplementedException();
        }
    }

    public class GMapMarkerCoridor : GMapMarker
    {
        public GMapMarkerCoridor(List<PointLatLngAlt> bounds, PointLatLng p, string tag) : base(p)
        {
            throw new NotImplementedException();
        }
    }
}
