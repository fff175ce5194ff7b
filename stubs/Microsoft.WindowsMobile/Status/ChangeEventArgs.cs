// Stand-in for Microsoft.WindowsMobile.Status: the argument of SystemState.Changed.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class ChangeEventArgs : EventArgs
    {
        private readonly object newValue;

        internal ChangeEventArgs(object newValue)
        {
            this.newValue = newValue;
        }

        public object NewValue
        {
            get { return this.newValue; }
        }
    }
}
