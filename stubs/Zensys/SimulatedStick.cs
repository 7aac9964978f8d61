// Stand-in for a UZB stick and the Zensys library's controller: the network is read from the file
// given to Open. SendData returns at once; the addressed node acts on the frame on the stick's own
// thread, and its reports come back through ApplicationCommandHandlerEvent. Every frame sent and
// every report handed on is written to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zensys.ZWave.Enums;
using Zensys.ZWave.Events;

namespace Zensys.ZWave.Devices
{
    internal class SimulatedStick : IController
    {
        private readonly object _sync = new object();
        private List<SimulatedNode> _nodes = new List<SimulatedNode>();
        private BlockingCollection<Tuple<byte, byte[]>> _frames;
        private string _waitingFor;

        public event DeviceAppCommandHandlerEventHandler ApplicationCommandHandlerEvent;

        public VersionInfo Version { get; private set; }

        public void Open(string port)
        {
            _nodes = File.ReadAllLines(port).Select(SimulatedNode.Parse).Where(node => node != null).ToList();
            _frames = new BlockingCollection<Tuple<byte, byte[]>>();
            new Thread(Radio) { IsBackground = true }.Start(_frames);
        }

        public void Close()
        {
            if (_frames != null)
                _frames.CompleteAdding();
        }

        public void GetCapabilities()
        {
        }

        public void GetControllerCapabilities()
        {
        }

        public void GetSUCNodeID()
        {
        }

        public void GetVersion()
        {
            Version = new VersionInfo { Library = Libraries.ControllerStaticLib };
        }

        public NodeInfo[] GetNodes()
        {
            lock (_sync)
                return _nodes.Where(node => node.InNetwork).OrderBy(node => node.Id).ToArray<NodeInfo>();
        }

        public NodeInfo AddNodeToNetwork()
        {
            return ChangeMembership("add");
        }

        public NodeInfo RemoveNodeFromNetwork()
        {
            return ChangeMembership("remove");
        }

        /// <summary>
        /// The first node waiting in this state joins or leaves. With none, the call blocks until
        /// the next call of the same kind, which stops it: both return null.
        /// </summary>
        private NodeInfo ChangeMembership(string state)
        {
            lock (_sync)
            {
                if (_waitingFor == state)
                {
                    _waitingFor = null;
                    Monitor.PulseAll(_sync);
                    return null;
                }

                var node = _nodes.FirstOrDefault(n => n.State == state);
                if (node == null)
                {
                    _waitingFor = state;
                    while (_waitingFor == state)
                        Monitor.Wait(_sync);
                    return null;
                }

                node.State = state == "add" ? "in" : "gone";
                return node;
            }
        }

        public void SendData(byte nodeId, byte[] data, TransmitOptions options)
        {
            _frames.Add(Tuple.Create(nodeId, data.ToArray()));
        }

        public void SendData(byte nodeId, byte[] data, TransmitOptions options, int timeout)
        {
            SendData(nodeId, data, options);
        }

        private void Radio(object frames)
        {
            foreach (var frame in ((BlockingCollection<Tuple<byte, byte[]>>)frames).GetConsumingEnumerable())
            {
                Console.WriteLine("node {0} <- {1}", frame.Item1, Hex(frame.Item2));
                SimulatedNode node;
                lock (_sync)
                    node = _nodes.FirstOrDefault(n => n.Id == frame.Item1 && n.InNetwork);
                if (node == null || node.State == "off")
                    continue;

                foreach (var report in node.Act(frame.Item2))
                {
                    Console.WriteLine("node {0} -> {1}", node.Id, Hex(report));
                    var handler = ApplicationCommandHandlerEvent;
                    if (handler != null)
                        handler(new DeviceAppCommandHandlerEventArgs(node.Id, report[0], report[1], report.Skip(2).ToArray()));
                }
            }
        }

        private static string Hex(byte[] data)
        {
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }
    }
}
