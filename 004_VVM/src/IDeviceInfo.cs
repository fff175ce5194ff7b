/*
 * Contract exposing a device MIN flag and a way to read the MIN string.
 */
namespace VVM
{
    public interface IDeviceInfo
    {
        bool DeviceMINFlag { get; }
        string GetDeviceMIN();
    }   
}
