// Stand-in for MichyPrima.ManilaDotNetSDK, an outside library of phone-style controls that no
// registry serves. Only what DaldaVex uses: a header and a button that draw their Text.
using System.Drawing;
using System.Windows.Forms;

namespace MichyPrima.ManilaDotNetSDK
{
    public class ManilaHeader : Control
    {
        public ManilaHeader()
        {
            this.Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, TextFormatFlags.VerticalCenter);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }
    }

    public class ManilaButton : ManilaHeader
    {
        public ManilaButton()
        {
            this.Font = new Font(FontFamily.GenericSansSerif, 12F);
        }
    }
}
