using System;
using System.Linq;

using ZWaveController;
using Zensys.ZWave.CommandClasses;
using Zensys.ZWave.Events;

namespace ZWaveController
{
    public class DeviceCore
    {
        /// <summary>
        /// This event is fired when device name is parsed from Manufacturer Specific Report. If it's a Dalnorio Device like IS140, XLed Home 2 or RS D2, the name is looked up
        /// by deviceId in the known device names. An unlisted Dalnorio device gets "DALNORIO device", any other device gets "Unknown device" as the name instead.
        /// 
        /// This event follows default pattern of .NET events - it's introduced by event keyword, EventHander is type and HandlerName is variable name that can be used to take care of
        /// the event in interested part of the code. What is EventHandler type then? From .NET point of view, it is a delegate: a type that
        /// represents references to methods with a particular parameter list and return type. When you instantiate a delegate, you can associate its instance with any 
        /// method with a compatible signature and return type. You can invoke (or call) the method through the delegate instance.
        /// 
        /// This delegate is part of .NET Framework and is basic EventHandler type to use when handling simple .NET events. It provides no way to hand over any data relevant to the events,
        /// nor does it have any return value (void). When an EventHandler delegate is constructed, a method is passed as the parameter to the delegate constructor that does the work
        /// when the event is fired. If you need to send information relevant to the event, e.g. a string, integer..., you can subclass EventArgs and add properties to hold relevant data.
        /// This way, you can create stronlgy-typed event handler that fits your needs (see ReceivedParameter below).
        ///
        /// The example below shows how to subscribe to the "NameChanged" event, to which you can then react as needed.
        /// 
        /// DeviceCore device = new DeviceCore(nodeId, deviceName, genericClass, specificClass);
        /// device.NameChanged += new EventHandler(OnNameChanged);
        /// 
        /// private void OnNameChanged(object sender, EventArgs e)
        /// {
        ///     // handle Name back-end and GUI updates here
        /// }
        /// </summary>
        public event EventHandler NameChanged;

        /// <summary>
        /// Raised after DeviceState is rewritten by a Basic report or a Switch Multilevel report.
        /// Handlers read the new text from DeviceState.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raised only for configuration reports whose size byte is 1 or 2.
        /// </summary>
        public event EventHandler<ReceivedParameter> ParameterValueReceived;

