using System.Drawing;
using System.Windows.Forms;
using Dalradex.WindowsMobile.Controls.Transparent;

namespace Dalradex.WindowsMobile.Controls
{
    /// <summary>
    /// A label without a background of its own: its text is drawn over whatever the parent shows,
    /// such as a form's background image, aligned by StringAlign.
    /// </summary>
    public class TransparentLabel : Control
    {
        private StringAlignment _stringAlign = StringAlignment.Near;

        public TransparentLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.Transparent;
        }

        public StringAlignment StringAlign
        {
            get { return _stringAlign; }
            set
            {
                _stringAlign = value;
                Invalidate();
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TransparentText.Draw(e.Graphics, Text, Font, ForeColor, ClientRectangle, _stringAlign);
        }
    }
}
