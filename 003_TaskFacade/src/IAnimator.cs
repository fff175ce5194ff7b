using System.Drawing;

namespace TaskFacade
{
    /// <summary>
    /// Animates a process between its slot and the working area on the main form.
    /// </summary>
    internal interface IAnimator
    {
        void ProcessActivation(Bitmap processBitmap, Rectangle processRectangle, Bitmap background);

        void ProcessDeactivation(Bitmap processBitmap, Rectangle processRectangle, Bitmap background);
    }
}
