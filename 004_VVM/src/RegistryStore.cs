/*
 * Reads, writes and deletes the app's settings through three private helpers. SetValue creates the
 * key path when needed and may encrypt. GetValue opens the key read-only and may decrypt.
 * DeleteValue removes one name and flushes. Setters and deletes swallow every error, and some
 * getters fall back to a default. GetProvisionURL, GetDeviceMIN, GetSMSNotification and
 * GetAudioOutput instead let a missing key or value throw to the caller. The class also reads
 * system volume and notification settings and writes unread voicemail counts under System\State.
 */
using VVM.Classes;
using Dalradex.WindowsMobile.Controls.Transparent;
using Dalradex.PIM.VVM.Mobile.ClientInterface;
using Microsoft.Win32;

namespace VVM
{
    /// <summary>
    /// Keeps the app's settings under HKCU\Software\Dalradex\VVM. Pin and PhoneNumber are stored
    /// encrypted with TripleDES; every other value is stored as given.
    /// </summary>
    public static class RegistryStore
    {
        public static void SetPin(string pin)
        {
            SetValue("Pin", pin, true);
        }

        public static string GetPin()
        {
            try
            {
                // A missing key, missing value or failed decrypt throws inside GetValue or
                // ToString and is turned into an empty string.
                return GetValue("Pin", true).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public static void DeletePin()
        {
            DeleteValue("Pin");
        }

        public static void SetPasswordPolicyAccepted()
        {
            // Stored as the string form of true, which bool.Parse reads back; a missing or
            // unparsable value reads as false.
            SetValue("PasswordPolicyAccepted", true.ToString(), false);
        }

        public static bool GetPasswordPolicyAccepted()
        {
            try
            {
                return bool.Parse(GetValue("PasswordPolicyAccepted", false).ToString());
            }
            catch
            {
                return false;
            }
        }

        public static void SetPhoneNumber(string phoneNumber)
        {
            SetValue("PhoneNumber", phoneNumber, true);
        }

        public static string GetPhoneNumber()
        {
            try
            {
                return GetValue("PhoneNumber", true).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public static void SetProvisionURL(string provisionURL)
        {            
            SetValue("ProvisionURL", provisionURL, false);
        }

        public static string GetProvisionURL()
        {
            // With no catch here, a missing VVM key or ProvisionURL value surfaces as an exception
            // from GetValue or ToString.
            return GetValue("ProvisionURL", false).ToString();
        }

        public static void DeleteProvisionURL()
        {
            DeleteValue("ProvisionURL");
        }

        public static void SetDeviceMIN(string deviceMIN)
        {
            SetValue("DeviceMIN", deviceMIN, false);
        }

        public static string GetDeviceMIN()
        {
            return GetValue("DeviceMIN", false).ToString();
        }

        public static void DeleteDeviceMIN()
        {
            DeleteValue("DeviceMIN");
        }

        public static void SetSMSNotification(string smsnotification)
        {
            SetValue("SMSNotification", smsnotification, false);
        }

        public static string GetSMSNotification()
        {
            return GetValue("SMSNotification", false).ToString();
        }

        public static void DeleteSMSNotification()
        {
            DeleteValue("SMSNotification");
        }

        public static void SetAudioOutput(string _output)
        {
            SetValue("AudioOutput", _output, false);
        }

        public static string GetAudioOutput()
        {
            return GetValue("AudioOutput", false).ToString();
        }

        public static void DeleteAudioOutput()
        {
            DeleteValue("AudioOutput");

        }

        /// <summary>
        /// The cast is the test: true only when MessageCount exists and unboxes as an int, which is
        /// how SetMessageCount writes it.
        /// </summary>
        public static bool MessageCountExists()
        {
            try
            {
                int messageCount = (int)GetValue("MessageCount", false);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static void SetMessageCount(int count, int urgentCount)
        {
            // Each value is written by its own SetValue call, so a failure writing one does not
            // stop the other.
            SetValue("MessageCount", count, false);
            SetValue("UrgentMessageCount", urgentCount, false);

        }

        public static void DeleteMessageCount()
        {
            DeleteValue("MessageCount");
            DeleteValue("UrgentMessageCount");
        }

        /// <summary>
        /// A missing Volume key leaves 0. A missing or non-numeric value makes ToString or
        /// int.Parse throw, which also gives 0. The key is closed before parsing.
        /// </summary>
        public static int GetVolume()
        {
            int volume = 0;
            try
            {
                RegistryKey keyVolume = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("ControlPanel\\Volume");

                if (keyVolume != null)
                {
                    object value = keyVolume.GetValue("Volume");
                    keyVolume.Close();
                    volume = int.Parse(value.ToString());
                }
            }
            catch
            {
                volume = 0;
            }
            return volume;
        }

        public static void GetVMSettings()
        {
            // Nothing is caught here, so a missing key, or values that are not int and string,
            // throw to the caller before NotificationManager is reached.
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("ControlPanel\\Notifications\\{A877D661-239C-47a7-9304-0D347F580408}");
            int options = (int)key.GetValue("Options");
            string wave = (string)key.GetValue("Wave");
            key.Close();
            NotificationManager.SetVMSettings(options, wave);
        }

        /// <summary>
        /// Sets the Line1 unread count and makes Total equal that count plus Line2's. For example,
        /// count 3 with a Line2 Count of 2 writes Total 5. A missing Line2 key or value leaves
        /// line2Count at 0. A missing Line1 or Total key ends the update silently, so Total may be
        /// left unwritten.
        /// </summary>
        public static void SetVmailNotification(int count)
        {

            int line2Count = 0;
            try
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"System\State\Messages\vmail\Line1\Unread",true);
                key.SetValue("Count", count);
                key.Close();

                RegistryKey keyLine2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"System\State\Messages\vmail\Line2\Unread",true);
                try
                {
                    line2Count = (int)keyLine2.GetValue("Count");
                }
                catch { }

                if (keyLine2 != null)
                    keyLine2.Close();

                RegistryKey keyTotal = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"System\State\Messages\vmail\Total\Unread", true);
                keyTotal.SetValue("Count", count + line2Count);
                keyTotal.Close();
            }
            catch { }
        }

        private static void DeleteValue(string name)
        {
            try
            {
                RegistryKey vvmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Dalradex\\VVM", true);
                // Passing false means an absent name is not an error; a missing VVM key fails on
                // the null key and is swallowed.
                vvmKey.DeleteValue(name,false);
                // Written at once: Logout ends the process right after deleting the PIN.
                vvmKey.Flush();
                vvmKey.Close();
            }
            catch 
            {
            }
        }

        /// <summary>
        /// CreateSubKey opens Dalradex and VVM when they exist and creates them otherwise.
        /// Encryption works on value.ToString(), so encrypted values are always stored as strings.
        /// Any failure is swallowed, and the caller is not told the write did not happen.
        /// </summary>
        private static void SetValue( string name, object value, bool encrypted)
        {
            try
            {
                if (encrypted)
                {
                    value = TripleDesCipher.Encrypt(value.ToString(), true);
                }

                RegistryKey software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
                RegistryKey registryKeyDalradex = software.CreateSubKey("Dalradex");
                RegistryKey registryKeyVVM = registryKeyDalradex.CreateSubKey("VVM");
                registryKeyVVM.SetValue(name, value);
                registryKeyVVM.Close();
                registryKeyDalradex.Close();
                software.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing is caught here, so each caller picks its own failure handling. A missing
        /// unencrypted value comes back as null. Decrypt is called with the same flag that SetValue
        /// passes to Encrypt, and the two must stay matched.
        /// </summary>
        private static object GetValue(string name, bool encrypted)
        {
            RegistryKey vvmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Dalradex\\VVM");
             
            object value = vvmKey.GetValue(name);
            vvmKey.Close();

            if (encrypted)
            {
                return TripleDesCipher.Decrypt(value.ToString(), true); 
            }
            return value;
        }
    }
}
