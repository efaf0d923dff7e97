using System;
using DarkUI.Docking;
using GMap.NET.WindowsForms;
using torsaFen.Maps;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// The map document: the map control, its mission overlays and the map tools mode.
    /// </summary>
    public class DockMap : DarkDocument
    {
        public GMapControl MainMap;
        public GMapClass ElbeLor;

        public event EventHandler OnFlightRouteGenerated;

        public DockMap()
        {
            throw new NotImplementedException();
        }

        public void SetToolsMode(int mode)
        {
            throw new NotImplementedException();
        }
    }
}
