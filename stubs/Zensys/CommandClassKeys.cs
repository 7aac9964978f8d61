// Stand-in for the Zensys Z-Wave library: the command-class and report keys that DeviceCore
// compares, as the Z-Wave specification numbers them.
namespace Zensys.ZWave.CommandClasses
{
    public enum CommandClassKeys : byte
    {
        Basic = 0x20,
        SwitchMultilevel = 0x26,
        Configuration = 0x70,
        ManufacturerSpecific = 0x72
    }

    public static class BasicCommandKeys
    {
        public const byte BasicReport = 0x03;
    }

    public static class SwitchMultilevelCommandKeys
    {
        public const byte SwitchMultilevelReport = 0x03;
    }

    public static class ConfigurationCommandKeys
    {
        public const byte ConfigurationReport = 0x06;
    }

    public static class ManufacturerSpecificCommandKeys
    {
        public const byte ManfacturerSpecificReport = 0x05;
    }
}
