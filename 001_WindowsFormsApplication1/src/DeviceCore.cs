/*
 * Holds a node's id and display name, turns one kind of node report into a new name, and announces
 * the change through NameChanged.
 */
using System;
using System.Windows.Forms;
using Zensys.ZWave.Events;

namespace WindowsFormsApplication1
{
    internal class DeviceCore
    {
        private byte nodeId;

        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }

        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        /// <summary>
        /// Raised only by ReceiveData; assigning DeviceName directly does not raise it.
        /// </summary>
        public event EventHandler NameChanged;

        public DeviceCore(byte nodeId, string deviceName)
        {
            NodeId = nodeId;
            DeviceName = deviceName;
        }


        public void ReceiveData(DeviceAppCommandHandlerEventArgs args)
        {
            // Only reports with class 0x72 and command 0x05 are handled; any other pair leaves the
            // name unchanged and raises nothing.
            if (args.CommandClassKey == 0x72 && args.CommandKey == 0x05)
            {
                if (args.CommandBuffer[0] == 0x02 && args.CommandBuffer[1] == 0x71)
                {
                    // Bytes 4 and 5 form a big-endian 16-bit id, so 0x01 and 0x2C give 300; the
                    // buffer must hold at least six bytes when the first two bytes match.
                    var itemId = (args.CommandBuffer[4] << 8) | (args.CommandBuffer[5]);

                    if (DeviceInfoUtils.Instance.DeviceNames.ContainsKey(itemId))
                    {
                        deviceName = "DALNORIO " + DeviceInfoUtils.Instance.DeviceNames[itemId];
                    }
                    else
                    {
                        deviceName = "DALNORIO device";
                    }
                }
                else
                {
                    deviceName = "Unknown device";
                }
                // Raised for every handled report, including those that fall back to a generic
                // name.
                if (NameChanged != null)
                {
                    NameChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
