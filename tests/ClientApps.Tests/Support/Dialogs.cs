using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// Answers the message boxes that the code under test shows, in order, and keeps their texts.
    /// A message box runs a modal loop on the UI thread, where this timer keeps ticking.
    /// </summary>
    public sealed class Dialogs : System.IDisposable
    {
        private readonly Queue<DialogResult> answers;
        private readonly Timer timer = new Timer();
        public readonly List<string> Texts = new List<string>();

        public Dialogs(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            this.timer.Interval = 50;
            this.timer.Tick += (sender, e) => this.Answer();
            this.timer.Start();
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    this.Texts.Add((string)text.GetValue(form));
                    form.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.OK;
                    return;
                }
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
