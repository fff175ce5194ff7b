using System.Drawing;
using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Screen orientation and the fonts that go with it.
    /// </summary>
    public static class DisplayInfo
    {
        /// <summary>
        /// Point sizes by DisplayFont, largest first, as that enum runs.
        /// </summary>
        private static readonly float[] _sizes = { 14F, 12F, 11F, 10F, 9F, 8F };

        public static DisplayMode GetDisplayMode()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            if (bounds.Width > bounds.Height)
                return DisplayMode.Landscape;
            if (bounds.Width < bounds.Height)
                return DisplayMode.Portrait;
            return DisplayMode.Square;
        }

        /// <summary>
        /// Landscape and square screens are shorter, so their fonts are one point smaller.
        /// </summary>
        public static Font GetFont(DisplayMode mode, DisplayFont size, bool bold)
        {
            float points = _sizes[(int)size];
            if (mode != DisplayMode.Portrait)
                points -= 1F;
            return new Font(FontFamily.GenericSansSerif, points, bold ? FontStyle.Bold : FontStyle.Regular);
        }
    }
}
