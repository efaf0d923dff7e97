/*
 * Drives the mission-item editor rows as a user would. Each test builds a mission, asks a UI_*
 * class for the row controls bound to one item, sets values through those rows and checks the
 * stored Locationwp fields. Row finds a row by its label prefix, and Press clicks Apply or Cancel
 * in the single SingleRowButtonApplyCancel row. The last test answers ValueInputDialog from two
 * background threads that poll Application.OpenForms. That works because the dialog's constructor
 * returns only after input is accepted, as the assertions right after it rely on.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls.MissionElementUi;
using torsaFen.Forms.Dialogs;
using torsaFen.MissionStorage;
using torsaFen.SeldaTra;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Every item shares longitude 13.4, so items here differ only in latitude, command id and
        /// altitude, which defaults to 100.
        /// </summary>
        private static Locationwp Wp(ushort id, double lat, float alt = 100f)
        {
            return new Locationwp().Set(lat, 13.4, alt, id, 3);
        }

        /// <summary>
        /// Sets the static MainView.Mission as well as returning it, so code that reads the shared
        /// mission sees these items. Each call replaces the mission the previous test left.
        /// </summary>
        private static Mission MissionOf(params Locationwp[] wps)
        {
            MainView.Mission = new Mission();
            foreach (Locationwp wp in wps)
                MainView.Mission.AddWP(wp);
            return MainView.Mission;
        }

        /// <summary>
        /// Finds the one row of type T that holds a Label starting with label. Single throws when
        /// none or several match, so a renamed or duplicated label fails the test here. Prefix
        /// matching lets a label carry extra text after the given words.
        /// </summary>
        private static T Row<T>(Control[] rows, string label) where T : Control
        {
            return rows.OfType<T>().Single(r => r.Controls.OfType<Label>().Any(l => l.Text.StartsWith(label)));
        }

        /// <summary>
        /// Clicks the button whose text is exactly button inside the one Apply/Cancel row.
        /// PerformClick raises Click as a user click would.
        /// </summary>
        private static void Press(Control[] rows, string button)
        {
            rows.OfType<SingleRowButtonApplyCancel>().Single().Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        [Fact]
        public void WaypointAltitudeApplyChangesEverySelectedWaypoint()
        {
            Mission mission = MissionOf(Wp((ushort)MAVLink.MAV_CMD.WAYPOINT, 52.50), Wp((ushort)MAVLink.MAV_CMD.WAYPOINT, 52.51), Wp((ushort)MAVLink.MAV_CMD.WAYPOINT, 52.52));
            // Indices 0 and 2 are selected while the rows show item 0, so Apply must write to both
            // selected items.
            Control[] rows = UI_Waypoint.GenerateControls(new[] { 0, 2 }, mission.GetWaypoint(0).Waypoint);

            ((SingleRowTextBox)rows.Last()).Value = 250f;
            Press(rows, "Apply");

            // Expected 250, 100, 250: item 1 was not selected and keeps the 100 that Wp gave it.
            Assert.Equal(new[] { 250f, 100f, 250f }, mission.GetWaypoints().Select(w => w.Waypoint.alt));
        }

        [Fact]
        public void LoiterRadiusLandsInP3AndInP2ForLoiterToAltitude()
        {
            Mission mission = MissionOf(Wp((ushort)MAVLink.MAV_CMD.LOITER_TIME, 52.50), Wp((ushort)MAVLink.MAV_CMD.LOITER_TO_ALT, 52.51));

            // Setting Value writes through without any Apply. LOITER_TIME keeps the radius in p3,
            // while LOITER_TO_ALT keeps it in p2 and leaves p3 at 0.
            Row<SingleRowTextBox>(UI_LoiterTime.GenerateControls(0, mission.GetWaypoint(0).Waypoint), "Radius").Value = 150f;
            Row<SingleRowTextBox>(UI_LoiterAltitude.GenerateControls(1, mission.GetWaypoint(1).Waypoint), "Radius").Value = 80f;

            Locationwp a = mission.GetWaypoint(0).Waypoint, b = mission.GetWaypoint(1).Waypoint;
            Assert.Equal(new[] { 150f, 80f, 0f }, new[] { a.p3, b.p2, b.p3 });
        }

        [Fact]
        public void GeofenceEditorSwitchesInclusionAndCircleRadius()
        {
            Mission mission = MissionOf();
            mission.AddFence(Wp((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 52.5, 0f));
            mission.AddFence(Wp((ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION, 52.6, 0f));
            // The same generator serves both shapes, but the polygon vertex gets no text rows,
            // since only the circle has a radius.
            Control[] polygon = UI_GeofenceMode.GenerateControls(0, mission.GetFence(0).Waypoint);
            Control[] circle = UI_GeofenceMode.GenerateControls(1, mission.GetFence(1).Waypoint);

            Assert.Empty(polygon.OfType<SingleRowTextBox>());
            // Index 1 of the Fence combo turns inclusion into exclusion by changing the command
            // id, not a parameter.
            Row<SingleRowComboBox>(polygon, "Fence").SelectedIndex = 1;
            Row<SingleRowComboBox>(circle, "Fence").SelectedIndex = 1;
            Row<SingleRowTextBox>(circle, "Radius").Value = 300f;

            // The circle's radius is stored in p1.
            Assert.Equal(new object[] { (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION, (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, 300f },
                new object[] { mission.GetFence(0).Waypoint.id, mission.GetFence(1).Waypoint.id, mission.GetFence(1).Waypoint.p1 });
        }

        [Fact]
        public void SurveyApplyWritesItsRowsAndCancelLeavesTheItem()
        {
            // An item with a SURVEY_GRID_PATTERN id comes back from the mission as a
            // SurveyMissionItem, which this cast relies on.
            SurveyMissionItem survey = (SurveyMissionItem)MissionOf(Wp((ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN, 52.5)).GetWaypoint(0);
            Control[] rows = UI_SurveyGrid.GenerateControls(0, survey);

            Row<SingleRowTextBox>(rows, "Angle").Value = 45f;
            Row<SingleRowTextBox>(rows, "Altitude Relative").Value = 150f;
            // Cancel discards both edits: the angle stays 0 and the altitude stays at the 100 that
            // Wp gave it.
            Press(rows, "Cancel");
            Assert.Equal(new[] { 0d, 100d }, new[] { survey.Angle, survey.Altitude });

            // The same rows are reused, and the altitude row still holds 150 from before Cancel,
            // so Apply writes it together with the new angle.
            Row<SingleRowTextBox>(rows, "Angle").Value = 30f;
            Press(rows, "Apply");
            Assert.Equal(new[] { 30d, 150d }, new[] { survey.Angle, survey.Altitude });

            // In feet, the rows show the applied distances in feet as well.
            MainView.UnitsConverter = new UnitsConverter(UnitsConverter.UnitsType.Imperial);
            // Rows regenerated under imperial units show distances converted. The converter is
            // restored right after Apply, before any assertion, so a failing assertion cannot
            // leave the shared converter imperial.
            rows = UI_SurveyGrid.GenerateControls(0, survey);
            Row<SingleRowTextBox>(rows, "Angle").Value = 20f;
            Press(rows, "Apply");
            MainView.UnitsConverter = new UnitsConverter();
            // Stored spacing and trigger distance times 3.28084 give feet. Both sides are rounded
            // to two decimals to absorb float conversion.
            Assert.Equal(new[] { survey.Spacing * 3.28084, survey.TrigDist * 3.28084 }.Select(v => Math.Round(v, 2)),
                new[] { Row<SingleRowTextBox>(rows, "Spacing").Value, Row<SingleRowTextBox>(rows, "Trigger").Value }.Select(v => Math.Round(v, 2)));
        }

        [Fact]
        public void ValueInputDialogRefusesANumberOutOfRange()
        {
            string warning = null;
            // Answers the dialog twice, polling for it by Name before each answer. First it enters
            // 250, which is above the 0 to 100 range given below and must be refused, then 75,
            // which is accepted.
            new Thread(() =>
            {
                foreach (string text in new[] { "250", "75" })
                {
                    Form form = null;
                    while ((form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "ValueInputDialog")) == null)
                        Thread.Sleep(50);
                    // Controls may only be touched on the thread that owns them, hence Invoke.
                    form.Invoke((Action)(() =>
                    {
                        form.Controls.OfType<TextBox>().Single().Text = text;
                        form.Controls.OfType<Button>().Single(b => b.Text == "Ok").PerformClick();
                    }));
                }
            }) { IsBackground = true }.Start();
            // Waits for the warning box that the refused 250 brings up, records its caption and
            // closes it so the dialog can take the next answer.
            new Thread(() =>
            {
                Form box = null;
                while ((box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is DarkUI.Forms.DarkMessageBox)) == null)
                    Thread.Sleep(50);
                box.Invoke((Action)(() => { warning = box.Text; box.Close(); }));
            }) { IsBackground = true }.Start();

            // The constructor returns only after 75 is accepted, so both threads have finished
            // their work by the next line.
            ValueInputDialog dialog = new ValueInputDialog("Capacity:", "10", 0f, 100f, true);

            Assert.Equal("Enter value", warning);
            Assert.Equal(new object[] { DialogResult.OK, "75" }, new object[] { dialog.Result, dialog.Value });
        }
    }
}
