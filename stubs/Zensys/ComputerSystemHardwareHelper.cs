// Stand-in for the Zensys Z-Wave library: lists the simulated UZB stick as the one serial device
// while ZWAVE_NETWORK names a network file that exists, and no device otherwise.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zensys.Framework
{
    public class Win32PnPEntityClass
    {
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public string Service { get; set; }
    }

    public static class ComputerSystemHardwareHelper
    {
        public static List<Win32PnPEntityClass> GetWin32PnPEntityClassSerialPortDevices()
        {
            var devices = new List<Win32PnPEntityClass>();
            var networkFile = Environment.GetEnvironmentVariable("ZWAVE_NETWORK");
            if (!string.IsNullOrEmpty(networkFile) && File.Exists(networkFile))
            {
                devices.Add(new Win32PnPEntityClass { Description = "UZB", DeviceID = networkFile, Service = "usbser" });
            }
            return devices;
        }
    }
}
