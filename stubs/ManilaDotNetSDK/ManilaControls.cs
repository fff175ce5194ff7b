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

        /// <summary>
        /// The row's icon sits in a square at the left as wide as the button is high; the Text goes on
        /// one line right of it, in the largest size up to the button's Font that fits.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle area = new Rectangle(this.Height, 0, this.Width - this.Height, this.Height);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
            Font font = new Font(this.Font.FontFamily, this.Font.Size, this.Font.Style);
            while (font.Size > 6F && TextRenderer.MeasureText(this.Text, font, area.Size, flags).Width > area.Width)
            {
                float size = font.Size - 1F;
                font.Dispose();
                font = new Font(this.Font.FontFamily, size, this.Font.Style);
            }
            TextRenderer.DrawText(e.Graphics, this.Text, font, area, this.ForeColor, flags);
            font.Dispose();
        }
    }
}
