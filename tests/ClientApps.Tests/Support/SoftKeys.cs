using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// Answers the program's own modal forms, which close by their menu (soft key) items: when a
    /// form of a given class shows, fills its first text box (if text is given) and clicks the
    /// named menu item. Like Dialogs, a timer does it from inside the form's modal loop.
    /// </summary>
    public sealed class SoftKeys : System.IDisposable
    {
        private readonly Dictionary<string, string[]> answers = new Dictionary<string, string[]>();
        private readonly Timer timer = new Timer();
        public readonly List<string> Answered = new List<string>();

        public SoftKeys()
        {
            this.timer.Interval = 50;
            this.timer.Tick += (sender, e) => this.Answer();
            this.timer.Start();
        }

        public SoftKeys On(string formClass, string menuItem, string text = null)
        {
            this.answers[formClass] = new[] { menuItem, text };
            return this;
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                string[] answer;
                if (form.Visible && form.Menu != null && this.answers.TryGetValue(form.GetType().Name, out answer))
                {
                    if (answer[1] != null)
                    {
                        form.Controls.OfType<TextBox>().First().Text = answer[1];
                    }
                    this.Answered.Add(form.GetType().Name);
                    form.Menu.MenuItems.Cast<MenuItem>().First(m => m.Text == answer[0]).PerformClick();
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
