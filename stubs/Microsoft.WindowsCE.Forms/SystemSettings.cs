// Stand-in for Microsoft.WindowsCE.Forms.SystemSettings: the device's platform.
namespace Microsoft.WindowsCE.Forms
{
    public static class SystemSettings
    {
        /// <summary>
        /// This machine has a pointer that taps, as a Pocket PC's touch screen does; a Smartphone
        /// has keys only.
        /// </summary>
        public static WinCEPlatform Platform
        {
            get { return WinCEPlatform.PocketPC; }
        }
    }
}
