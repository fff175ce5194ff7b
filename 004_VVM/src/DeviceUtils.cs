using System.Diagnostics;
using System.IO;

namespace VVM
{
    public static class DeviceUtils
    {
        /// <summary>
        /// Free space as ReadDiskFreeSpace found it last; Known is false when it could
        /// not be read.
        /// </summary>
        public struct DiskSpace
        {
            public bool Known;
            public ulong FreeBytes;
        }

        public static DiskSpace Disk;

        /// <summary>
        /// The phone's self-provisioning app ("PIE").
        /// </summary>
        private const string SelfProvisionApp = @"\Windows\PIE.exe";

        /// <summary>
        /// Starts the self-provisioning app, which reads ProvisionURL and DeviceMIN from the
        /// registry. Throws FileNotFoundException when the phone has none.
        /// </summary>
        public static void LaunchVVMSelfProvision()
        {
            if (!File.Exists(SelfProvisionApp))
                throw new FileNotFoundException("The self-provisioning app is not installed.", SelfProvisionApp);
            Process.Start(SelfProvisionApp);
        }

        /// <summary>
        /// Reads the free space of the drive that holds the app folder into Disk.
        /// </summary>
        public static void ReadDiskFreeSpace()
        {
            Disk.Known = false;
            string folder = Path.GetFullPath(Utils.AppFolderLoc);
            DriveInfo best = null;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // The drive mounted deepest along the folder's path holds it.
                if (folder.StartsWith(drive.RootDirectory.FullName) &&
                    (best == null || drive.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length))
                {
                    best = drive;
                }
            }
            if (best != null && best.IsReady)
            {
                Disk.FreeBytes = (ulong)best.AvailableFreeSpace;
                Disk.Known = true;
            }
        }
    }
}
