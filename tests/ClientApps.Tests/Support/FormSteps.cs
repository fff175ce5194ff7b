using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// Works the forms that the code under test opens modally, one step after the other: each step
    /// waits for a visible form of that class name or caption, then acts on it. Like Dialogs, a
    /// timer does it from inside the form's modal loop.
    /// </summary>
    public sealed class FormSteps : IDisposable
    {
        private readonly Queue<Tuple<string, Action<Form>>> steps = new Queue<Tuple<string, Action<Form>>>();
        private readonly Timer timer = new Timer();

        public FormSteps()
        {
            this.timer.Interval = 50;
            this.timer.Tick += (sender, e) => this.Step();
            this.timer.Start();
        }

        public FormSteps Then(string form, Action<Form> act)
        {
            this.steps.Enqueue(Tuple.Create(form, act));
            return this;
        }

        /// <summary>A step that clicks the form's soft-key (menu) item found by its texts from the top.</summary>
        public FormSteps Then(string form, params string[] menuPath)
        {
            return this.Then(form, f => Click(f.Menu, menuPath));
        }

        public static void Click(Menu menu, params string[] path)
        {
            foreach (string text in path)
            {
                menu = menu.MenuItems.Cast<MenuItem>().First(i => i.Text == text);
            }
            ((MenuItem)menu).PerformClick();
        }

        private void Step()
        {
            if (this.steps.Count == 0)
            {
                return;
            }
            string name = this.steps.Peek().Item1;
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f.GetType().Name == name || f.Text == name));
            if (form != null)
            {
                this.steps.Dequeue().Item2(form);
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
