using System.Drawing;

namespace Dalradex.WindowsMobile.Controls.Transparent
{
    /// <summary>
    /// Draws text without filling its background, so what lies behind it stays visible.
    /// </summary>
    public static class TransparentText
    {
        public static void Draw(Graphics g, string text, Font font, Color color, Rectangle bounds, StringAlignment align)
        {
            using (StringFormat format = new StringFormat())
            using (Brush brush = new SolidBrush(color))
            {
                format.Alignment = align;
                format.LineAlignment = StringAlignment.Center;
                g.DrawString(text, font, brush, bounds, format);
            }
        }
    }
}
