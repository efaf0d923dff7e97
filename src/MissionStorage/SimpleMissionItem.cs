/*
 * Single-point mission item with no grid: Update does nothing, GenerateWaypoints returns null, and
 * the point constructor only sets Position.
 */
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    public class SimpleMissionItem : GenericMissionItem
    {
        public SimpleMissionItem()
        {

        }

        public SimpleMissionItem(PointLatLngAlt p)
        {
            Position = p;
        }

        public override void Update()
        {
        }

        public override List<Locationwp> GenerateWaypoints()
        {
            return null;
        }
    }
}
