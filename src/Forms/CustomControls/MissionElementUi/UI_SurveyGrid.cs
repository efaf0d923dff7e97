/*
 * Builds the editor rows for a survey grid mission item and wires each of them to that item. Three
 * read-only rows show the ground resolution. The rows for altitude, angle, spacing, trigger
 * distance, turnaround, lane separation, sidelap and overlap only reveal the Apply/Cancel row when
 * they change. A shared applyItems lambda copies every row into the survey item, converting
 * distances from display units. It then recomputes the camera settings, refreshes the resolution
 * rows and forces a mission update for the waypoint. Changes to the camera preset, start point,
 * footprints or cross pattern run applyItems at once, which also commits any pending edits.
 */
using torsaFen.SeldaTra;
using torsaFen.MissionStorage;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_SurveyGrid
    {
        /// <summary>
        /// Returns the rows in the order they are added below. The handlers capture sGrid,
        /// WaypointID and the rows, so later edits still write to this same survey item.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, SurveyMissionItem sGrid)
        {

            List<Control> returnControls = new List<Control>();

            // The Apply/Cancel row starts hidden. Any pending edit shows it, and both applying and
            // cancelling hide it again.
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };



            // The three resolution rows are display-only. applyItems rewrites them from
            // sGrid.GroundRes after recomputing the camera settings.
            SingleRowTable GroundSampling = new SingleRowTable("Ground Sampling(cm/pix):", sGrid.GroundRes.GSD_CM.ToString("0.00"));




            SingleRowTable GroundResWidth = new SingleRowTable("GroundRes Width(m):",
                sGrid.GroundRes.GroundResWidth.ToString("0.0"));

            SingleRowTable GroundResHeight = new SingleRowTable("GroundRes Height(m):",
                sGrid.GroundRes.GroundResHeight.ToString("0.0"));

            // The label follows the frame. The relative-altitude frame reads "Relative"; otherwise
            // doTerrainFollowing chooses between "Over Terrain" and "Absolute". The terrain option
            // still uses the GLOBAL frame.
            SingleRowTextBox surveyAltitude = new SingleRowTextBox(
                sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):",
                (float)sGrid.Altitude, 10f, float.MaxValue, 10f, false);

            SingleRowTextBox surveyAltitude2 = new SingleRowTextBox(
                sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude2 Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):",
                (float)sGrid.Altitude2, 10f, float.MaxValue, 10f, false);

            // Setting the height to 0 hides the second altitude row without removing it from the
            // returned list. applyItems still copies its value into Altitude2 when the cross
            // pattern is off.
            surveyAltitude2.Height = sGrid.DoCrosspattern ? 27 : 0;

            SingleRowTextBox surveyAngleRow = new SingleRowTextBox("Angle (deg):", (float)sGrid.Angle, 0, 359, 10, false);
            // Spacing, trigger distance and turnaround are stored in autopilot units and shown in
            // display units. The 1, 100000 and 10 arguments go through the same conversion, so
            // they stay in the unit the user sees.
            SingleRowTextBox surveySpacingRow = new SingleRowTextBox("Spacing (" + MainView.UnitsConverter.GetDistanceUnits + "):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),(float) MainView.UnitsConverter.DistanceToDisplayUnits(10), true);
            SingleRowTextBox surveyTriggerDistanceRow = new SingleRowTextBox("Trigger distance (" + MainView.UnitsConverter.GetDistanceUnits + "):",(float) MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),(float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);
            SingleRowTextBox surveyTurnaroundDistanceRow = new SingleRowTextBox("Turnaround (" + MainView.UnitsConverter.GetDistanceUnits + "):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Overshoot),(float) MainView.UnitsConverter.DistanceToDisplayUnits(1), (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),(float) MainView.UnitsConverter.DistanceToDisplayUnits(10), true);
            SingleRowTextBox surveySeparationRow = new SingleRowTextBox("Lane separation:", sGrid.LaneSeparation, 0, 30, 1, true);
            // An empty preset name shows "Not Set". The choices come from the CameraPreset
            // singleton.
            SingleRowComboBox cameraPreset = new SingleRowComboBox("Camera preset",
                sGrid.Camera.CameraPresetName.Length > 0 ? sGrid.Camera.CameraPresetName : "Not Set", CameraPreset.GetInstance().GetCameraPresets());

            SingleRowTextBox surveySidelap = new SingleRowTextBox("Sidelap %:", sGrid.Camera.Sidelap, 0, 100, 1, true);
            SingleRowTextBox surveyOverlap = new SingleRowTextBox("Overlap %:", sGrid.Camera.Overlap, 0, 100, 1, true);
            SingleRowButton swapStartPointButton = new SingleRowButton("Swap start point", true);
            SingleRowCheckBox footprintDrawRow = new SingleRowCheckBox("Helper: ", "Draw footprints", sGrid.CalculateFootPrints);
            SingleRowCheckBox doCrossFlight = new SingleRowCheckBox("Cross pattern: ", "Enable", sGrid.DoCrosspattern);


            // Both altitude labels share this one menu. Each item sets frame and
            // doTerrainFollowing on sGrid and also calls ModifyWaypointFrame for this waypoint,
            // without waiting for Apply.
            ContextMenu altMenu = new ContextMenu();

            surveyAltitude.LabelContextMenu = altMenu;
            surveyAltitude2.LabelContextMenu = altMenu;

            MenuItem absMenu = new MenuItem("Absolute");
            MenuItem relMenu = new MenuItem("Relative");
            MenuItem terrainMenu = new MenuItem("Terrain");

            absMenu.Click += (s, e) => { sGrid.doTerrainFollowing = false; sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL; MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL, false); };
            relMenu.Click += (s, e) => { sGrid.doTerrainFollowing = false; sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT; MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT, false); };
            terrainMenu.Click += (s, e) => { sGrid.doTerrainFollowing = true; sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL; MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL, false); };

            altMenu.MenuItems.AddRange(new MenuItem[] { absMenu, relMenu, terrainMenu });

            // Commits every row to sGrid in one pass and always returns true. Apply, the camera
            // preset, swap start point, footprints and cross pattern all call it.
            Func<bool> applyItems = () =>
            {
                sGrid.Angle = surveyAngleRow.Value;
                // Only spacing is checked: a value of 0 or below keeps the previous spacing.
                // Trigger distance and turnaround are copied whatever they hold.
                if (surveySpacingRow.Value > 0f)
                    sGrid.Spacing = (float)MainView.UnitsConverter.DistanceToApUnits(surveySpacingRow.Value);

                sGrid.TrigDist = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTriggerDistanceRow.Value);
                sGrid.Overshoot = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTurnaroundDistanceRow.Value);
                // Lane separation, sidelap and overlap are truncated by the int cast, so 12.7
                // becomes 12.
                sGrid.LaneSeparation = (int)surveySeparationRow.Value;
                sGrid.Altitude = surveyAltitude.Value;
                sGrid.Altitude2 = surveyAltitude2.Value;
                sGrid.Camera.Sidelap = (int)surveySidelap.Value;
                sGrid.Camera.Overlap = (int)surveyOverlap.Value;
                // With no preset selected, the current preset name is kept.
                if (cameraPreset.SelectedValue != null)
                    sGrid.Camera.CameraPresetName = cameraPreset.SelectedValue;
                // This is called after all the camera and altitude fields are written, and before
                // GroundRes is read back into the labels.
                sGrid.UpdateCameraSettings();

                //Update Ground resolution labels    
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                // Trigger distance and spacing are written back in display units, as the rows show
                // them.
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                // Trigger distance and spacing are read back from sGrid after
                // UpdateCameraSettings, so the rows show the stored values. The turnaround row is
                // not refreshed.
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);

                applyActionButton.Visible = false;
                // sGrid.Update runs before the mission is told to modify this waypoint, so the
                // mission sees the updated item.
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, MissionStorage.Mission.Action.Modify);


                return true;
            };

            applyActionButton.OnApplyPressed += (sender, e)
                =>
            { applyItems(); };

            // Cancel does not reset the rows itself. It only forces a mission update for this
            // waypoint and hides the button row.
            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                //Reset value
                MainView.Mission.ForceMissionUpdate(WaypointID, MissionStorage.Mission.Action.Modify);
                applyActionButton.Visible = false;
            };

            surveyAngleRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveySpacingRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveyTriggerDistanceRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveyTurnaroundDistanceRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveySeparationRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            // Unlike the other value rows, a preset change applies straight away. Any other edits
            // still pending are committed with it.
            cameraPreset.OnValueChanged += (sender, e) => { applyItems(); };
            surveySidelap.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveyOverlap.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            surveyAltitude.OnValueChanged += (sender, e) =>
            {
                applyActionButton.Visible = true;
            };
            surveyAltitude2.OnValueChanged += (sender, e) =>
            {
                applyActionButton.Visible = true;
            };


            // The start point is swapped first, then applyItems commits the rows and refreshes the
            // mission.
            swapStartPointButton.OnPressed += (sender, e) =>
            {
                sGrid.SwitchGridStartPoint();
                applyItems();
            };

            footprintDrawRow.OnValueChanged += (sender, e) =>
            {
                sGrid.CalculateFootPrints = footprintDrawRow.IsChecked;
                applyItems();
            };


            // The second altitude row is shown or hidden before applying, to match the new
            // cross-pattern state.
            doCrossFlight.OnValueChanged += (sender, e) =>
            {
                sGrid.DoCrosspattern = doCrossFlight.IsChecked;
                surveyAltitude2.Height = sGrid.DoCrosspattern ? 27 : 0;
                applyItems();
            };




            returnControls.Add(GroundSampling);
            returnControls.Add(GroundResWidth);
            returnControls.Add(GroundResHeight);
            returnControls.Add(applyActionButton);
            returnControls.Add(surveySidelap);
            returnControls.Add(surveyOverlap);
            returnControls.Add(cameraPreset);
            returnControls.Add(footprintDrawRow);
            returnControls.Add(doCrossFlight);
            returnControls.Add(swapStartPointButton);
            returnControls.Add(surveySeparationRow);
            returnControls.Add(surveyTurnaroundDistanceRow);
            returnControls.Add(surveyTriggerDistanceRow);
            returnControls.Add(surveySpacingRow);
            returnControls.Add(surveyAngleRow);
            returnControls.Add(surveyAltitude2);
            returnControls.Add(surveyAltitude);

            return returnControls.ToArray();
        }

    }
}
