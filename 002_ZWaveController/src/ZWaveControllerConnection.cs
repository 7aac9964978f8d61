/*
 * Keeps one shared connection to a Z-Wave USB controller: it finds the stick among serial ports,
 * opens it, builds a table of known nodes, and passes each incoming application command to the
 * matching node object on its own thread. Outgoing commands go into a FIFO queue and are sent by
 * ProcessQueue. A command that expects a reply stops the queue until ProcessQueueStop sees a reply
 * with the matching node and header, or until the 2000 ms timer fires. _queueLock guards the
 * queue, the wait flag and the last command, and the Devices dictionary is locked on itself.
 * Connect has to run before the queue timer exists or any frame can reach the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using Zensys.Framework;
using Zensys.ZWave;
using Zensys.ZWave.CommandClasses;
using Zensys.ZWave.Devices;
using Zensys.ZWave.Enums;
using Zensys.ZWave.Events;

namespace ZWaveController
{
    public class ZWaveControllerConnection
    {
        /// <summary>
        /// Created lazily by Instance on first access; the constructor is private, so this is the
        /// only way to get an object.
        /// </summary>
        private static ZWaveControllerConnection instance;
        /// <summary>
        /// Null until Connect succeeds. GetNodesCount and SendData catch the exceptions this
        /// causes, but the other members that use it do not.
        /// </summary>
        public IController Controller;
        public Queue<ZWaveCommand> CommandQueue;
        /// <summary>
        /// True while a sent command's reply is still awaited. ProcessQueue sends nothing while it
        /// is set.
        /// </summary>
        private bool _waitingForResponse = false;
        private System.Timers.Timer _timer;
        /// <summary>
        /// The command ProcessQueue dequeued most recently. ProcessQueueStop compares replies
        /// against it, so each later dequeue overwrites what is being matched.
        /// </summary>
        private ZWaveCommand _lastCommand;
        private readonly object _queueLock = new object();

        public static ZWaveControllerConnection Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ZWaveControllerConnection();
                }
                return instance;
            }
        }

        public bool IsConnected { get; set; }
        public Dictionary<byte, DeviceCore> Devices { get; set; }
        public bool DemoMode { get; set; }

        private ZWaveControllerConnection()
        {
            Devices = new Dictionary<byte, DeviceCore>();
            CommandQueue = new Queue<ZWaveCommand>();
        }

        public void SetDemoModeState(bool state)
        {
            DemoMode = state;
        }

        /// <summary>
        /// Returns true only for the first port whose description is "UZB" and whose probed library
        /// name is "ControllerStaticLib". It returns false if no port matches or the object is
        /// already connected.
        /// </summary>
        public bool Connect()
        {
            var availableDeviceList = DetectSerialDevices();
            if (availableDeviceList == null)
                return false;
            foreach (var device in availableDeviceList)
            {
                if (device.Description.Equals("UZB") && device.DeviceLibrary.Equals("ControllerStaticLib") && !IsConnected)
                {
                    var manager = new ZWaveManager();
                    // A second manager is made here because DetectSerialDevices closed the probing
                    // controller it used.
                    manager.Init(LibraryModes.Parser, true);

                    Controller = manager.ApplicationLayer.CreateController();
                    Controller.ApplicationCommandHandlerEvent += ControllerOnApplicationCommandHandlerEvent;

                    // The three queries follow Open on the same controller. LoadNodes below reads
                    // Controller.GetNodes, so it runs after Open.
                    Controller.Open(device.Port);
                    Controller.GetCapabilities();
                    Controller.GetControllerCapabilities();
                    Controller.GetSUCNodeID();

                    IsConnected = true;

                    // The timer is built but not started. AutoReset defaults to true, so once
                    // ProcessQueue starts it, Tick fires every 2000 ms until it is stopped.
                    _timer = new System.Timers.Timer(2000);
                    _timer.Elapsed += Tick;

                    LoadNodes();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless connected. Otherwise it stops the timer, closes the port and empties
        /// Devices, so later replies find no node.
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected)
            {
                _timer.Stop();
                Controller.Close();
                lock (Devices) Devices.Clear();
                IsConnected = false;
            }
        }

        /// <summary>
        /// Opens each port whose Service is "usbser", asks for its version, and closes it again in
        /// finally. A port that throws is left out of the list. Ports with another service skip the
        /// probe, but Open was never called for them, so finally still runs Close.
        /// </summary>
        private IEnumerable<SerialDevice> DetectSerialDevices()
        {
            var availableDevices = new List<SerialDevice>();
            
            var manager = new ZWaveManager();
            manager.Init(LibraryModes.Parser, true);
            var controller = manager.ApplicationLayer.CreateController();

            var deviceList = Zensys.Framework.ComputerSystemHardwareHelper.GetWin32PnPEntityClassSerialPortDevices();
            foreach (var devClass in deviceList)
            {
                var version = Libraries.None;
                try
                {
                    if (devClass.Service != "usbser")
                        continue;

                    controller.Open(devClass.DeviceID);
                    controller.GetVersion();
                    version = controller.Version.Library;
                }
                catch (Exception)
                {
                    // A port that fails its probe is skipped, and the scan goes on.
                    continue;
                }
                finally
                {
                    controller.Close();
                }
                // The library enum is kept as its ToString text, which Connect compares with
                // "ControllerStaticLib".
                availableDevices.Add(new SerialDevice(devClass.Description, devClass.DeviceID, version.ToString()));
            }

            return availableDevices;
        }

        /// <summary>
        /// Returns -1 on any exception, for example before Connect when Controller is null. The
        /// count includes the first node, which LoadNodes leaves out of Devices.
        /// </summary>
        public int GetNodesCount()
        {
            try
            {
                return Controller.GetNodes().Count();
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private void LoadNodes()
        {
            // The first node returned by GetNodes is not added to Devices. Every other node is
            // named from the generic and specific class tables.
            foreach (var node in Controller.GetNodes().Skip(1))
            {
                var genericPair =
                    DeviceInfoUtils.Instance.GenericClasses.Find(x => x.GenDevKey == node.Generic);
                var specificPair = genericPair.SpecificClasses.Find(x => x.SpecDevKey == node.Specific);
                var device = new DeviceCore(node.Id, genericPair.GenDevName, genericPair.GenDevName, specificPair.SpecDevName);

                // Dictionary.Add throws if the id is already present, so this expects Devices to
                // hold no entry for these ids.
                lock (Devices) Devices.Add(node.Id, device);
            }
        }

        /// <summary>
        /// Runs the controller's add-node procedure and returns the new node id, or 0 when no node
        /// was added. The new node then gets an association set command for group 1 with node 1,
        /// queued before it is put into Devices.
        /// </summary>
        public byte AddNewDevice()
        {
            var resultNode = Controller.AddNodeToNetwork();
            if (resultNode == null)
                return 0;

            // Nazwanie urządzenia na nazwę urządzenia i jego klasę
            var genericPair =
                DeviceInfoUtils.Instance.GenericClasses.Find(x => x.GenDevKey == resultNode.Generic);
            var specificPair = genericPair.SpecificClasses.Find(x => x.SpecDevKey == resultNode.Specific);
            var device = new DeviceCore(resultNode.Id, genericPair.GenDevName, genericPair.GenDevName, specificPair.SpecDevName);

            SendAssociationSet(resultNode.Id, 1, 1);

            lock (Devices) Devices.Add(resultNode.Id, device);

            return resultNode.Id;
        }

        /// <summary>
        /// Returns the removed node's id, or 0 if none. An association remove for group 1 and node
        /// 1 is queued to that node before it leaves Devices.
        /// </summary>
        public byte RemoveDevice()
        {
            var resultNode = Controller.RemoveNodeFromNetwork();
            if (resultNode == null)
                return 0;
            SendAssociationRemove(resultNode.Id, 1, 1);
            lock (Devices) Devices.Remove(resultNode.Id);

            return resultNode.Id;
        }

        /// <summary>
        /// In DemoMode nothing goes to the controller. Every exception is swallowed, so callers,
        /// including ProcessQueue, get no sign that sending failed.
        /// </summary>
        public void SendData(byte nodeId, byte[] data)
        {
            if (DemoMode)
                return;
            try
            {
                Controller.SendData(nodeId, data, TransmitOptions.Ack);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Like the overload above, but adds the AutoRoute option and passes a caller-given timeout
        /// to the controller.
        /// </summary>
        public void SendData(byte nodeId, byte[] data, int timeout)
        {
            if (DemoMode)
                return;

            try
            {
                Controller.SendData(nodeId, data, TransmitOptions.Ack | TransmitOptions.AutoRoute, timeout);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #region Commands

        /// <summary>
        /// One queued frame. The data bytes are sent to nodeId as they are. When waitForResponse is
        /// true, responseHeader holds the two bytes that ProcessQueueStop expects at the start of
        /// the reply.
        /// </summary>
        public class ZWaveCommand
        {
            public byte nodeId { get; set; }
            public byte[] data { get; set; }
            public bool waitForResponse { get; set; }
            public byte[] responseHeader { get; set; }

            public ZWaveCommand(byte nodeId, byte[] data, bool waitForResponse, byte[] responseHeader = null)
            {
                this.nodeId = nodeId;
                this.data = data;
                this.waitForResponse = waitForResponse;
                this.responseHeader = responseHeader;
            }
        }

        /// <summary>
        /// Each Send method enqueues under _queueLock and then calls ProcessQueue. If a reply is
        /// still awaited, the command stays queued behind earlier ones.
        /// </summary>
        public void SendBasicOn(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x20, 0x01, 0xFF }, false));
            ProcessQueue();
        }

        public void SendBasicOff(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x20, 0x01, 0x00 }, false));
            ProcessQueue();
        }

        public void SendManufacturerSpecificGet(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x72, 0x04 }, true, new byte[] { 0x72, 0x05 }));
            ProcessQueue();
        }

        public void SendBasicGet(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x20, 0x02 }, true, new byte[] { 0x20, 0x03 }));
            ProcessQueue();
        }

        public void SendMultilevelGet(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x26, 0x02 }, true, new byte[] { 0x26, 0x03 }));
            ProcessQueue();
        }

        /// <summary>
        /// The frame is three header bytes followed by every id in otherNodeIds, so an empty array
        /// sends only the header.
        /// </summary>
        public void SendAssociationSet(byte nodeId, byte groupId, byte[] otherNodeIds)
        {
            var command = new byte[] { 0x85, 0x01, groupId };
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, command.Concat(otherNodeIds).ToArray(), false));
            ProcessQueue();
        }

        public void SendAssociationSet(byte nodeId, byte groupId, byte otherNodeId)
        {
            var command = new byte[] { 0x85, 0x01, groupId };
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, command.Concat(new byte[]{otherNodeId}).ToArray(), false));
            ProcessQueue();
        }

        public void SendAssociationRemove(byte nodeId, byte groupId, byte[] otherNodeIds)
        {
            var command = new byte[] { 0x85, 0x04, groupId };
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, command.Concat(otherNodeIds).ToArray(), false));
            ProcessQueue();
        }

        public void SendAssociationRemove(byte nodeId, byte groupId, byte otherNodeId)
        {
            var command = new byte[] { 0x85, 0x04, groupId };
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, command.Concat(new byte[] { otherNodeId }).ToArray(), false));
            ProcessQueue();
        }

        public void SendCommandClassVersionGet(byte nodeId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x86, 0x13, 0x7A }, true, new byte[] { 0x86, 0x14 }));
            ProcessQueue();
        }

        public void SendConfigurationGet(byte nodeId, byte parameterId)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x70, 0x05, parameterId }, true, new byte[] { 0x70, 0x06 }));
            ProcessQueue();
        }

        /// <summary>
        /// BitConverter uses machine byte order. On a little-endian machine, value 300 (0x012C)
        /// gives {0x2C, 0x01}, and the frame carries 0x01 and then 0x2C, high byte first. The
        /// fourth byte is 0x02 here and 0x01 in the byte overload, matching how many value bytes
        /// follow.
        /// </summary>
        public void SendConfigurationSet(byte nodeId, byte parameterId, short value)
        {
            var valueInBytes = BitConverter.GetBytes(value);
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x70, 0x04, parameterId, 0x02, valueInBytes[1], valueInBytes[0] }, false));
            ProcessQueue();
        }
        public void SendConfigurationSet(byte nodeId, byte parameterId, byte value)
        {
            lock (_queueLock) CommandQueue.Enqueue(new ZWaveCommand(nodeId, new byte[] { 0x70, 0x04, parameterId, 0x01, value }, false));
            ProcessQueue();
        }
        #endregion Commands

        #region Data receive

        /// <summary>
        /// Each event gets its own new thread, so replies can be handled at the same time and in
        /// any order.
        /// </summary>
        private void ControllerOnApplicationCommandHandlerEvent(DeviceAppCommandHandlerEventArgs args)
        {
            var th = new Thread(ReceiveData);
            th.Start(args);
        }

        private void ReceiveData(object receivedData)
        {
            var args = (DeviceAppCommandHandlerEventArgs)receivedData;
            DeviceCore node;
            // Replies from nodes that are not in Devices are dropped. The lock only covers the
            // lookup, not the call to ProcessReceivedData.
            lock (Devices) Devices.TryGetValue(args.SourceNodeId, out node);
            node?.ProcessReceivedData(args);
        }

        #endregion

        #region Transmission queue
        /// <summary>
        /// At most one command that waits for a reply is outstanding. Queued commands leave in
        /// order until one of them waits for a reply; the rest stay queued until the matching
        /// reply or the timer tick.
        /// </summary>
        private void ProcessQueue()
        {
            lock (_queueLock)
            {
                while (!_waitingForResponse && CommandQueue.Count > 0)
                {
                    _lastCommand = CommandQueue.Dequeue();
                    // A null entry ends this pass and leaves the rest of the queue for the next
                    // call.
                    if (_lastCommand == null) return;

                    if (_lastCommand.waitForResponse)
                    {
                        // DemoMode also reaches this branch. No frame goes out, but the queue
                        // still waits for the timer.
                        SendData(_lastCommand.nodeId, _lastCommand.data);
                        // Commands queued from now on stay queued until ProcessQueueStop matches
                        // the reply or the timer elapses. The lock keeps a reply from being
                        // matched before this is set.
                        _waitingForResponse = true;

                        // The timer is null before Connect. Stopping and then starting it restarts
                        // the 2000 ms wait from this send.
                        if (_timer != null)
                        {
                            _timer.Stop();
                            _timer.Start();
                        }
                    }
                    else
                    {
                        SendData(_lastCommand.nodeId, _lastCommand.data);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the wait runs out. It gives up on the reply, clears
        /// the flag and sends what is queued. Monitor locks are re-entrant, so calling ProcessQueue
        /// while holding _queueLock does not deadlock.
        /// </summary>
        private void Tick(object source, ElapsedEventArgs e)
        {
            lock (_queueLock)
            {
                _waitingForResponse = false;
                ProcessQueue();
            }
        }

        /// <summary>
        /// Only a reply from the same node whose first two bytes equal the awaited command's
        /// responseHeader releases the queue. Other replies, and replies before any command was
        /// sent, leave the wait running.
        /// </summary>
        public void ProcessQueueStop(byte nodeId, byte firstByte, byte secondByte)
        {
            lock (_queueLock)
            {
                // The check also passes when no wait is active, as long as the bytes match the
                // last command's responseHeader. In that case ProcessQueue just sends whatever is
                // queued.
                if (_lastCommand != null && _lastCommand.nodeId == nodeId && _lastCommand.responseHeader != null && _lastCommand.responseHeader[0] == firstByte && _lastCommand.responseHeader[1] == secondByte)
                {
                    _timer.Stop();
                    _waitingForResponse = false;
                    ProcessQueue();
                }
            }
        }
        #endregion

        /// <summary>
        /// Result of one port probe. Port holds the device id that Controller.Open takes, and
        /// DeviceLibrary holds the library name as text.
        /// </summary>
        private class SerialDevice
        {
            public string Description { get; set; }
            public string Port { get; set; }
            public string DeviceLibrary { get; set; }

            public SerialDevice(string description, string port, string deviceLibrary)
            {
                Description = description;
                Port = port;
                DeviceLibrary = deviceLibrary;
            }
        }
    }
}
