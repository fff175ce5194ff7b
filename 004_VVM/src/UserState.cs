using System.Text.RegularExpressions;
using Dalradex.PIM.VVM.Mobile.ClientInterface;

namespace VVM
{
    /// <summary>
    /// Who the client logs in as and the session it holds: the values every request carries (MDN,
    /// PIN, LOC, SRC, SMS, FORMAT). Current is null until Initialize runs at startup.
    /// </summary>
    public class UserState
    {
        private static UserState _current;

        public static UserState Current
        {
            get { return _current; }
        }

        public string MobileDeviceNumber { get; set; }
        public string MobileDeviceMIN { get; set; }
        public string Pin { get; set; }
        /// <summary>
        /// The mailbox location, given by the first login (newLoc of VVM_CheckPin).
        /// </summary>
        public string Location { get; set; }
        public string DeviceSource { get; set; }
        /// <summary>
        /// The sessionCookie of the last login; empty makes the next request log in again.
        /// </summary>
        public string SessionKey { get; set; }
        /// <summary>
        /// The audio format asked for and sent: WAV, which the players take.
        /// </summary>
        public string MessageFormat { get; set; }

        /// <summary>
        /// The number is the phone's own, the digits of the owner phone number. The PIN is the one
        /// stored at the last login, or with the test owner names ("vvmtest", "vvmprod") the digits
        /// of the owner email. Location and session come with the first login.
        /// </summary>
        public static void Initialize()
        {
            UserState state = new UserState();
            state.MobileDeviceNumber = DebugState.PhoneNumber;
            state.Pin = DebugState.HardCodeNumber ? DebugState.Pin : RegistryStore.GetPin();
            state.MobileDeviceMIN = DeviceManager.GetDeviceMIN();
            state.Location = string.Empty;
            state.SessionKey = string.Empty;
            state.DeviceSource = "WM";
            state.MessageFormat = "wav";
            _current = state;
        }

        /// <summary>
        /// A mailbox PIN is 4 to 7 digits, as the password policy says; anything else is refused before it is sent.
        /// </summary>
        public bool IsPinValid()
        {
            return Pin != null && Regex.IsMatch(Pin, "^[0-9]{4,7}$");
        }
    }
}
