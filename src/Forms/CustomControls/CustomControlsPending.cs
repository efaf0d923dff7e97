using System;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    public class CustomTextBox : UserControl
    {
        public event EventHandler OnValueChanged;
        public float Increment { get; set; }
        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public bool OnlyPositive { get; set; }
        public string Value { get; set; }

        public CustomTextBox()
        {
            throw new NotImplementedException();
        }
    }

    public class AHRS_Garmin : UserControl
    {
        public float Roll { get; set; }
        public float Pitch { get; set; }
        public float Heading { get; set; }
        public float Airspeed { get; set; }
        public float Altitude { get; set; }
        public float VerticalSpeed { get; set; }
        public float LidarAltitude { get; set; }
        public string AirspeedUnits { get; set; }
        public string AltitudeUnits { get; set; }
        public bool VSync { get; set; }

        public AHRS_Garmin()
        {
            throw new NotImplementedException();
        }
    }
}
