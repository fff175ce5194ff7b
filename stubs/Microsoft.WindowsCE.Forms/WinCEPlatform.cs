// Stand-in for Microsoft.WindowsCE.Forms.WinCEPlatform: the kinds of Windows CE device.
namespace Microsoft.WindowsCE.Forms
{
    public enum WinCEPlatform
    {
        WinCEGeneric,
        PocketPC,
        Smartphone
    }
}
