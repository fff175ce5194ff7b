// Stand-in for Microsoft.WindowsMobile.Status.SystemState: the phone's owner information and phone
// and Bluetooth state, read from state.txt of the device folder (Name=value lines, booleans 0/1).
// A SystemState watches one property: a timer of the thread that created it (the UI thread) rereads
// the file and raises Changed there when the value has changed.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Status
{
    public class SystemState
    {
        private readonly SystemProperty property;
        private readonly Timer timer = new Timer();
        private bool value;

        public event ChangeEventHandler Changed;

        public SystemState(SystemProperty property)
        {
            this.property = property;
            this.value = Flag(property.ToString());
            this.timer.Interval = 500;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            this.timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            bool now = Flag(this.property.ToString());
            if (now == this.value)
                return;
            this.value = now;
            if (this.Changed != null)
                this.Changed(this, new ChangeEventArgs(now));
        }

        public static bool PhoneRadioOff
        {
            get { return Flag("PhoneRadioOff"); }
        }

        public static bool PhoneCallTalking
        {
            get { return Flag("PhoneCallTalking"); }
        }

        public static bool PhoneIncomingCall
        {
            get { return Flag("PhoneIncomingCall"); }
        }

        public static bool BluetoothStateHandsFreeControl
        {
            get { return Flag("BluetoothStateHandsFreeControl"); }
        }

        public static bool BluetoothStateHandsFreeAudio
        {
            get { return Flag("BluetoothStateHandsFreeAudio"); }
        }

        public static string OwnerName
        {
            get { return Text("OwnerName"); }
        }

        public static string OwnerEmail
        {
            get { return Text("OwnerEmail"); }
        }

        public static string OwnerPhoneNumber
        {
            get { return Text("OwnerPhoneNumber"); }
        }

        public static string OwnerNotes
        {
            get { return Text("OwnerNotes"); }
        }

        private static bool Flag(string name)
        {
            return Text(name) == "1";
        }

        /// <summary>
        /// A value missing from the file reads as "".
        /// </summary>
        private static string Text(string name)
        {
            string text;
            return DeviceFolder.ReadState().TryGetValue(name, out text) ? text : "";
        }
    }
}
