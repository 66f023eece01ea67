using System;
using System.IO;
using System.Linq;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Looks for the USB-serial driver an RF Explorer uses (Silicon Labs CP210x). Only Linux is
    /// looked at; elsewhere the checks answer false.
    /// </summary>
    public static class USBSerialDriver
    {
        private const string DriverName = "cp210x";

        /// <summary>
        /// Installed: the kernel module among the running kernel's modules.
        /// </summary>
        public static bool CheckInstalledSerialDrivers(ref string info)
        {
            if (!OperatingSystem.IsLinux())
                return false;

            string modules = Path.Combine("/lib/modules", File.ReadAllText("/proc/sys/kernel/osrelease").Trim());
            if (!Directory.Exists(modules))
                return false;

            string module = Directory.EnumerateFiles(modules, DriverName + ".ko*", SearchOption.AllDirectories).FirstOrDefault();
            if (module == null)
                return false;

            info = module;
            return true;
        }

        /// <summary>
        /// Loaded: registered among the usb-serial drivers of sysfs.
        /// </summary>
        public static bool CheckLoadedSerialDrivers(ref string info)
        {
            if (!OperatingSystem.IsLinux() || !Directory.Exists(Path.Combine("/sys/bus/usb-serial/drivers", DriverName)))
                return false;

            info = DriverName;
            return true;
        }
    }
}
