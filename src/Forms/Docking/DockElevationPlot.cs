/*
 * Plots a mission's planned altitude against SRTM terrain along the route's ground distance,
 * inside a dockable tool window. The constructor builds one plot model holding two series, which
 * every later method clears, fills or rescales. When the map reports a generated flight route, or
 * the window handle is created, OnFlightRouteGenerated shows a progress image, flattens the
 * mission, rebuilds both series in UpdatePlot and then fits the Y axis in UpdatePlotAxisScale.
 * Control and plot refreshes go through Invoke, and the IsHandleCreated checks stop that work
 * before a handle exists.
 */
using DarkUI.Docking;
using torsaFen.Properties;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.Docking
{
    internal partial class DockElevationPlot : DarkToolWindow
    {
        private bool IsOnDock
        {
            get
            {
                return (Parent != null);
            }
        }

        /// <summary>
        /// Planned-route series, with X as cumulative ground distance in metres and Y as the
        /// waypoint's absolute altitude.
        /// </summary>
        private LineSeries lineSeriesWP = new LineSeries
        {
            StrokeThickness = 2,
            LineStyle = LineStyle.Solid,
            Color = OxyColors.Lime,
            Title = "Planned route(AMSL)",
            MarkerType = MarkerType.Circle,
            MarkerSize = 3,
            MarkerFill = OxyColors.Lime
        };
        /// <summary>
        /// Terrain series sampled along each leg, with X as cumulative distance and Y as SRTM
        /// altitude, using 0 for ocean or invalid cells.
        /// </summary>
        private AreaSeries areaSeriesSRTM = new AreaSeries
        {
            StrokeThickness = 2,
            LineStyle = LineStyle.Solid,
            Color = OxyColors.Red,
            Color2 = OxyColors.Transparent,
            Fill = OxyColor.FromArgb(50, 255, 0, 0),
            DataFieldX2 = "X",
            Title = "Terrain profile(SRTM)",
            MarkerType = MarkerType.None
        };
        /// <summary>
        /// Fraction added on top of the Y axis maximum; with a top of 150 m the axis ends at 153.75
        /// m.
        /// </summary>
        private const float PLOT_PADDING = 0.025f;


        private PlotModel Plot;

        public DockElevationPlot()
        {
            InitializeComponent();

            Plot = new PlotModel();
            Plot.LegendPosition = LegendPosition.LeftTop;
            Plot.LegendTextColor = OxyColors.Gray;

            // In these tracker format strings, placeholder 4 is the hovered point's Y value.
            lineSeriesWP.TrackerFormatString = "AMSL: {4:0.0} m";
            areaSeriesSRTM.TrackerFormatString = "SRTM: {4:0.0} m";
            Plot.Series.Add(lineSeriesWP);
            Plot.Series.Add(areaSeriesSRTM);

            ElevationPlotOxy.Model = Plot;

            HookEvents();
        }

        /// <summary>
        /// Centres the progress image over the plot view. With a width of 654 and an image width of
        /// 45, Left is Math.Round(304.5), which is 304 under banker's rounding.
        /// </summary>
        private void ResizeProgressLoop()
        {
            ProgressLoop.Left = (int)Math.Round((ElevationPlotOxy.Width * 0.5f) - (ProgressLoop.Width * 0.5f));
            ProgressLoop.Top = (int)Math.Round((ElevationPlotOxy.Height * 0.5f) - (ProgressLoop.Height * 0.5f));
        }

        private void HookEvents()
        {
            // The handler for this event does its own Invoke for control changes, so it can be
            // raised away from the UI thread.
            MainView._dockMap.OnFlightRouteGenerated += OnFlightRouteGenerated;

            base.DockChanged += (sender, e) =>
            {
                UpdatePlotAxisScale();
            };

            this.VisibleChanged += (sender, e) =>
            {
                UpdatePlotAxisScale();
            };

            this.Resize += (sender, e) =>
            {
                ResizeProgressLoop();
            };

            // When the handle already exists, the redraw and centring run at once, because
            // HandleCreated will not fire again.
            if (this.IsHandleCreated)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    Plot.InvalidatePlot(true);
                    ResizeProgressLoop();
                });
            }

            // Reuses the route handler so a plot is built once the handle exists. Until then the
            // handler returns without work, since Invoke needs a handle.
            this.HandleCreated += OnFlightRouteGenerated;
        }

        /// <summary>
        /// The progress image is shown and hidden through Invoke. Mission flattening, SRTM lookups
        /// and series building in between run on the calling thread.
        /// </summary>
        private void OnFlightRouteGenerated(object sender, EventArgs e)
        {
            if (this.IsHandleCreated)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    ProgressLoop.Visible = true;
                });
                List<Locationwp> mergedPlan = MainView.Mission.GeneratePlainMission();
                UpdatePlot(mergedPlan);
                UpdatePlotAxisScale();
                this.Invoke((MethodInvoker)delegate
                {
                    ProgressLoop.Visible = false;
                });
            }
        }

        /// <summary>
        /// GLOBAL altitudes are taken as already above mean sea level. Relative altitudes add the
        /// SRTM terrain at the home position, not at the waypoint, so a home terrain of 120 m and a
        /// waypoint altitude of 50 m give 170 m. Any other frame yields -1.
        /// </summary>
        public double GetWaypointAbsoluteAltitude(Locationwp waypoint)
        {
            switch (waypoint.frame)
            {
                case (byte)MAVLink.MAV_FRAME.GLOBAL:
                    return waypoint.alt;
                case (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT:
                    return srtm.getAltitude(MainView.Mission.HomePosition.lat, MainView.Mission.HomePosition.lng, 16).alt + waypoint.alt;
                default:
                    return -1.0;
            }
        }


        /// <summary>
        /// Rebuilds both series from the beginning. Only navigation commands produce points. The X
        /// axis is the cumulative ground distance in metres from the first navigation point, each
        /// leg measured from the navigation point before it.
        /// </summary>
        private int UpdatePlot(List<Locationwp> wps)
        {
            lineSeriesWP.Points.Clear();
            areaSeriesSRTM.Points.Clear();
            Plot.Annotations.Clear();
            Plot.InvalidatePlot(true);
            PointLatLngAlt legEnd, legStart;
            // Index of the last navigation command seen, or -1 before the first one, which then
            // gets X = 0.
            int previous = -1;
            float distance = 0;
            // Number of zero-length legs in a row, used to stack waypoint labels that share a
            // position.
            int offsetStack = 0;

            for (int i = 0; i < wps.Count; i++)
            {
                if (Common.isNavigationCommand(wps[i]))
                {
                    if (previous >= 0)
                    {
                        legEnd = wps[i].toLatLonAlt();
                        legStart = wps[previous].toLatLonAlt();

                        // Terrain is sampled every 50 m. A 230 m leg gives 4 samples at distance +
                        // 0, 50, 100 and 150, and the endpoint at 230 is added after the loop. A
                        // leg shorter than 50 m is raised to 1 sample, which also keeps the
                        // divisions below from dividing by zero.
                        int interval = (int)(legStart.GetDistance(legEnd) / 50);
                        if (interval == 0)
                        {
                            interval = 1;
                        }

                        // Per-sample steps in degrees, so samples come from straight linear
                        // interpolation between the leg's latitude and longitude.
                        float latDif = (float)(legEnd.Lat - legStart.Lat) / interval;
                        float lngDif = (float)(legEnd.Lng - legStart.Lng) / interval;
                        for (int j = 0; j < interval; j++)
                        {
                            srtm.altresponce alt = srtm.getAltitude(legStart.Lat + j * latDif, legStart.Lng + j * lngDif, 16);
                            if (alt != srtm.altresponce.Ocean && alt != srtm.altresponce.Invalid)
                            {
                                areaSeriesSRTM.Points.Add(new DataPoint(distance + j * 50, alt.alt));
                            }
                            else
                            {
                                areaSeriesSRTM.Points.Add(new DataPoint(distance + j * 50, 0));
                            }
                        }
                        // Distance grows only after the samples, so each sample's X is measured
                        // from the leg start.
                        distance += (float)(legStart.GetDistance(legEnd));

                        lineSeriesWP.Points.Add(new DataPoint(distance, GetWaypointAbsoluteAltitude(wps[i])));

                        // Terrain at the waypoint itself closes the leg at the new cumulative
                        // distance, so the area reaches exactly to each waypoint's X.
                        srtm.altresponce terrainAtWaypoint = srtm.getAltitude(wps[i].lat, wps[i].lng, 16);
                        if (terrainAtWaypoint != srtm.altresponce.Ocean && terrainAtWaypoint != srtm.altresponce.Invalid)
                        {
                            areaSeriesSRTM.Points.Add(new DataPoint(distance, terrainAtWaypoint.alt));
                        }
                        else
                        {
                            areaSeriesSRTM.Points.Add(new DataPoint(distance, 0));
                        }

                        // A repeated position raises offsetStack, and the label offset of -5 -
                        // offsetStack * 15 pixels lifts the second coincident label to -20 px. Any
                        // leg that moves resets the count.
                        if (legStart.Lat == legEnd.Lat && legStart.Lng == legEnd.Lng)
                        {
                            offsetStack++;
                        }
                        else
                        {
                            offsetStack = 0;
                        }
                    }
                    else
                    {
                        lineSeriesWP.Points.Add(new DataPoint(0.0, GetWaypointAbsoluteAltitude(wps[i])));

                        srtm.altresponce alt = srtm.getAltitude(wps[i].lat, wps[i].lng, 16);
                        if (alt != srtm.altresponce.Ocean && alt != srtm.altresponce.Invalid)
                        {
                            areaSeriesSRTM.Points.Add(new DataPoint(0, alt.alt));
                        }
                        else
                        {
                            areaSeriesSRTM.Points.Add(new DataPoint(0, 0));
                        }
                    }

                    // The label text is the index in the flattened list plus one, so skipped
                    // non-navigation items still use up numbers.
                    Plot.Annotations.Add(new TextAnnotation
                    {
                        TextPosition = new DataPoint(distance, GetWaypointAbsoluteAltitude(wps[i])),
                        Text = (i + 1).ToString(),
                        TextColor = OxyColors.Gray,
                        Stroke = OxyColors.Transparent,
                        Offset = new ScreenVector(0, -5 - offsetStack * 15),
                    });
                    previous = i;
                }
            }

            // The final redraw is marshalled to the UI thread after both series are filled.
            this.Invoke((MethodInvoker)delegate
            {
                Plot.InvalidatePlot(true);
            });
            return 0;
        }

        private void CleanPlot()
        {
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    lineSeriesWP.Points.Clear();
                    areaSeriesSRTM.Points.Clear();
                    Plot.Annotations.Clear();
                    Plot.InvalidatePlot(true);
                });
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockElevationPlot: CleanPlot.", ex);
            }
        }

        /// <summary>
        /// The Y axis spans from 20 m below the lowest terrain sample to the highest planned
        /// altitude plus 50 m, plus the padding. With a planned maximum of 300 m and a terrain
        /// minimum of 40 m, the axis runs from 20 m to 358.75 m. An empty series leaves its bound
        /// at 0.
        /// </summary>
        private void UpdatePlotAxisScale()
        {
            try
            {
                if (this.IsHandleCreated)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        double yMin = 0.0;
                        double yMax = 0.0;

                        if (lineSeriesWP.Points.Count > 0)
                        {
                            yMax = lineSeriesWP.Points[0].Y;
                        }

                        if (areaSeriesSRTM.Points.Count > 0)
                        {
                            yMin = areaSeriesSRTM.Points[0].Y;
                        }

                        lineSeriesWP.Points.ForEach((DataPoint pt) =>
                        {
                            if (pt.Y > yMax)
                            {
                                yMax = pt.Y;
                            }
                        });

                        areaSeriesSRTM.Points.ForEach((DataPoint pt) =>
                        {
                            if (pt.Y < yMin)
                            {
                                yMin = pt.Y;
                            }
                        });

                        // Scaling is skipped while the model has no default Y axis. The absolute
                        // limits also keep panning and zooming inside this range.
                        if (Plot.DefaultYAxis != null)
                        {
                            Plot.DefaultYAxis.Minimum = (yMin - 20);
                            Plot.DefaultYAxis.AbsoluteMinimum = (yMin - 20);
                            double yTop = (yMax + 50);
                            Plot.DefaultYAxis.Maximum = yTop + (yTop * PLOT_PADDING);
                            Plot.DefaultYAxis.AbsoluteMaximum = yTop + (yTop * PLOT_PADDING);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockElevationPlot: Update plot axis scale.", ex);
            }
        }
    }
}
