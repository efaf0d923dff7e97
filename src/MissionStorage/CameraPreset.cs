using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Named camera presets, read once from xml_definitions/camera_presets.json beside the
    /// program. A preset carries a camera's sensor, lens and image figures.
    /// </summary>
    public class CameraPreset
    {
        private static CameraPreset _instance;
        private readonly List<PhotoCamera> _presets = new List<PhotoCamera>();

        private CameraPreset()
        {
            string file = Settings.GetRunningDirectory() + "xml_definitions" + Path.DirectorySeparatorChar + "camera_presets.json";
            try
            {
                _presets = SerializerHelper.Deserialize<List<PhotoCamera>>(file);
            }
            catch (Exception ex)
            {
                MainView.log.Error("CameraPreset: reading " + file + " failed", ex);
            }
        }

        public static CameraPreset GetInstance()
        {
            if (_instance == null)
                _instance = new CameraPreset();
            return _instance;
        }

        public string[] GetCameraPresets()
        {
            return _presets.Select(p => p.CameraPresetName).ToArray();
        }

        /// <summary>
        /// Copies the figures of the preset the camera names into the camera; a name that is no
        /// preset leaves the camera as it is.
        /// </summary>
        public void ApplyPreset(PhotoCamera camera)
        {
            PhotoCamera preset = _presets.FirstOrDefault(p => p.CameraPresetName == camera.CameraPresetName);
            if (preset == null)
                return;
            camera.focalLength = preset.focalLength;
            camera.sensorWidth = preset.sensorWidth;
            camera.sensorHeight = preset.sensorHeight;
            camera.imageWidth = preset.imageWidth;
            camera.imageHeight = preset.imageHeight;
        }
    }
}
