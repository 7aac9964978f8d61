// Stand-in for the Zensys Z-Wave library: a frame that a node sent to the stick.
namespace Zensys.ZWave.Events
{
    public delegate void DeviceAppCommandHandlerEventHandler(DeviceAppCommandHandlerEventArgs args);

    public class DeviceAppCommandHandlerEventArgs
    {
        public byte SourceNodeId { get; private set; }
        public byte CommandClassKey { get; private set; }
        public byte CommandKey { get; private set; }
        /// <summary>The frame's bytes after the command class and command bytes.</summary>
        public byte[] CommandBuffer { get; private set; }

        public DeviceAppCommandHandlerEventArgs(byte sourceNodeId, byte commandClassKey, byte commandKey, byte[] commandBuffer)
        {
            SourceNodeId = sourceNodeId;
            CommandClassKey = commandClassKey;
            CommandKey = commandKey;
            CommandBuffer = commandBuffer;
        }
    }
}
