using Microsoft.WindowsCE.Forms;

namespace VVM
{
    /// <summary>
    /// The phone's soft input panel (on-screen keyboard).
    /// </summary>
    public static class SipKeyboard
    {
        private static InputPanel _panel = new InputPanel();

        public static void Hide()
        {
            _panel.Enabled = false;
        }
    }
}
