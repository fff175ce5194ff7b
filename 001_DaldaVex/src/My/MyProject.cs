using System.Windows.Forms;

namespace DaldaVex.My
{
    /// <summary>
    /// The default form instances that Visual Basic's My.Forms provides: each form is created on
    /// first use, and created again once the previous instance has been disposed.
    /// </summary>
    internal static class MyProject
    {
        internal static readonly MyForms Forms = new MyForms();

        internal sealed class MyForms
        {
            private DaldaVex.Form1 m_Form1;
            private DaldaVex.aboutme m_aboutme;

            public DaldaVex.Form1 Form1
            {
                get { return Create(ref this.m_Form1); }
            }

            public DaldaVex.aboutme aboutme
            {
                get { return Create(ref this.m_aboutme); }
            }

            private static T Create<T>(ref T instance) where T : Form, new()
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
