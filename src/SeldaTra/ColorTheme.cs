/*
 * Recolours a control tree depth-first: each control is coloured from Theme, then ApplyTheme
 * recurses into that control's own Controls, so one call on a form's Controls reaches every nested
 * control. Changing Theme later recolours nothing until ApplyTheme runs again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Colours a control tree in the light (system) or dark (DarkUI) scheme: entry fields and
    /// buttons get the field colours, everything else the background colours.
    /// </summary>
    public class ColorTheme
    {
        public enum ColorScheme
        {
            Light,
            Dark
        }

        /// <summary>
        /// Same RGB as the light text colour the DarkUI controls use.
        /// </summary>
        private static readonly Color DarkText = Color.FromArgb(220, 220, 220);

        public ColorScheme Theme { get; set; }

        public void ApplyTheme(Control.ControlCollection controls)
        {
            bool dark = Theme == ColorScheme.Dark;
            foreach (Control control in controls)
            {
                // Buttons count as fields; in the light scheme they still get Control rather than
                // Window colours.
                bool field = control is TextBoxBase || control is ComboBox || control is ListBox || control is Button;
                if (field)
                {
                    control.BackColor = dark ? DarkUI.Config.Colors.LightBackground : control is Button ? SystemColors.Control : SystemColors.Window;
                    control.ForeColor = dark ? DarkText : control is Button ? SystemColors.ControlText : SystemColors.WindowText;
                }
                else
                {
                    control.BackColor = dark ? DarkUI.Config.Colors.GreyBackground : SystemColors.Control;
                    control.ForeColor = dark ? DarkText : SystemColors.ControlText;
                }
                // Children are coloured after their parent, so each one's own colour overrides any
                // inherited one.
                ApplyTheme(control.Controls);
            }
        }
    }
}
