// Stand-in for the Common library: DisplayTextAttribute and MeasurementType, display metadata on telemetry properties.
using System;

namespace Common
{
    /// <summary>What kind of quantity a telemetry value measures, so the display can convert its units.</summary>
    public enum MeasurementType
    {
        None,
        Speed,
        Distance,
        Altitude,
        Temperature
    }

    /// <summary>
    /// Names a telemetry property for display, with optional warning limits (NaN when unset), the
    /// number of decimals to show and the kind of quantity it measures.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayTextAttribute : Attribute
    {
        public DisplayTextAttribute(string text, float min = float.NaN, float max = float.NaN, int decimals = 2,
            MeasurementType measured = MeasurementType.None)
        {
        }
    }
}
