using System;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Camera model of a survey: sensor size in mm, focal length in mm, image size in pixels and
    /// the wanted overlap (along a lane) and sidelap (between lanes) in percent. The image width
    /// lies across the lanes.
    /// </summary>
    public class PhotoCamera
    {
        public double focalLength;
        public double sensorWidth;
        public double sensorHeight;
        public double imageWidth;
        public double imageHeight;
        public int Overlap = 70;
        public int Sidelap = 60;
        public string CameraPresetName = "";

        /// <summary>
        /// Footprint and distances for a flight at altitude metres above ground. For example a
        /// 13.2 mm sensor 5472 px wide behind 8.8 mm at 100 m gives 2.74 cm per pixel.
        /// </summary>
        public GroundResolution GetGroundResolution(double altitude)
        {
            GroundResolution res = new GroundResolution();
            res.Pix = imageWidth * imageHeight;
            res.MP = res.Pix / 1e6;
            res.GroundResWidth = sensorWidth * altitude / focalLength;
            res.GroundResHeight = sensorHeight * altitude / focalLength;
            res.GSD = res.GroundResWidth / imageWidth;
            res.GSD_CM = res.GSD * 100;
            res.FootprintSquareMeter = res.GroundResWidth * res.GroundResHeight;
            res.ImageAngleAlpha = 2 * Math.Atan(sensorWidth / (2 * focalLength)) * 180 / Math.PI;
            res.ImageAngleBeta = 2 * Math.Atan(sensorHeight / (2 * focalLength)) * 180 / Math.PI;
            res.OverlapDistance = res.GroundResHeight * Overlap / 100;
            res.SidelapDistance = res.GroundResWidth * Sidelap / 100;
            res.TriggerDistance = res.GroundResHeight - res.OverlapDistance;
            res.Spacing = res.GroundResWidth - res.SidelapDistance;
            return res;
        }
    }
}
