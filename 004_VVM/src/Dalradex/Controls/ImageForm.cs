using System.Windows.Forms;

namespace Dalradex.WindowsMobile.Controls
{
    /// <summary>
    /// A borderless form that shows its BackgroundImage once, centred on the BackColor, as the
    /// phone's splash screens do.
    /// </summary>
    public class ImageForm : Form
    {
        public ImageForm()
        {
            BackgroundImageLayout = ImageLayout.Center;
            FormBorderStyle = FormBorderStyle.None;
            DoubleBuffered = true;
        }
    }
}
