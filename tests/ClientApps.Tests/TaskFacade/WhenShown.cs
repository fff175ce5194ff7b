using System;
using System.Windows.Forms;

namespace ClientApps.Tests.TaskFacade
{
    /// <summary>
    /// Runs an action once on the first visible form of type T. A modal dialog runs its own loop on
    /// the UI thread, where this timer keeps ticking.
    /// </summary>
    internal sealed class WhenShown<T> : IDisposable where T : Form
    {
        private readonly Timer timer = new Timer();
        public bool Done;

        public WhenShown(Action<T> action)
        {
            this.timer.Interval = 50;
            this.timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible && !this.Done)
                    {
                        this.Done = true;
                        this.timer.Stop();
                        action((T)form);
                        return;
                    }
                }
            };
            this.timer.Start();
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
