// Stand-in for the Utilities library: MathHelper, angle conversions and range mapping.
namespace Utilities
{
    /// <summary>Angle conversion factors and linear range mapping.</summary>
    public static class MathHelper
    {
        public const double rad2deg = 180.0 / System.Math.PI;
        public const double deg2rad = System.Math.PI / 180.0;

        /// <summary>Maps x linearly from [inMin, inMax] onto [outMin, outMax] (integer arithmetic).</summary>
        public static int map(int x, int inMin, int inMax, int outMin, int outMax)
        {
            return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }
    }
}
