// Stand-in for the DarkUI control library: the colour palette (DarkUI.Config.Colors).
using System.Drawing;

namespace DarkUI.Config
{
    /// <summary>
    /// Colours of the dark theme; the public ones are those the program reads.
    /// </summary>
    public static class Colors
    {
        public static Color GreyBackground => Color.FromArgb(60, 63, 65);
        public static Color BlueBackground => Color.FromArgb(66, 77, 95);
        public static Color LightBackground => Color.FromArgb(69, 73, 74);

        internal static Color DarkBackground => Color.FromArgb(43, 43, 43);
        internal static Color HeaderBackground => Color.FromArgb(57, 60, 62);
        internal static Color LightBorder => Color.FromArgb(81, 81, 81);
        internal static Color LightText => Color.FromArgb(220, 220, 220);
        internal static Color BlueSelection => Color.FromArgb(75, 110, 175);
    }
}
