/*
 * Names four kinds of device, including Dalnorio devices, for the WindowsFormsApplication1
 * namespace.
 */
namespace WindowsFormsApplication1
{
    internal enum DeviceType
    {
        Light,
        PowerPlug,
        Switch,
        DalnorioDevice
    }
}
