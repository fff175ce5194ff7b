// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's soft input panel (on-screen
// keyboard). There is no soft keyboard here: the panel only keeps whether it is shown.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public bool Enabled { get; set; }
    }
}
