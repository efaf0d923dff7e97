using System;
using Communication;
using Utilities;

namespace torsaFen
{
    /// <summary>
    /// The MAVLink link to the vehicle over BaseStream: telemetry, the mission protocol for the
    /// mission, fence and rally lists, parameters and commands.
    /// </summary>
    public class MAVLinkInterface
    {
        public IComm BaseStream { get; set; } = new CommSerial();
        public MAVState MAV { get; set; } = new MAVState();

        public byte sysidcurrent => MAV.sysid;
        public byte compidcurrent => MAV.compid;

        public int getWaypointCount(byte missionType)
        {
            throw new NotImplementedException();
        }

        public Locationwp getWaypoint(ushort index, byte missionType)
        {
            throw new NotImplementedException();
        }

        public void setWaypointCount(ushort count, byte missionType)
        {
            throw new NotImplementedException();
        }

        public MAVLink.MAV_MISSION_RESULT setWaypoint(Locationwp wp, ushort index, MAVLink.MAV_FRAME frame, byte current, byte autocontinue, byte missionType)
        {
            throw new NotImplementedException();
        }

        public void setWPPartialUpdate(ushort startIndex, ushort endIndex)
        {
            throw new NotImplementedException();
        }

        public int getRequestedWPNo()
        {
            throw new NotImplementedException();
        }

        public void setWPCurrent(ushort index)
        {
            throw new NotImplementedException();
        }

        public void sendMissionAck(byte missionType)
        {
            throw new NotImplementedException();
        }

        public void generatePacket(int messageType, object payload, int sysid, int compid, bool forceMavlink2 = false, bool forceSigning = false)
        {
            throw new NotImplementedException();
        }

        public bool doCommand(MAVLink.MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            throw new NotImplementedException();
        }

        public void doCommandFast(MAVLink.MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7, bool requireAck)
        {
            throw new NotImplementedException();
        }

        public void RequestParam(string name)
        {
            throw new NotImplementedException();
        }

        public bool setParam(string name, float value, bool force = false)
        {
            throw new NotImplementedException();
        }
    }
}
