using System;

namespace VVM
{
    public static class DeviceModel
    {
        /// <summary>
        /// What the client runs on, sent as DeviceID with every request: the operating system's
        /// name and version.
        /// </summary>
        public static string Model
        {
            get { return Environment.OSVersion.VersionString; }
        }
    }
}
