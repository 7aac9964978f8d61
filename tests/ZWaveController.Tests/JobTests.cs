using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZWaveController.Tests
{
    public class JobTests
    {
        private static Control[] Tiles(MainWindow window, string panel)
        {
            return Stick.Get<Panel>(window, panel).Controls.OfType<Device>().ToArray<Control>();
        }

        [Fact]
        public void DemoStartShowsFiveTilesAndSendsNothing()
        {
            Stick.Reset();
            var window = new MainWindow(true);

            var names = Tiles(window, "panelAllDevices").Select(t => ((Device)t).DeviceCore.DeviceName);
            Assert.Equal(new[] { "DALNORIO IS 140-2", "DALNORIO XLED HOME 2", "DALNORIO RS LED D2", "DALNORIO L 810 IHF", "Other Z-Wave Device" }, names);
            Assert.False(Stick.Get<ToolStripMenuItem>(window, "toolStripMenuItemDeviceAdd").Enabled);
            Assert.False(Stick.Get<ToolStripMenuItem>(window, "toolStripMenuItemDeviceRemove").Enabled);
            Assert.DoesNotContain("node", Stick.Sent);
        }
    }
}
