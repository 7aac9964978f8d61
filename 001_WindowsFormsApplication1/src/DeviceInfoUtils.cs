/*
 * Loads a two-level device catalogue from an XML file and pairs it with a fixed table that maps
 * integers to display names. The constructor builds both once per instance, so the first read of
 * Instance is what triggers the file read. Each generic device holds its specific devices, and
 * every key is parsed from hexadecimal attribute text into a byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WindowsFormsApplication1
{
    class DeviceInfoUtils
    {
        /// <summary>
        /// Represents one gen_dev element. The constructor sets only the key and name, and the
        /// loader fills specificDevices afterwards.
        /// </summary>
        public class GenericDevice
        {
            private byte key;
            public byte GenDevKey
            {
                get { return key; }
                set { key = value; }
            }
            private string name;
            public string GenDevName
            {
                get { return name; }
                set { name = value; }
            }

            /// <summary>
            /// Starts empty and is public and mutable; the loader appends spec_dev entries in
            /// document order.
            /// </summary>
            public List<SpecificDevice> specificDevices = new List<SpecificDevice>();

            public GenericDevice(byte key, string name)
            {
                GenDevKey = key;
                GenDevName = name;
            }

            public class SpecificDevice
            {
                private byte key;
                public byte SpecDevKey
                {
                    get { return key; }
                    set { key = value; }
                }
                private string name;
                public string SpecDevName
                {
                    get { return name; }
                    set { name = value; }
                }

                public SpecificDevice(byte key, string name)
                {
                    SpecDevKey = key;
                    SpecDevName = name;
                }
            }
        }


        private static DeviceInfoUtils _instance;
        private List<GenericDevice> _genericDevicesList;
        private Dictionary<int, string> _deviceNames;

        /// <summary>
        /// Creates the object on the first read and returns that same object on every later read.
        /// </summary>
        public static DeviceInfoUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeviceInfoUtils();
                }
                return _instance;
            }
        }

        public List<GenericDevice> GenericDevicesList
        {
            get
            {
                return _genericDevicesList;
            }
        }

        public Dictionary<int, string> DeviceNames
        {
            get
            {
                return _deviceNames;
            }
        }

        /// <summary>
        /// Any exception from loading the XML propagates out of this constructor, and so out of the
        /// first read of Instance.
        /// </summary>
        public DeviceInfoUtils()
        {
            _genericDevicesList = GetGenericDevicesList();
            _deviceNames = GetDeviceNamesDictionary();
        }

        private List<GenericDevice> GetGenericDevicesList()
        {
            List<GenericDevice> genericDevicesList = new List<GenericDevice>();

            // A relative path, so it is resolved against the process's current working directory.
            var docXML = XDocument.Load("ZWave_cmd_classes.xml");

            // Descendants matches gen_dev and spec_dev at any depth. The query is deferred and
            // only runs in the foreach below, where a missing name or key attribute throws.
            var genDevicesList = from genDev in docXML.Root.Descendants("gen_dev")
                          select new
                          {
                              header = genDev.Attribute("name").Value,
                              key = genDev.Attribute("key").Value,
                              children = genDev.Descendants("spec_dev")
                          };


            foreach (var genDevice in genDevicesList)                   
            {
                // Base-16 parse: "1A" gives 26, while "100" exceeds a byte and throws
                // OverflowException.
                GenericDevice genDev = new GenericDevice(Convert.ToByte(genDevice.key, 16), genDevice.header);
                foreach (var specDevice in genDevice.children)
                {
                    genDev.specificDevices.Add(new GenericDevice.SpecificDevice(Convert.ToByte(specDevice.Attribute("key").Value, 16), specDevice.Attribute("name").Value));
                }
                
                genericDevicesList.Add(genDev);
            }

            return genericDevicesList;
        }

        /// <summary>
        /// Built fresh on each call from literal entries rather than from the XML file.
        /// </summary>
        private Dictionary<int, string> GetDeviceNamesDictionary()
        {
            return new Dictionary<int, string>
            {
                { 6770, "IS 140-2" },
                { 6771, "XLED HOME 1" },
                { 6772, "RS LED D2" },
                { 6773, "L 810 IHF" }
            };
        }
    }
}
