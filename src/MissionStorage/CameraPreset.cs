using System;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Named camera presets a survey can take its camera figures from.
    /// </summary>
    public class CameraPreset
    {
        public static CameraPreset GetInstance()
        {
            throw new NotImplementedException();
        }

        public string[] GetCameraPresets()
        {
            throw new NotImplementedException();
        }
    }
}
