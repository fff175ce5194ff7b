// Stand-in for Microsoft.WindowsMobile.Telephony.Phone. There is no phone line: Talk records the
// dialled number in calls.txt of the device folder, one line per call.
namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string number)
        {
            DeviceFolder.Record("calls.txt", number);
        }
    }
}
