namespace torsaFen
{
    /// <summary>
    /// Converts between the autopilot's units (metres, metres per second) and the units shown to
    /// the user. Metric shows values unchanged; imperial shows feet and miles per hour.
    /// </summary>
    public class UnitsConverter
    {
        public enum UnitsType
        {
            Metric,
            Imperial
        }

        private const double FeetPerMetre = 3.28084;
        private const double MphPerMetrePerSecond = 2.23694;

        private readonly UnitsType _unitsType;

        public UnitsConverter(UnitsType unitsType = UnitsType.Metric)
        {
            _unitsType = unitsType;
        }

        public UnitsType GetUnitsType => _unitsType;

        public string GetDistanceUnits => _unitsType == UnitsType.Metric ? "m" : "ft";

        public string GetAltitudeUnits => _unitsType == UnitsType.Metric ? "m" : "ft";

        public string GetSpeedUnits => _unitsType == UnitsType.Metric ? "m/s" : "mph";

        /// <summary>
        /// Display distance per metre.
        /// </summary>
        public double GetDistanceMultiplier => _unitsType == UnitsType.Metric ? 1.0 : FeetPerMetre;

        public double DistanceToDisplayUnits(double metres)
        {
            return metres * GetDistanceMultiplier;
        }

        public double DistanceToApUnits(double value)
        {
            return value / GetDistanceMultiplier;
        }

        public double AltitudeToDisplayUnits(double metres)
        {
            return metres * GetDistanceMultiplier;
        }

        public double AltitudeToApUnits(double value)
        {
            return value / GetDistanceMultiplier;
        }

        public double SpeedToDisplayUnits(double metresPerSecond)
        {
            return _unitsType == UnitsType.Metric ? metresPerSecond : metresPerSecond * MphPerMetrePerSecond;
        }
    }
}