        public byte NodeId { get; set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// Zero until a Manufacturer Specific report with the Dalnorio ID arrives. It then holds
        /// bytes 4 and 5 of that report.
        /// </summary>
        public int DeviceId { get; set; }

        public string DeviceState { get; set; }

        public string GenericClass { get; set; }

        public string SpecificClass { get; set; }

        public bool IsDalnorioDevice { get; set; }

        public bool IsResponding { get; set; }

        public DeviceCore(byte nodeId, string deviceName, string genericClass, string specificClass)
        {
            // Stays false until the first frame from this node reaches ProcessReceivedData.
            IsResponding = false;

            NodeId = nodeId;
            DeviceName = deviceName;
            GenericClass = genericClass;
            SpecificClass = specificClass;
        }

        public void ProcessReceivedData(DeviceAppCommandHandlerEventArgs receivedData)
        {
            // Any frame, of any command class, marks the node as responding.
            IsResponding = true;

            // Called for every incoming frame before the class checks, so even a frame no branch
            // below handles is passed on.
            ZWaveControllerConnection.Instance.ProcessQueueStop(receivedData.SourceNodeId, receivedData.CommandClassKey, receivedData.CommandKey);

            if (receivedData.CommandClassKey == (byte)CommandClassKeys.Configuration
                && receivedData.CommandKey == ConfigurationCommandKeys.ConfigurationReport)
            {
                ProcessConfigurationReport(receivedData.CommandBuffer);
            }

            if (receivedData.CommandClassKey == (byte)CommandClassKeys.ManufacturerSpecific
                && receivedData.CommandKey == ManufacturerSpecificCommandKeys.ManfacturerSpecificReport)
            {
                ProcessManufacturerSpecificReport(receivedData.CommandBuffer);
            }

            if (receivedData.CommandClassKey == (byte)CommandClassKeys.Basic
                && receivedData.CommandKey == BasicCommandKeys.BasicReport)
            {
                ProcessBasicReport(receivedData.CommandBuffer);
            }

            if (receivedData.CommandClassKey == (byte)CommandClassKeys.SwitchMultilevel
                && receivedData.CommandKey == SwitchMultilevelCommandKeys.SwitchMultilevelReport)
            {
                ProcessSwitchMultilevelReport(receivedData.CommandBuffer);
            }
        }

        /// <summary>
        /// ParamNumber is byte [0] of the report, widened to int. Value never exceeds 65535, since
        /// only 1- and 2-byte values are raised.
        /// </summary>
        public class ReceivedParameter : EventArgs
        {
            public int ParamNumber;

            public int Value;

            public ReceivedParameter(int paramNumber, int value)
            {
                ParamNumber = paramNumber;
                Value = value;
            }
        }

        #region private methods

        /// <summary>
        /// Buffer layout: [0] parameter number, [1] value size in bytes, then the value with the
        /// most significant byte first. The buffer must hold 2 + size bytes, or the indexing
        /// throws. Sizes other than 1 or 2 raise no event.
        /// </summary>
        private void ProcessConfigurationReport(byte[] receivedData)
        {
            // depending on parameter that's assigned to defined byte in Zensys library, we shift correct bits to form the parameter value. Every byte means 8 bits
            // this is particularly useful when we received multiple bytes that together form 1 value (for example lux level)

            // we have 1 byte parameters
            if (receivedData[1] == 1)
            {
                // The event is null while nothing is subscribed, so raising it unchecked would
                // throw.
                if (ParameterValueReceived != null)
                {
                    ParameterValueReceived(this, new ReceivedParameter(receivedData[0], receivedData[2]));
                }
            }

            // we have 2 byte parameters
            if (receivedData[1] == 2)
            {
                // Big-endian join, e.g. bytes 0x01, 0x2C give 256 + 44 = 300.
                int value = receivedData[2] << 8 | receivedData[3];          

                if (ParameterValueReceived != null)
                {
                    ParameterValueReceived(this, new ReceivedParameter(receivedData[0], value));
                }
            }
        }

        private void ProcessManufacturerSpecificReport(byte[] receivedData)
        {
            if (receivedData[0] == 0x02 && receivedData[1] == 0x71)    // the device is Dalnorio and has Dalnorio Manufacturer's ID
            {
                IsDalnorioDevice = true;
                // Big-endian device type, e.g. bytes 0x1A, 0x72 give 6770, which is a key in
                // DeviceNames.
                DeviceId = receivedData[4] << 8 | receivedData[5];

                if (DeviceInfoUtils.Instance.DeviceNames.ContainsKey(DeviceId))
                {
                    DeviceName = DeviceInfoUtils.Instance.DeviceNames[DeviceId];
                }
                else
                {
                    DeviceName = "DALNORIO device";
                }
            }
            else    // we don't have a compatible device, we know nothing about it
            {
                DeviceName = "Unknown device";
            }

            // Raised for every Manufacturer Specific report, including unknown devices, so
            // listeners always see the name set above.
            if (NameChanged != null)
            {
                NameChanged(this, new EventArgs());
            }
        }

        private void ProcessBasicReport(byte[] receivedData)
        {
            // 0x63 is 99, the top of the level range, and is shown as 100 %. Values 1 to 98 are
            // shown unchanged.
            if (receivedData[0] == 0x00)
            {
                DeviceState = "0 %";
            }
            else if (receivedData[0] == 0x63)
            {
                DeviceState = "100 %";
            }
            else
            {
                DeviceState = receivedData[0] + " %";
            }

            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }

        private void ProcessSwitchMultilevelReport(byte[] receivedData)
        {
            //receivedData[0] and [1] are equal except for rare situations and have same values as device brightness. Bytes [2] and [3] are target value and duration.

            if (receivedData.Length == 3)   // duration is provided as 3rd byte, don't use it
            {
                // fw 0.07.04 sometimes sends incorrect information in 3 byte frames. Response index 1 is correct, index 0 is not reliable,
                // so the state is parsed from response index 1.
                if (receivedData[1] == 0x00) 
                {
                    DeviceState = "0 %";
                }
                else if (receivedData[1] == 0x63)
                {
                    DeviceState = "100 %";
                }
                else
                {
                    // Unlike the longer frames below, no one is added here, so 0x31 shows as "49
                    // %".
                    DeviceState = receivedData[1] + " %";
                }
            }
            else
            {
                // this is a fix to 0-99% response on some devices where it's not possible to go to 0 and 0% state is communicated as 99
                if (receivedData[0] == 0x00) 
                {
                    DeviceState = "0 %";
                }
                else if (receivedData[0] == 0x63)
                {
                    DeviceState = "100 %";
                }
                else
                {
                    // Shifts the reported level up by one, e.g. 0x31 (49) shows as "50 %" and 0x62
                    // (98) as "99 %". 0x63 is caught above, so the text never exceeds 100 %.
                    DeviceState = (receivedData[0] + 1) + " %";
                }
            }

            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
