using System.Drawing;

namespace torsaFen.Properties
{
    /// <summary>
    /// Button and progress images. They are blank placeholders of the size the controls draw them
    /// at; the buttons show through their layout alone.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap moveUp => new Bitmap(16, 16);
        internal static Bitmap moveUp_b => new Bitmap(16, 16);
        internal static Bitmap moveDown => new Bitmap(16, 16);
        internal static Bitmap moveDown_b => new Bitmap(16, 16);
        internal static Bitmap more => new Bitmap(16, 16);
        internal static Bitmap more_b => new Bitmap(16, 16);
        internal static Bitmap idle_circle => new Bitmap(45, 45);
    }
}
