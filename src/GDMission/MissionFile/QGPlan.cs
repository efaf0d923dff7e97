using System.Collections.Generic;
using Newtonsoft.Json;

namespace torsaFen.GDMission.MissionFile
{
    /// <summary>
    /// Plan file root. The QG* classes mirror the JSON one to one: each member name is its JSON
    /// name, except _params, which is written as "params".
    /// </summary>
    public class QGPlan
    {
        public string fileType;
        public string groundStation;
        public int version;
        public QGGeofence geoFence;
        public QGRallyPoints rallyPoints;
        public QGMission mission;
    }

    public class QGGeofence
    {
        public List<QGGeofencePolygon> polygons;
        public List<QGGeofenceCircle> circles;
    }

    /// <summary>
    /// Vertices as [lat, lng] pairs of invariant-culture strings.
    /// </summary>
    public class QGGeofencePolygon
    {
        public bool exclusion;
        public List<List<string>> polygon;
    }

    /// <summary>
    /// params holds lat, lng and radius as invariant-culture strings.
    /// </summary>
    public class QGGeofenceCircle
    {
        public bool exclusion;
        [JsonProperty("params")]
        public List<string> _params;
    }

    public class QGRallyPoints
    {
        public int version;
        public List<QGRallyPoint> points;
    }

    /// <summary>
    /// point is lat, lng, alt.
    /// </summary>
    public class QGRallyPoint
    {
        public float[] point;
    }

    public class QGMission
    {
        public int cruiseSpeed;
        public int firmwareType;
        public int hoverSpeed;
        public List<QGMissionItem> items;
        public List<string> plannedHomePosition;
        public int vehicleType;
        public int version;
    }

    /// <summary>
    /// A "SimpleItem" carries params p1..p4, lat, lng, alt; a "ComplexItem" carries grid, camera
    /// and polygon instead.
    /// </summary>
    public class QGMissionItem
    {
        public bool autoContinue;
        public int command;
        public int frame;
        public string type;
        [JsonProperty("params")]
        public List<string> _params;
        public string complexItemType;
        public float cameraTriggerDistance;
        public QGGrid grid;
        public QGCameraSetting camera;
        public List<List<string>> polygon;
    }

    public class QGGrid
    {
        public float altitude;
        public float altitude2;
        public int angle;
        public bool doCrossPattern;
        public int entryLocation;
        public float spacing;
        public int turnAroundDistance;
        public int laneSeparation;
        public int width;
        public bool isGrid;
    }

    public class QGCameraSetting
    {
        public string name;
        public int focalLength;
        public double sensorWidth;
        public double sensorHeight;
        public int resolutionWidth;
        public int resolutionHeight;
        public int imageFrontalOverlap;
        public int imageSideOverlap;
    }
}
