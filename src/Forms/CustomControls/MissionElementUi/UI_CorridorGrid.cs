using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.MissionStorage;
using torsaFen.SeldaTra;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Builds the editing rows for one corridor item: the grid switch (lanes within the width, at
    /// the spacing, instead of one path), width, lane spacing, trigger distance and turnaround, in
    /// display units. Edits are held in the rows until Apply.
    /// </summary>
    public static class UI_CorridorGrid
    {
        public static Control[] GenerateControls(int WaypointID, CorridorMissionItem cGrid)
        {
            List<Control> returnControls = new List<Control>();
            UnitsConverter units = MainView.UnitsConverter;
            string unit = " (" + units.GetDistanceUnits + "):";
            float min = (float)units.DistanceToDisplayUnits(1);
            float max = (float)units.DistanceToDisplayUnits(100000);
            float step = (float)units.DistanceToDisplayUnits(10);

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            SingleRowTextBox widthRow = new SingleRowTextBox("Width" + unit, (float)units.DistanceToDisplayUnits(cGrid.Width), min, max, step, true);
            SingleRowTextBox spacingRow = new SingleRowTextBox("Spacing" + unit, (float)units.DistanceToDisplayUnits(cGrid.Spacing), min, max, step, true);
            SingleRowTextBox triggerDistanceRow = new SingleRowTextBox("Trigger distance" + unit, (float)units.DistanceToDisplayUnits(cGrid.TrigDist), min, max, step, true);
            SingleRowCheckBox gridRow = new SingleRowCheckBox("Grid: ", "Enable", cGrid.isGrid);
            SingleRowTextBox turnaroundRow = new SingleRowTextBox("Turnaround" + unit, (float)units.DistanceToDisplayUnits(cGrid.Overshoot), 0f, max, step, true);

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                cGrid.isGrid = gridRow.IsChecked;
                cGrid.Width = units.DistanceToApUnits(widthRow.Value);
                cGrid.Spacing = units.DistanceToApUnits(spacingRow.Value);
                cGrid.TrigDist = units.DistanceToApUnits(triggerDistanceRow.Value);
                cGrid.Overshoot = units.DistanceToApUnits(turnaroundRow.Value);
                // A camera with a lens (from a plan file) sets trigger distance and spacing, so the
                // rows show the result; without one the typed distances stand.
                if (cGrid.Camera.focalLength > 0)
                {
                    cGrid.UpdateCameraSettings();
                    spacingRow.Value = (float)units.DistanceToDisplayUnits(cGrid.Spacing);
                    triggerDistanceRow.Value = (float)units.DistanceToDisplayUnits(cGrid.TrigDist);
                }
                applyActionButton.Visible = false;
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, MissionStorage.Mission.Action.Modify);
            };

            // The rows are restored from the item, which holds the last applied values.
            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                gridRow.IsChecked = cGrid.isGrid;
                widthRow.Value = (float)units.DistanceToDisplayUnits(cGrid.Width);
                spacingRow.Value = (float)units.DistanceToDisplayUnits(cGrid.Spacing);
                triggerDistanceRow.Value = (float)units.DistanceToDisplayUnits(cGrid.TrigDist);
                turnaroundRow.Value = (float)units.DistanceToDisplayUnits(cGrid.Overshoot);
                applyActionButton.Visible = false;
            };

            gridRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            widthRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            spacingRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            triggerDistanceRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            turnaroundRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };

            // Added in reverse of display order.
            returnControls.Add(applyActionButton);
            returnControls.Add(turnaroundRow);
            returnControls.Add(triggerDistanceRow);
            returnControls.Add(spacingRow);
            returnControls.Add(widthRow);
            returnControls.Add(gridRow);
            return returnControls.ToArray();
        }
    }
}
