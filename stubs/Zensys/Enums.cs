// Stand-in for the Zensys Z-Wave library: the enums that Z-Wave Controller names.
using System;

namespace Zensys.ZWave.Enums
{
    public enum LibraryModes
    {
        Parser
    }

    public enum Libraries
    {
        None,
        ControllerStaticLib
    }

    [Flags]
    public enum TransmitOptions
    {
        Ack = 0x01,
        AutoRoute = 0x04
    }
}
