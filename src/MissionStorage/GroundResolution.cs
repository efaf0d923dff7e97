/*
 * Holds plain value types for mission storage: the ground-resolution figures a survey item exposes
 * through GroundRes, and a record of a user edit. That record pairs a waypoint's state before and
 * after the change, tagged with the kind of action.
 */
namespace torsaFen.MissionStorage
{
    public struct GroundResolution
    {
        public double Pix;
        public double MP;
        public double GSD;
        public double GSD_CM;
        public double GroundResWidth;
        public double GroundResHeight;
        public double FootprintSquareMeter;
        public double ImageAngleAlpha;
        public double ImageAngleBeta;
        public double OverlapDistance;
        public double SidelapDistance;

        public double TriggerDistance;
        public double Spacing;
    }

    public enum USER_ACTION_TYPE
    {
        MODIFIED_POSITION
    }

    public struct UserAction {
        public USER_ACTION_TYPE type;
        public int waypointID;
        public Utilities.Locationwp prevWaypointState;
        public Utilities.Locationwp newWaypointState;
    }
}
