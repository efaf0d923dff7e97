using System;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// One-row editing controls of the mission editors.
    /// </summary>
    public class SingleRowTextBox : UserControl
    {
        public event EventHandler OnValueChanged;
        public ContextMenu LabelContextMenu { get; set; }

        public SingleRowTextBox(string label, float value, float min, float max, float step, bool onlyPositive)
        {
            throw new NotImplementedException();
        }

        public float Value { get; set; }
    }

    public class SingleRowComboBox : UserControl
    {
        public event EventHandler OnValueChanged;

        public SingleRowComboBox(string label, string value, string[] items)
        {
            throw new NotImplementedException();
        }

        public int SelectedIndex { get; set; }
        public string SelectedValue { get; set; }
    }

    public class SingleRowTable : UserControl
    {
        public SingleRowTable(string label, string value)
        {
            throw new NotImplementedException();
        }

        public string Value { get; set; }
    }

    public class SingleRowButton : UserControl
    {
        public event EventHandler OnPressed;

        public SingleRowButton(string text, bool fill)
        {
            throw new NotImplementedException();
        }
    }

    public class SingleRowButtonApplyCancel : UserControl
    {
        public event EventHandler OnApplyPressed;
        public event EventHandler OnCancelPressed;

        public SingleRowButtonApplyCancel(string applyText, string cancelText, bool showApply, bool showCancel)
        {
            throw new NotImplementedException();
        }
    }

    public class SingleRowCheckBox : UserControl
    {
        public event EventHandler OnValueChanged;

        public SingleRowCheckBox(string label, string text, bool isChecked)
        {
            throw new NotImplementedException();
        }

        public bool IsChecked { get; set; }
    }

    public static class SingleRowAltitudeControl
    {
        public static Control[] GenerateControls(int[] WaypointID, Locationwp wp, Action onChanged)
        {
            throw new NotImplementedException();
        }
    }

    public class ColorTheme
    {
        public enum ColorScheme
        {
            Light,
            Dark
        }

        public ColorScheme Theme { get; set; }

        public void ApplyTheme(Control.ControlCollection controls)
        {
            throw new NotImplementedException();
        }
    }
}
