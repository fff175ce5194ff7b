// Stand-in for Microsoft.WindowsMobile.Status: the phone's system state properties that the parts watch.
namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        PhoneRadioOff,
        PhoneCallTalking,
        PhoneIncomingCall,
        BluetoothStateHandsFreeAudio,
        BluetoothStateHandsFreeControl
    }
}
