/*
 * Shows a fixed About window: a centred label with the tool's name and the running assembly's
 * version, and a menu whose single Close item closes the form.
 */
using System.Reflection;
using System.Windows.Forms;

namespace DaldaVex
{
    /// <summary>
    /// The About form: the tool's name and version, and a Close item.
    /// </summary>
    public class aboutme : System.Windows.Forms.Form
    {
        public aboutme()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Text = "DaldaVex\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            this.Controls.Add(label);

            MainMenu menu = new MainMenu();
            menu.MenuItems.Add("Close", (sender, e) => this.Close());
            this.Menu = menu;
            this.Text = "About DaldaVex";
            this.ClientSize = new System.Drawing.Size(480, 320);
        }
    }
}
