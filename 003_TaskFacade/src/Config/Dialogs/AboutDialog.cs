/*
 * Shows a fixed text about TaskFacade in a label that fills the form, with one OK menu item whose
 * handler closes the dialog; nothing is read or changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskFacade.Config.Dialogs
{
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            // The two newlines leave one blank line between the name and the description.
            label.Text = "TaskFacade\n\nA task switcher: one slot per window of the programs running beside it.";
            this.Controls.Add(label);

            this.Menu = new MainMenu();
            this.Menu.MenuItems.Add(new MenuItem("OK", new EventHandler(this.MenuItemOK_Click)));
            this.ClientSize = new Size(240, 160);
            this.Text = "About TaskFacade";
        }

        private void MenuItemOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
