using System.Text.RegularExpressions;
using Microsoft.WindowsMobile.Status;
using VVM;

namespace Dalradex.PIM.VVM.Mobile.ClientInterface
{
    /// <summary>
    /// The phone's identity as its owner information gives it: the MIN is the ten digits of the
    /// owner phone number.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        public bool DeviceMINFlag
        {
            get { return GetDeviceMIN().Length == 10; }
        }

        public string GetDeviceMIN()
        {
            string digits = Regex.Replace(SystemState.OwnerPhoneNumber, "[^0-9]", "");
            // A leading country code 1 is not part of the MIN.
            if (digits.Length == 11 && digits[0] == '1')
                digits = digits.Substring(1);
            return digits;
        }
    }
}
