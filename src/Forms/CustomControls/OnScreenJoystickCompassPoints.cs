/*
 * Encodes joystick directions as bit flags; each diagonal is the sum of its two cardinals, for
 * example northeast 10 = 8 + 2.
 */
namespace torsaFen.Forms.CustomControls
{
    enum OnScreenJoystickCompassPoints
    {
        north = 8,
        northeast = 10,
        east = 2,
        southeast = 18,
        south = 16,
        southwest = 20,
        west = 4,
        northwest = 12


    }
}
