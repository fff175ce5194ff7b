using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Shows the wait cursor around work done on the UI thread.
    /// </summary>
    public static class WaitManager
    {
        public static void BeginWait()
        {
            Cursor.Current = Cursors.WaitCursor;
            // Lets the cursor show before the caller blocks the message loop.
            Application.DoEvents();
        }

        public static void EndWait()
        {
            Cursor.Current = Cursors.Default;
        }
    }
}
