using System;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Camera model of a survey: sensor size in mm, focal length in mm, image size in pixels and
    /// the wanted overlap and sidelap in percent.
    /// </summary>
    public class PhotoCamera
    {
        public double focalLength;
        public double sensorWidth;
        public double sensorHeight;
        public double imageWidth;
        public double imageHeight;
        public int Overlap;
        public int Sidelap;
        public string CameraPresetName = "";

        public GroundResolution GetGroundResolution(double altitude)
        {
            throw new NotImplementedException();
        }
    }
}
