/*
 * Shows one labelled text box per theme colour, stacked 26 pixels apart. On OK each box goes
 * through ReadColor, which keeps the current colour unless the text parses as an HTML colour and
 * differs from it. The changes counter, passed by reference through all six calls, decides whether
 * the dialog reports OK or Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskFacade.Config.Dialogs
{
    /// <summary>
    /// Edits the theme's colours in place (HTML colours such as #FFE066 or Yellow). OK results
    /// only when a colour changed; a text that is no colour leaves its colour as it was.
    /// </summary>
    public class ThemeDialog : Form
    {
        private Theme theme;
        /// <summary>
        /// Top of the next row; each AddColor call adds 26.
        /// </summary>
        private int top = 2;
        private TextBox textBoxBackground;
        private TextBox textBoxSlot;
        private TextBox textBoxSelectedSlot;
        private TextBox textBoxText;
        private TextBox textBoxSelectedText;
        private TextBox textBoxMark;

        public ThemeDialog(Theme theme)
        {
            this.theme = theme;
            this.textBoxBackground = this.AddColor("Background", theme.BackgroundColor);
            this.textBoxSlot = this.AddColor("Slot", theme.SlotColor);
            this.textBoxSelectedSlot = this.AddColor("Selected slot", theme.SelectedSlotColor);
            this.textBoxText = this.AddColor("Text", theme.TextColor);
            this.textBoxSelectedText = this.AddColor("Selected text", theme.SelectedTextColor);
            this.textBoxMark = this.AddColor("Close mark", theme.MarkColor);

            this.Menu = new MainMenu();
            this.Menu.MenuItems.Add(new MenuItem("OK", new EventHandler(this.MenuItemOK_Click)));
            this.Menu.MenuItems.Add(new MenuItem("Cancel", new EventHandler(this.MenuItemCancel_Click)));
            // After six rows top is 2 + 6 × 26 = 158, so the client area is 162 pixels tall.
            this.ClientSize = new Size(240, this.top + 4);
            this.Text = "Theme";
        }

        private TextBox AddColor(string label, string color)
        {
            Label labelControl = new Label();
            TextBox textBox = new TextBox();
            labelControl.Text = label;
            labelControl.Bounds = new Rectangle(2, this.top + 3, 100, 20);
            textBox.Name = label;
            textBox.Text = color;
            textBox.Bounds = new Rectangle(104, this.top, 110, 22);
            this.Controls.Add(labelControl);
            this.Controls.Add(textBox);
            this.top += 26;
            return textBox;
        }

        /// <summary>
        /// The text box's colour when it names one and differs from the current one, else the
        /// current colour; counts the changes.
        /// </summary>
        private string ReadColor(TextBox textBox, string current, ref int changes)
        {
            string color = textBox.Text.Trim();

            try
            {
                // The parse only checks the text; its result is discarded, and any exception keeps
                // the current colour.
                ColorTranslator.FromHtml(color);
            }
            catch (Exception)
            {
                return current;
            }
            // The length test keeps the current colour for an empty box even if the parse accepts
            // it. The comparison is case-sensitive, so "yellow" against a stored "Yellow" counts
            // as a change.
            if (color == current || color.Length == 0)
            {
                return current;
            }
            // Only a text that parses and differs is counted and returned.
            changes++;
            return color;
        }

        private void MenuItemOK_Click(object sender, EventArgs e)
        {
            int changes = 0;

            this.theme.BackgroundColor = this.ReadColor(this.textBoxBackground, this.theme.BackgroundColor, ref changes);
            this.theme.SlotColor = this.ReadColor(this.textBoxSlot, this.theme.SlotColor, ref changes);
            this.theme.SelectedSlotColor = this.ReadColor(this.textBoxSelectedSlot, this.theme.SelectedSlotColor, ref changes);
            this.theme.TextColor = this.ReadColor(this.textBoxText, this.theme.TextColor, ref changes);
            this.theme.SelectedTextColor = this.ReadColor(this.textBoxSelectedText, this.theme.SelectedTextColor, ref changes);
            this.theme.MarkColor = this.ReadColor(this.textBoxMark, this.theme.MarkColor, ref changes);
            // With no change each field was given back its own value, so a Cancel result means the
            // theme is exactly as before.
            this.DialogResult = changes > 0 ? DialogResult.OK : DialogResult.Cancel;
        }

        private void MenuItemCancel_Click(object sender, EventArgs e)
        {
            // Only the result is set; the theme fields are written only by the OK handler.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
