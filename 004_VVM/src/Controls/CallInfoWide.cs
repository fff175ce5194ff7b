using System.Windows.Forms;

namespace VVM.Controls
{
    /// <summary>
    /// The info pane as a column beside the list (landscape): photo, caller, time, times and the
    /// seek bar from top to bottom.
    /// </summary>
    public class CallInfoWide : CallInfo
    {
        public CallInfoWide()
        {
            picPhoto.Height = 64;
            picPhoto.SizeMode = PictureBoxSizeMode.CenterImage;
            lblCaller.Height = lblTime.Height = lblDuration.Height = 20;
            trkProgress.Height = 30;
            // Docking stacks from the end of Controls, so each part moves to its front in turn.
            foreach (Control c in new Control[] { picPhoto, lblCaller, lblTime, lblDuration, trkProgress })
            {
                c.Dock = DockStyle.Top;
                c.BringToFront();
            }
            Padding = new Padding(4);
        }
    }
}
