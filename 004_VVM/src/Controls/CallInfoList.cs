using System.Windows.Forms;

namespace VVM.Controls
{
    /// <summary>
    /// The info pane as a strip under the list (portrait): photo on the left, caller and time on
    /// the first line, the seek bar and times on the second.
    /// </summary>
    public class CallInfoList : CallInfo
    {
        public CallInfoList()
        {
            Size = new System.Drawing.Size(160, 51);
            // Laid out on the designer's 160 pixels; the anchors give the caller and the seek bar
            // whatever the form's width adds.
            picPhoto.SetBounds(2, 3, 45, 45);
            lblCaller.SetBounds(50, 2, 0, 16);
            lblTime.SetBounds(50, 2, 108, 16);
            lblTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            trkProgress.SetBounds(48, 20, 30, 28);
            lblDuration.SetBounds(78, 24, 80, 16);
            lblDuration.TextAlign = System.Drawing.ContentAlignment.TopRight;
            lblCaller.Anchor = trkProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblTime.Anchor = lblDuration.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        }
    }
}
