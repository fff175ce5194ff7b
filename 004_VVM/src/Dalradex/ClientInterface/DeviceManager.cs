using VVM;

namespace Dalradex.PIM.VVM.Mobile.ClientInterface
{
    public static class DeviceManager
    {
        private static IDeviceInfo _device = new DeviceInfo();

        /// <summary>
        /// The phone's ten-digit MIN, or "" when it has none.
        /// </summary>
        public static string GetDeviceMIN()
        {
            return _device.DeviceMINFlag ? _device.GetDeviceMIN() : string.Empty;
        }
    }
}
