/*
 * Reads device owner settings (name, notes, email and phone number) to pick debug behaviour: the
 * web service address, the audio player, logging and data use in flight mode. The owner notes act
 * as a lower-cased store of key=value text, searched by substring or regex. A failure while
 * reading the notes counts as empty notes, so each notes-based switch falls back to its default.
 * The upgrade URL and the optional-upgrade flag are plain shared static state that other code sets
 * and reads.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.WindowsMobile.Status;

namespace VVM
{
    internal static class DebugState
    {
        private static string _upgradeUrl = "http://www.carrier.example";
        private static bool _optionalUpgradeAvailable = false;
        public static bool UseLocalFile = false;
        public static bool IsDebug = false;

        public static string UpgradeUrl
        {
            get { return _upgradeUrl; }
            set { _upgradeUrl = value; }
        }
        /// <summary>
        /// True only when the lower-cased owner name is exactly "vvmtest" or "vvmprod". "VVMTest"
        /// matches, but "vvmtest2" does not.
        /// </summary>
        public static bool HardCodeNumber
        {
            get
            {
                if ((SystemState.OwnerName.ToLower() == "vvmtest")||(SystemState.OwnerName.ToLower() == "vvmprod"))
                    return true;
                return false;
            }
        }
        public static bool OptionalUpgradeAvailable
        {
            get { return _optionalUpgradeAvailable; }
            set { _optionalUpgradeAvailable = value; }
        }

        /// <summary>
        /// "endpoint=URL" in the owner notes (read lower-cased) wins, e.g. the stand-in gateway on
        /// this machine. Otherwise only the owner name "vvmtest" selects the test endpoint; every
        /// other name gets the production address.
        /// </summary>
        public static string WebServiceEndPoint
        {
            get
            {
                string notes = null;
                try
                {
                    notes = SystemState.OwnerNotes.ToLower();
                }
                catch
                {
                    notes = "";
                }
                Match endpoint = Regex.Match(notes, @"endpoint=([^\s;,]+)");
                if (endpoint.Success)
                    return endpoint.Groups[1].Value;

                if (SystemState.OwnerName.ToLower() == "vvmtest")
                    return "https://test.carrier.example/vvmapp/vvm.aspx";
                else if (SystemState.OwnerName.ToLower() == "vvmprod")
                    return "https://voicemail.carrier.example/vvmapp/vvm.aspx";

                // Any other owner name reaches this line and gets the same address as the
                // "vvmprod" branch.
                return "https://voicemail.carrier.example/vvmapp/vvm.aspx";
            }
        }

        public static string Pin
        {
            // The PIN comes from the owner email field with every non-digit removed.
            get { return StripFormatting(SystemState.OwnerEmail); }
        }

        public static string PhoneNumber
        {
            get { return StripFormatting(SystemState.OwnerPhoneNumber); }
        }

        public static IPlayerController Player
        {
            get
            {
                string notes = null;
                try
                {
                    notes = SystemState.OwnerNotes.ToLower();
                }
                catch
                {
                    notes = "";
                }

                // "player=dshow" is tested first, so it wins when both settings appear. A new
                // controller is built on every read, and the WMP controller is the default.
                if (notes.IndexOf("player=dshow") >= 0)
                    return new DShowPlayerController();
                else if (notes.IndexOf("player=wmp") >= 0)
                    return new WMPlayerController();

                return new WMPlayerController();
            }
        }

        public static bool EnableLogging
        {
            get
            {
                string notes = null;
                try
                {
                    notes = SystemState.OwnerNotes.ToLower();
                }
                catch
                {
                    notes = "";
                }
                // This is a substring test on the lower-cased notes, so "EnableLogging=TRUE" also
                // turns logging on.
                if (notes.IndexOf("enablelogging=true") >= 0)
                    return true;
                return false;
            }
        }

        public static bool AllowFlightModeDataConnection
        {
            get
            {
                string notes = null;
                try
                {
                    notes = SystemState.OwnerNotes.ToLower();
                }
                catch
                {
                    notes = "";
                }
                // Flight-mode data stays off unless the notes contain "allowflightmodedata=true".
                // Unreadable notes also leave it off.
                if (notes.IndexOf("allowflightmodedata=true") >= 0)
                    return true;
                return false;
            }
        }

        public static string GetProvisioningUrl(string provisioningUrlBase)
        {
            return string.Format("{0}?VZW_SERVICE=VVM&DEVICE_MODEL=WM&VZW_MIN={1}", provisioningUrlBase, "");
        }

        static string StripFormatting(string input)
        {
            // \D* deletes every run of non-digits, so "(555) 123-4567" becomes "5551234567".
            return Regex.Replace(input, @"\D*", string.Empty);
        }
    }
}
