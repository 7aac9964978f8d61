// Stand-in for a Z-Wave node of the simulated network: one line of the network file,
// "node generic specific manufacturer product-type product-id state", and what the node does with
// the frames it gets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zensys.ZWave.Devices
{
    internal class SimulatedNode : NodeInfo
    {
        private const byte StickId = 1;

        private ushort _manufacturer;
        private ushort _productType;
        private ushort _productId;
        private byte _level;
        private readonly Dictionary<byte, byte[]> _parameters = new Dictionary<byte, byte[]>();
        private readonly Dictionary<byte, HashSet<byte>> _groups = new Dictionary<byte, HashSet<byte>>();

        /// <summary>in, off (in the network, answers nothing), add (joins at the next inclusion), remove (leaves at the next exclusion) or gone.</summary>
        public string State { get; set; }

        public bool InNetwork
        {
            get { return State == "in" || State == "off" || State == "remove"; }
        }

        /// <summary>Returns null for a blank or comment line.</summary>
        public static SimulatedNode Parse(string line)
        {
            var fields = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length == 0)
                return null;
            if (fields.Length != 7 || !new[] { "in", "off", "add", "remove" }.Contains(fields[6]))
                throw new FormatException("Network file line is not 'node generic specific manufacturer product-type product-id in|off|add|remove': " + line);

            var node = new SimulatedNode
            {
                Id = byte.Parse(fields[0]),
                Generic = byte.Parse(fields[1], NumberStyles.HexNumber),
                Specific = byte.Parse(fields[2], NumberStyles.HexNumber),
                _manufacturer = ushort.Parse(fields[3], NumberStyles.HexNumber),
                _productType = ushort.Parse(fields[4], NumberStyles.HexNumber),
                _productId = ushort.Parse(fields[5], NumberStyles.HexNumber),
                State = fields[6]
            };
            // A node already in the network joined through this stick, which is in its group 1.
            if (node.State != "add")
                node.Group(1).Add(StickId);
            return node;
        }

        /// <summary>Acts on a frame and returns the reports that reach the stick.</summary>
        public List<byte[]> Act(byte[] frame)
        {
            var reports = new List<byte[]>();
            if (frame.Length < 2)
                return reports;

            switch (frame[0] << 8 | frame[1])
            {
                case 0x7204: // Manufacturer Specific Get
                    reports.Add(new byte[] { 0x72, 0x05 }.Concat(Word(_manufacturer)).Concat(Word(_productType)).Concat(Word(_productId)).ToArray());
                    break;
                case 0x2001: // Basic Set
                    _level = frame[2] == 0xFF ? (byte)0x63 : frame[2];
                    if (Group(1).Contains(StickId))
                        reports.Add(new byte[] { 0x20, 0x03, _level });
                    break;
                case 0x2002: // Basic Get
                    reports.Add(new byte[] { 0x20, 0x03, _level });
                    break;
                case 0x2602: // Switch Multilevel Get
                    reports.Add(new byte[] { 0x26, 0x03, _level });
                    break;
                case 0x7004: // Configuration Set: parameter, size, value
                    _parameters[frame[2]] = frame.Skip(4).Take(frame[3]).ToArray();
                    break;
                case 0x7005: // Configuration Get
                    byte[] value;
                    if (!_parameters.TryGetValue(frame[2], out value))
                        value = new byte[] { 0 };
                    reports.Add(new byte[] { 0x70, 0x06, frame[2], (byte)value.Length }.Concat(value).ToArray());
                    break;
                case 0x8501: // Association Set
                    Group(frame[2]).UnionWith(frame.Skip(3));
                    break;
                case 0x8504: // Association Remove
                    Group(frame[2]).ExceptWith(frame.Skip(3));
                    break;
            }
            return reports;
        }

        private HashSet<byte> Group(byte group)
        {
            HashSet<byte> members;
            if (!_groups.TryGetValue(group, out members))
                _groups[group] = members = new HashSet<byte>();
            return members;
        }

        private static byte[] Word(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }
    }
}
