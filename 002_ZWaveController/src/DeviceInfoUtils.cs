/*
 * Loads Z-Wave device class names from an XML file and keeps a fixed table of device IDs to names,
 * behind one lazily created instance. It also maps those IDs to images and to parameter
 * definitions read from per-device XML files. The constructor reads the class XML, so the first
 * access to Instance does file I/O and passes on any load or parse exception. DeviceCore looks up
 * DeviceNames when a Manufacturer Specific report arrives, while GetParams reloads its XML on
 * every call.
 */
namespace ZWaveController
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;

    using ZWaveController.Properties;

    public class DeviceInfoUtils
    {
        #region properties and variables
        private static DeviceInfoUtils _instance;

        public static DeviceInfoUtils Instance
        {
            get 
            {
                // The first access builds the object and stores it; later accesses return that
                // same stored object.
                return _instance ?? (_instance = new DeviceInfoUtils());
            }
        }

        public List<GenericClass> GenericClasses { get; }

        public Dictionary<int, string> DeviceNames { get; }
        #endregion

        #region constructor
        private DeviceInfoUtils()
        {
            // Any exception from the XML load escapes the constructor, so the Instance getter
            // throws and _instance stays null.
            GenericClasses = LoadGenericClasses();
            DeviceNames = GetDeviceNamesDictionary();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Drops the first two underscore-separated pieces and title-cases the rest. For example,
        /// "GENERIC_TYPE_SWITCH_BINARY" splits into four pieces and becomes "Switch Binary". A name
        /// with two or fewer pieces gives an empty string, and an empty piece from adjacent
        /// underscores makes First throw.
        /// </summary>
        private static string CreateNiceName(string original)
        {
            var pieces = original.Split('_');

            for (var i = 2; i < pieces.Length; i++)
            {
                pieces[i] = pieces[i].First().ToString() + pieces[i].Substring(1).ToLower();
            }
            
            return string.Join(" ", pieces.Skip(2));
        }

        private List<GenericClass> LoadGenericClasses()
        {
            var classes = new List<GenericClass>();
            // The relative path is resolved against the process's current working directory, not
            // the executable's folder.
            var xdoc = XDocument.Load("xml/ZWave_cmd_classes.xml");

            // generic device classes have format <gen_dev name= "GENERIC_CLASS_NAME" key="0x00">, specific classes <spec_dev name="SPECIFIC_CLASS_NAME" key="0x00">
            // load the main class - generic class
            var gens =
                from el in xdoc.Root.Descendants("gen_dev")
                select new
                {
                    // A gen_dev element without a name or key attribute makes Value throw when the
                    // query runs.
                    Name = el.Attribute("name").Value,
                    Key = el.Attribute("key").Value,
                    Children = el.Descendants("spec_dev")
                };

            // The query is deferred, so the XML is actually walked here, one generic class at a
            // time.
            foreach (var gen in gens)
            {
                // Keys are parsed as hexadecimal, so "0x10" gives 16. A key above 0xFF throws
                // OverflowException.
                var generic = new GenericClass(Convert.ToByte(gen.Key, 16), gen.Name);

                // for each generic class, there can be one or more specific classes. We load those if they exist
                foreach (var specificEl in gen.Children)
                {
                    // Descendants finds spec_dev elements at any depth under this gen_dev, not
                    // only direct children.
                    generic.SpecificClasses.Add(new SpecificClass(Convert.ToByte(specificEl.Attribute("key").Value, 16), specificEl.Attribute("name").Value));
                }

                classes.Add(generic);
            }

            return classes;
        }

        private Dictionary<int, string> GetDeviceNamesDictionary()
        {
            var names = new Dictionary<int, string>();
            // These IDs must match the cases in GetDeviceImage and GetParams. DeviceCore builds
            // the ID from report bytes 4 and 5, so bytes 0x1A and 0x72 give 0x1A72 = 6770.
            names.Add(6770, "DALNORIO IS 140-2");
            names.Add(6771, "DALNORIO XLED HOME 2");
            names.Add(6772, "DALNORIO RS LED D2");
            names.Add(6773, "DALNORIO L 810 IHF");

            return names;
        }
        #endregion

        #region public methods
        public Bitmap GetDeviceImage(int deviceId)
        {
            switch(deviceId)
            {
                case 6770:
                    return Resources.is140;

                case 6771:
                    return Resources.xled_home_2;

                case 6772:
                    return Resources.rs_led_d2;

                case 6773:
                    return Resources.l810;

                default:
                    // Also covers DeviceId 0, the value before any Dalnorio report arrives.
                    return Resources.zwave;
            }
        }

        public Dictionary<byte, Parameter> GetParams(int deviceId)
        {
            XDocument xdoc;

            // Unknown IDs, including 0, return null rather than an empty dictionary, so callers
            // have to check for null.
            switch(deviceId)
            {
                case 6770:
                    xdoc = XDocument.Load("xml/PirOccupancySensor-IS140-2.xml");
                    break;

                case 6771:
                    xdoc = XDocument.Load("xml/OnOffSwitch-XLED_HOME_1.xml");
                    break;

                case 6772:
                    xdoc = XDocument.Load("xml/OnOffSwitch-D1.xml");
                    break;

                case 6773:
                    xdoc = XDocument.Load("xml/OnOffDimmer-L810_IHF.xml");
                    break;

                default:
                    return null;
            }

            // parameters have format <Value type="" genre="" index="0" label="" units="" min="" max="" value="">help text</Value>
            // select has to be fully qualified with namespace, because there are also Value Items with the same name
            var ns = (XNamespace)"http://code.google.com/p/open-zwave/";

            var parameters = new Dictionary<byte, Parameter>();
            // Every listed attribute is required, and a missing one throws when the loop runs.
            // Help takes the element's concatenated text content.
            var parameterEl =
                from el in xdoc.Descendants(ns + "Value")
                select
                    new
                    {
                        Type = el.Attribute("type").Value,
                        Genre = el.Attribute("genre").Value,
                        Index = el.Attribute("index").Value,
                        Label = el.Attribute("label").Value,
                        Units = el.Attribute("units").Value,
                        Min = el.Attribute("min").Value,
                        Max = el.Attribute("max").Value,
                        DefaultValue = el.Attribute("value").Value,
                        Help = el.Value,
                        Items = el.Descendants(ns + "Item")
                    };

            foreach (var el in parameterEl)
            {
                var items = new List<Tuple<string, byte>>();

                foreach (var item in el.Items)
                {
                    var itemText = item.Attribute("label").Value;
                    // Item values are parsed as decimal, from 0 to 255, unlike the hexadecimal
                    // class keys.
                    var itemValue = byte.Parse(item.Attribute("value").Value);

                    items.Add(new Tuple<string, byte>(itemText, itemValue));
                }

                // Index must fit in a byte, and Min, Max and the default are parsed as decimal
                // ints, so non-numeric text throws FormatException.
                var param = new Parameter(
                    el.Type,
                    el.Genre,
                    byte.Parse(el.Index),
                    el.Label,
                    el.Units,
                    int.Parse(el.Min),
                    int.Parse(el.Max),
                    int.Parse(el.DefaultValue),
                    el.Help,
                    items);

                // Two Value elements with the same index make Add throw ArgumentException.
                parameters.Add(param.Index, param);
            }

            return parameters;
        }
        #endregion

        #region utility classes

        /// <summary>
        /// The constructor stores the display form of the name produced by CreateNiceName, not the
        /// raw XML name.
        /// </summary>
        public class GenericClass
        {
            public byte GenDevKey { get; set; }

            public string GenDevName { get; set; }

            public List<SpecificClass> SpecificClasses { get; set; }

            public GenericClass(byte key, string name)
            {
                GenDevKey = key;
                GenDevName = DeviceInfoUtils.CreateNiceName(name);
                SpecificClasses = new List<SpecificClass>();
            }
        }

        public class SpecificClass
        {
            public byte SpecDevKey { get; set; }

            public string SpecDevName { get; set; }

            public SpecificClass(byte key, string name)
            {
                SpecDevKey = key;
                SpecDevName = DeviceInfoUtils.CreateNiceName(name);
            }
        }

        /// <summary>
        /// Items is an empty list when the Value element has no Item children. Index is also the
        /// parameter's key in the dictionary returned by GetParams.
        /// </summary>
        public class Parameter
        {
            public string Type;
            public string Genre;
            public byte Index;

            public string Label;
            public string Units;
            public int Min;
            public int Max;
            public int DefaultValue;
            public string Help;

            public List<Tuple<string, byte>> Items;

            public Parameter(string type, string genre, byte index, string label, string units, int min, int max, int defaultValue, string help, List<Tuple<string, byte>> items)
            {
                Type = type;
                Genre = genre;
                Index = index;
                Label = label;
                Units = units;
                Min = min;
                Max = max;
                DefaultValue = defaultValue;
                Help = help;
                Items = items;
            }
        }

        #endregion
    }
}
