using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// Works the forms that the code under test opens modally, one step after the other: each step
    /// waits for a visible form of that class name or caption, then acts on it; a standing answer
    /// (On) answers a form of its class each time one shows. Like Dialogs, a timer does it from
    /// inside the form's modal loop.
    /// </summary>
    public sealed class FormSteps : IDisposable
    {
        private readonly Queue<Tuple<string, Action<Form>>> steps = new Queue<Tuple<string, Action<Form>>>();
        private readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();
        private readonly Timer timer = new Timer();
        /// <summary>The classes of the forms that standing answers answered, in order.</summary>
        public readonly List<string> Answered = new List<string>();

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

        /// <summary>
        /// A standing answer for the program's own forms, which close by their soft-key (menu) items:
        /// fills the first text box (if text is given) and clicks the item.
        /// </summary>
        public FormSteps On(string formClass, string menuItem, string text = null)
        {
            this.answers[formClass] = f =>
            {
                if (text != null)
                {
                    f.Controls.OfType<TextBox>().First().Text = text;
                }
                this.Answered.Add(formClass);
                Click(f.Menu, menuItem);
            };
            return this;
        }

        /// <summary>A step that clicks the form's soft-key (menu) item found by its texts (see Item).</summary>
        public FormSteps Then(string form, params string[] menuPath)
        {
            return this.Then(form, f => Click(f.Menu, menuPath));
        }

        public static void Click(Menu menu, params string[] path)
        {
            Item(menu, path).PerformClick();
        }

        /// <summary>The menu's item found by its texts, each at any depth below the one before.</summary>
        public static MenuItem Item(Menu menu, params string[] path)
        {
            Func<Menu, string, MenuItem> find = null;
            find = (m, text) => m.MenuItems.Cast<MenuItem>().Select(i => i.Text == text ? i : find(i, text)).FirstOrDefault(i => i != null);
            return (MenuItem)path.Aggregate(menu, find);
        }

        private void Step()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
            {
                Action<Form> answer;
                if (this.steps.Count > 0 && (form.GetType().Name == this.steps.Peek().Item1 || form.Text == this.steps.Peek().Item1))
                {
                    this.steps.Dequeue().Item2(form);
                    return;
                }
                if (form.Menu != null && this.answers.TryGetValue(form.GetType().Name, out answer))
                {
                    answer(form);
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
