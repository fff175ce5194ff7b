/*
 * Builds one row per setting from the current values, stacking each row below the last through the
 * shared top offset. Every value is written back into the same Settings object only when OK is
 * chosen, while Cancel sets only the dialog result. The number ranges come from the Settings
 * limits, and the hidden programs are edited one name per line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskFacade.Config.Dialogs
{
    /// <summary>
    /// Edits the settings in place; they change only on OK, and their setters clamp the values.
    /// </summary>
    public class OptionsDialog : Form
    {
        private Settings settings;
        /// <summary>
        /// Pixel position of the next row; each AddRow or AddCheckBox call advances it, so rows
        /// appear in the order they are added.
        /// </summary>
        private int top = 2;
        private ComboBox comboBoxDisplayMode;
        private CheckBox checkBoxEnableDoubleClick;
        private CheckBox checkBoxShowOnWakeUp;
        private NumericUpDown numericAnimationRate;
        private NumericUpDown numericFrameDelay;
        private NumericUpDown numericDoubleClickDelay;
        private NumericUpDown numericLongPressDelay;
        private TextBox textBoxHiddenProcesses;

        public OptionsDialog(Settings settings)
        {
            this.settings = settings;
            this.comboBoxDisplayMode = this.AddChoice("Display mode", settings.DisplayMode);
            this.checkBoxEnableDoubleClick = this.AddCheckBox("Enable double click", settings.EnableDoubleClick);
            this.checkBoxShowOnWakeUp = this.AddCheckBox("Show on wake-up", settings.ShowOnWakeUp);
            this.numericAnimationRate = this.AddNumber("Animation rate", settings.AnimationRate, Settings.ANIMATION_RATE_MIN, Settings.ANIMATION_RATE_MAX, 1);
            this.numericFrameDelay = this.AddNumber("Frame delay (ms)", settings.FrameDelay, Settings.FRAME_DELAY_MIN, Settings.FRAME_DELAY_MAX, 10);
            this.numericDoubleClickDelay = this.AddNumber("Double click (ms)", settings.DoubleClickDelay, Settings.DOUBLE_CLICK_DELAY_MIN, Settings.DOUBLE_CLICK_DELAY_MAX, 50);
            this.numericLongPressDelay = this.AddNumber("Long press (ms)", settings.LongPressDelay, Settings.LONG_TAP_DELAY_MIN, Settings.LONG_TAP_DELAY_MAX, 50);
            this.textBoxHiddenProcesses = new TextBox();
            this.textBoxHiddenProcesses.Multiline = true;
            // One name per line, joined with the platform newline so that the Lines property
            // splits them back apart on OK.
            this.textBoxHiddenProcesses.Text = string.Join(Environment.NewLine, settings.HiddenProcesses.ToArray());
            this.AddRow("Hidden programs", this.textBoxHiddenProcesses, 60);

            this.Menu = new MainMenu();
            this.Menu.MenuItems.Add(new MenuItem("OK", new EventHandler(this.MenuItemOK_Click)));
            this.Menu.MenuItems.Add(new MenuItem("Cancel", new EventHandler(this.MenuItemCancel_Click)));
            // The rows end at y = 240 (2 + 26 + 22 + 22 + 4 × 26 + 64), inside the 300-pixel
            // client height; AutoScroll adds scroll bars only if they grow past it.
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 300);
            this.Text = "Options";
        }

        /// <summary>
        /// Adds a label and the control below the rows so far; the control is named after the label.
        /// </summary>
        private void AddRow(string label, Control control, int height)
        {
            Label labelControl = new Label();
            labelControl.Text = label;
            // The label sits 3 pixels below the control's top and in the left column; the control
            // takes the column starting at x = 104.
            labelControl.Bounds = new Rectangle(2, this.top + 3, 100, 20);
            control.Name = label;
            control.Bounds = new Rectangle(104, this.top, 110, height);
            this.Controls.Add(labelControl);
            this.Controls.Add(control);
            // A 22-pixel control moves top down by 26, which leaves a 4-pixel gap before the next
            // row.
            this.top += height + 4;
        }

        private ComboBox AddChoice(string label, object value)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The list holds every value of the setting's enum type, so it follows the enum; value
            // must not be null, because GetType is called on it.
            foreach (object item in Enum.GetValues(value.GetType()))
            {
                comboBox.Items.Add(item);
            }
            // Selecting by the boxed enum value works because boxed enum values compare equal by
            // value.
            comboBox.SelectedItem = value;
            this.AddRow(label, comboBox, 22);
            return comboBox;
        }

        private CheckBox AddCheckBox(string text, bool value)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Text = text;
            checkBox.Name = text;
            checkBox.Checked = value;
            // The check box spans both columns and has no separate label, and it moves top down by
            // 22 for its 20-pixel height.
            checkBox.Bounds = new Rectangle(2, this.top, 212, 20);
            this.Controls.Add(checkBox);
            this.top += 22;
            return checkBox;
        }

        private NumericUpDown AddNumber(string label, decimal value, decimal min, decimal max, decimal increment)
        {
            NumericUpDown number = new NumericUpDown();
            number.Minimum = min;
            number.Maximum = max;
            number.Increment = increment;
            // Only an increment below 1 gives one decimal place; every increment passed here is
            // whole, so the values show no decimals.
            number.DecimalPlaces = increment < 1 ? 1 : 0;
            // Minimum and Maximum are set first, because NumericUpDown rejects a Value outside
            // them; a stored setting outside the limits would throw here.
            number.Value = value;
            this.AddRow(label, number, 22);
            return number;
        }

        private void MenuItemOK_Click(object sender, EventArgs e)
        {
            // The cast holds because the list was filled from the DisplayMode enum.
            this.settings.DisplayMode = (DisplayMode)this.comboBoxDisplayMode.SelectedItem;
            this.settings.EnableDoubleClick = this.checkBoxEnableDoubleClick.Checked;
            this.settings.ShowOnWakeUp = this.checkBoxShowOnWakeUp.Checked;
            // The decimal values are truncated to int; the Settings setters clamp them again.
            this.settings.AnimationRate = (int)this.numericAnimationRate.Value;
            this.settings.FrameDelay = (int)this.numericFrameDelay.Value;
            this.settings.DoubleClickDelay = (int)this.numericDoubleClickDelay.Value;
            this.settings.LongPressDelay = (int)this.numericLongPressDelay.Value;
            // The list is replaced, not merged: each line is trimmed and blank lines are skipped,
            // so " a.exe ", "", "b.exe" becomes a.exe and b.exe. Duplicate lines are kept.
            this.settings.HiddenProcesses.Clear();
            foreach (string name in this.textBoxHiddenProcesses.Lines)
            {
                if (name.Trim().Length > 0)
                {
                    this.settings.HiddenProcesses.Add(name.Trim());
                }
            }
            // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
        }

        private void MenuItemCancel_Click(object sender, EventArgs e)
        {
            // Nothing was written to the settings before this point, so Cancel leaves them as they
            // were.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
