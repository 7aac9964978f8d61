// Stand-in for the Zensys Z-Wave library: the controller that Z-Wave Controller drives, its nodes
// and its version.
using Zensys.ZWave.Enums;
using Zensys.ZWave.Events;

namespace Zensys.ZWave.Devices
{
    public interface IController
    {
        event DeviceAppCommandHandlerEventHandler ApplicationCommandHandlerEvent;

        VersionInfo Version { get; }

        void Open(string port);
        void Close();
        void GetCapabilities();
        void GetControllerCapabilities();
        void GetSUCNodeID();
        void GetVersion();
        NodeInfo[] GetNodes();
        NodeInfo AddNodeToNetwork();
        NodeInfo RemoveNodeFromNetwork();
        void SendData(byte nodeId, byte[] data, TransmitOptions options);
        void SendData(byte nodeId, byte[] data, TransmitOptions options, int timeout);
    }

    public class NodeInfo
    {
        public byte Id { get; set; }
        public byte Generic { get; set; }
        public byte Specific { get; set; }
    }

    public class VersionInfo
    {
        public Libraries Library { get; set; }
    }
}
