/*
 * Builds a generic editor for a mission command without its own layout. It combines the shared
 * altitude rows with latitude, longitude and four raw parameter rows. Any change shows the
 * Apply/Cancel row. Apply writes the parameters and then the position for this waypoint, and
 * Cancel restores every row from wp.
 */
using System.Windows.Forms;
using Utilities;
using torsaFen.SeldaTra;
using System.Collections.Generic;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_UnknownCommand
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };


            // The waypoint is passed as a one-element array together with a callback that shows
            // the Apply/Cancel row when altitude changes.
            Control[] generatedControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => { applyActionButton.Visible = true; });



            // The altitude text box is expected to be the last control the altitude helper
            // returns.
            SingleRowTextBox altitudeRow = generatedControls[generatedControls.Length - 1] as SingleRowTextBox;

            // Coordinates are shown as float, so precision below about a metre may be lost when
            // an edited one is applied; one left as shown keeps its full value.
            SingleRowTextBox latitudeRow = new SingleRowTextBox("Latitude:", (float)wp.lat, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox longitudeRow = new SingleRowTextBox("Longitude:", (float)wp.lng, float.MinValue, float.MaxValue, 1f, false);
            // The parameter rows take any float, bounded only by float.MinValue and
            // float.MaxValue.
            SingleRowTextBox param1Row = new SingleRowTextBox("Parameter 1:", wp.p1, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox param2Row = new SingleRowTextBox("Parameter 2:", wp.p2, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox param3Row = new SingleRowTextBox("Parameter 3:", wp.p3, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox param4Row = new SingleRowTextBox("Parameter 4:", wp.p4, float.MinValue, float.MaxValue, 1f, false);

            param1Row.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            param2Row.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            param3Row.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            param4Row.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            latitudeRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
            longitudeRow.OnValueChanged += (sender, e) => { applyActionButton.Visible = true; };
           
            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // The parameters are written first; the position, including the altitude row's
                // value, follows in a separate call.
                MainView.Mission.ModifyParams(WaypointID, param1Row.Value, param2Row.Value, param3Row.Value, param4Row.Value, true);
                PointLatLngAlt pll = new PointLatLngAlt(latitudeRow.Value == (float)wp.lat ? wp.lat : latitudeRow.Value,
                    longitudeRow.Value == (float)wp.lng ? wp.lng : longitudeRow.Value, altitudeRow.Value);
                MainView.Mission.ModifyPosition(WaypointID, pll);
                applyActionButton.Visible = false;
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // The rows are restored from wp as captured when the controls were built, not from
                // any later state of the mission.
                altitudeRow.Value = wp.alt;
                latitudeRow.Value = (float)wp.lat;
                longitudeRow.Value = (float)wp.lng;
                param1Row.Value = wp.p1;
                param2Row.Value = wp.p2;
                param3Row.Value = wp.p3;
                param4Row.Value = wp.p4;
                applyActionButton.Visible = false;
            };


            // The order is: the button row, the parameters from 4 down to 1, longitude, latitude,
            // and then the altitude controls.
            returnControls.Add(applyActionButton);
            returnControls.Add(param4Row);
            returnControls.Add(param3Row);
            returnControls.Add(param2Row);
            returnControls.Add(param1Row);
            returnControls.Add(longitudeRow);
            returnControls.Add(latitudeRow);
            returnControls.AddRange(generatedControls);
            return returnControls.ToArray();

        }

    }
}
