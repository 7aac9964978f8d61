using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZWaveController.GUI;

namespace ZWaveController.Tests
{
    /// <summary>One test for each job of the program, through its forms and the Zensys stand-in.</summary>
    public class JobTests
    {
        /// <summary>
        /// Node 2 is in the network, from manufacturer 0x0271, with product id 0x1A72 (6770 in
        /// decimal, the DeviceId awaited below). The tests expect this node to be named "DALNORIO
        /// IS 140-2".
        /// </summary>
        private const string Is140 = "2 20 01 0271 0001 1A72 in";
        /// <summary>
        /// Node 3 comes from manufacturer 0x0109, which the tests expect to be shown as "Unknown
        /// device".
        /// </summary>
        private const string OtherMaker = "3 10 01 0109 0001 0201 in";

        /// <summary>The main window as the program makes it, with its handle, so that workers can post to it.</summary>
        internal static MainWindow Window(bool demoMode = false)
        {
            // demoMode true gives the five fixed tiles checked in
            // DemoStartShowsFiveTilesAndSendsNothing.
            var window = new MainWindow(demoMode);
            // Reading Handle forces the window handle to be created without showing the form.
            // KeepAlive only keeps that read from being dropped.
            GC.KeepAlive(window.Handle);
            return window;
        }

        internal static Device[] Tiles(MainWindow window, string panel = "panelAllDevices")
        {
            // Only Device controls count, so any other control on the panel is skipped.
            return Stick.Get<Panel>(window, panel).Controls.OfType<Device>().ToArray();
        }

        internal static Device Tile(MainWindow window, byte nodeId)
        {
            // Searches both panels, so a tile is found whether or not it was dragged into the
            // group. Single throws if the node has no tile or more than one.
            return Tiles(window).Concat(Tiles(window, "panelGroup")).Single(t => t.DeviceCore.NodeId == nodeId);
        }

        /// <summary>Drops the nodes' tiles on the panel, one after another, as a drag with the mouse does.</summary>
        internal static void Drag(MainWindow window, string panel, params byte[] nodes)
        {
            foreach (var node in nodes)
            {
                // The data object carries the tile itself, at point (100, 100), with Move both
                // allowed and chosen, as the drop handler gets from a real drag.
                var args = new DragEventArgs(new DataObject(Tile(window, node)), 0, 100, 100, DragDropEffects.Move, DragDropEffects.Move);
                // Calls the window's handler named panel + "_DragDrop" with the panel as sender,
                // so each node is dropped in turn, as separate drags would be.
                Stick.Call(window, panel + "_DragDrop", Stick.Get<Panel>(window, panel), args);
            }
        }

        [Fact]
        public void DemoStartShowsFiveTilesAndSendsNothing()
        {
            // Resets in demo mode, so no network file is named and nothing may reach the log.
            Stick.Reset(demoMode: true);
            var window = Window(true);

            var names = Tiles(window).Select(t => t.DeviceCore.DeviceName);
            Assert.Equal(new[] { "DALNORIO IS 140-2", "DALNORIO XLED HOME 2", "DALNORIO RS LED D2", "DALNORIO L 810 IHF", "Other Z-Wave Device" }, names);
            Assert.False(Stick.Get<ToolStripMenuItem>(window, "toolStripMenuItemDeviceAdd").Enabled);
            Assert.False(Stick.Get<ToolStripMenuItem>(window, "toolStripMenuItemDeviceRemove").Enabled);
            // Any "node" in the log would mean a frame went to the stick.
            Assert.DoesNotContain("node", Stick.Sent);
        }

        [Fact]
        public void StartWithStickLoadsAndAsksEveryNodeButTheStick()
        {
            Stick.Connect(Is140, OtherMaker);
            // The expected count is one more than the two network lines, yet below only nodes 2
            // and 3 get tiles and node 1 gets no frame.
            Assert.Equal(3, Stick.Connection.GetNodesCount());

            var window = Window();

            Assert.Equal(new byte[] { 2, 3 }, Tiles(window).Select(t => t.DeviceCore.NodeId));
            Assert.DoesNotContain("node 1 <-", Stick.Sent);
            foreach (var node in new[] { 2, 3 })
            {
                // Each node is expected to be asked for Manufacturer Specific (72 04) and Basic
                // (20 02).
                Stick.WaitFor("node " + node + " <- 72 04");
                Stick.WaitFor("node " + node + " <- 20 02");
            }
        }

        [Fact]
        public void NoStickFailsToConnect()
        {
            Stick.Reset();
            Environment.SetEnvironmentVariable("ZWAVE_NETWORK", null);

            Assert.False(Stick.Connection.Connect());
            Assert.False(Stick.Connection.IsConnected);
        }

        [Fact]
        public void AddDeviceAddsTileNamesItAndPointsGroupOneAtTheStick()
        {
            // Node 7 is in state "add", so it joins at the next inclusion. As a new node, its
            // group 1 does not yet contain the stick.
            Stick.Connect(Is140, "7 11 01 0271 0003 1A75 add");
            var window = Window();

            Stick.Call(window, "toolStripMenuItemDeviceAdd_Click", null, EventArgs.Empty);

            Stick.Until(() => Tiles(window).Any(t => t.DeviceCore.NodeId == 7), "tile of node 7");
            // Association Set for group 1 with member 1, the stick's node id, so that node 7's
            // reports come back to the stick.
            Stick.WaitFor("node 7 <- 85 01 01 01");
            // Product 0x1A75 from manufacturer 0x0271 is expected to be named "DALNORIO L 810
            // IHF".
            Stick.Until(() => Tile(window, 7).DeviceCore.DeviceName == "DALNORIO L 810 IHF", "name of node 7");
        }

        [Fact]
        public void RemoveDeviceTakesTileOutOfTheGroupAndTheSavedLayout()
        {
            // Node 8 is in state "remove", so the next exclusion takes it out.
            Stick.Connect(Is140, "8 10 01 0109 0001 0202 remove");
            var window = Window();
            Drag(window, "panelGroup", 2, 8);

            Stick.Call(window, "toolStripMenuItemDeviceRemove_Click", null, EventArgs.Empty);
            Stick.Until(() => Tiles(window, "panelGroup").Length == 1, "tile of node 8 gone");
            // Saves the layout after the removal, so the file must hold only node 2's tile.
            Stick.Call(window, "SaveGuiConfiguration");

            var file = File.ReadAllBytes("guiconf.bin");
            // The file starts with an Int32 count of group tiles: 1 after node 8 left.
            Assert.Equal(1, BitConverter.ToInt32(file, 0));
            // Four bytes of count plus nine bytes for the single remaining tile.
            Assert.Equal(4 + 9, file.Length);
        }

        [Fact]
        public void CancelStopsTheInclusionAndClosesTheWaitingScreen()
        {
            Stick.Connect(Is140);
            var window = Window();

            Stick.Call(window, "toolStripMenuItemDeviceAdd_Click", null, EventArgs.Empty);
            var screen = Stick.Get<WaitingScreen>(window, "_waitingScreen");
            var worker = Stick.Get<Thread>(window, "_waitingThread");
            // Gives the worker time to reach the blocking inclusion call before Cancel is pressed.
            Thread.Sleep(300);
            Stick.Call(screen, "button1_Click", null, EventArgs.Empty);

            // Cancel must end the worker thread and dispose the waiting screen. A blocked
            // inclusion would keep the thread alive.
            Stick.Until(() => !worker.IsAlive && screen.IsDisposed, "waiting screen closed");
            Assert.Empty(Application.OpenForms);
            // No node joined, so only node 2's tile remains.
            Assert.Single(Tiles(window));
        }

        [Fact]
        public void DraggingIntoTheGroupLinksBothWaysAndBackUnlinks()
        {
            Stick.Connect(Is140, OtherMaker);
            var window = Window();
            Drag(window, "panelGroup", 2, 3);

            // 85 01 is Association Set for group 2. Each member gets the other as its member.
            Stick.WaitFor("node 2 <- 85 01 02 03");
            Stick.WaitFor("node 3 <- 85 01 02 02");

            // Dropping node 3 back on the all-devices panel must undo both links with Association
            // Remove (85 04).
            Drag(window, "panelAllDevices", 3);

            Stick.WaitFor("node 2 <- 85 04 02 03");
            Stick.WaitFor("node 3 <- 85 04 02 02");
            Assert.Equal(new byte[] { 3 }, Tiles(window).Select(t => t.DeviceCore.NodeId));
        }

        [Fact]
        public void SwitchAllOnAndOffReachesEveryTileInTheGroup()
        {
            // Node 4 stays outside the group, so it must receive no Basic Set.
            Stick.Connect(Is140, OtherMaker, "4 10 01 0271 0002 1A73 in");
            var window = Window();
            Drag(window, "panelGroup", 2, 3);

            Stick.Call(window, "pictureBoxAllOn_Click", null, EventArgs.Empty);
            // All on sends Basic Set 0xFF to each group member, and all off sends 0x00.
            Stick.WaitFor("node 2 <- 20 01 FF");
            Stick.WaitFor("node 3 <- 20 01 FF");
            Stick.Call(window, "pictureBoxAllOff_Click", null, EventArgs.Empty);
            Stick.WaitFor("node 2 <- 20 01 00");
            Stick.WaitFor("node 3 <- 20 01 00");
            Assert.DoesNotContain("node 4 <- 20 01", Stick.Sent);
        }

        [Fact]
        public void TileMenuSendsBasicOnAndOffOnceTheNodeHasAnswered()
        {
            Stick.Connect(Is140);
            var window = Window();
            var tile = Tile(window, 2);
            GC.KeepAlive(tile.Handle);
            // This tile's node 9 is not in the network and never answers, so its menu must stay
            // disabled.
            var silent = new Device(new DeviceCore(9, "Silent", "", ""));
            var menuThread = 0;
            // Records which thread changes the menu's Enabled state. The check at the end requires
            // that thread to be the test thread that owns the window.
            tile.ContextMenuStrip.EnabledChanged += (sender, e) => menuThread = Thread.CurrentThread.ManagedThreadId;

            // The menu becomes usable only once node 2 has answered.
            Stick.Until(() => tile.ContextMenuStrip.Enabled, "menu enabled");
            tile.ContextMenuStrip.Items[0].PerformClick();
            Stick.WaitFor("node 2 <- 20 01 FF");
            tile.ContextMenuStrip.Items[1].PerformClick();
            Stick.WaitFor("node 2 <- 20 01 00");
            Assert.False(silent.ContextMenuStrip.Enabled);

            Stick.WaitFor("node 2 -> 20 03 00");
            tile.DeviceCore.IsResponding = false;
            Stick.Until(() => !tile.ContextMenuStrip.Enabled, "menu disabled");
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, menuThread);
        }

        [Fact]
        public void DeviceInformationWindowReadsSetsAndDefaultsParameters()
        {
            Stick.Connect(Is140, OtherMaker);
            var window = Window();
            var core = Tile(window, 2).DeviceCore;
            // 6770 is 0x1A72, the product id in the Is140 line. Waiting for it means the
            // Manufacturer Specific report has been handled.
            Stick.Until(() => core.DeviceId == 6770, "product id");
            // Sets parameter 3 to 42 on the node first, so the information window must read it
            // back.
            Stick.Connection.SendConfigurationSet(2, 3, (byte)42);

            var info = new DeviceInfoWindow(core);
            info.Show();
            var panel = Stick.Get<Panel>(info, "panel1");
            // Four panels, one for each of the parameters 1 to 4 that DeviceInfoUtils lists for
            // product 6770.
            Assert.Equal(4, panel.Controls.Count);
            // The window asks for each parameter. Asking for parameter 4, the last one, means the
            // first three were asked for too.
            Stick.WaitFor("node 2 <- 70 05 04");
            Stick.Until(() => panel.Controls.Find("3", true).Single().Text == "42", "value of parameter 3");

            panel.Controls.Find("2", true).Single().Text = "600";
            panel.Controls[1].Controls.OfType<Panel>().Last().Controls.OfType<Button>().First().PerformClick();
            // The last panel of the second parameter panel sends parameter 2 with size 2 and value
            // 0x0258, which is 600.
            Stick.WaitFor("node 2 <- 70 04 02 02 02 58");
            panel.Controls[0].Controls.OfType<Panel>().Last().Controls.OfType<Button>().Last().PerformClick();
            // The last button of the first parameter panel sends value 2 for parameter 1. The
            // combo box then shows it as Medium, which maps to 2.
            Stick.WaitFor("node 2 <- 70 04 01 01 02");
            Assert.Equal("Medium", panel.Controls.Find("1", true).Single().Text);
            info.Close();

            // Node 3's product is not listed, so the window falls back to a single panel where
            // number, size and value are entered by hand.
            var manual = new DeviceInfoWindow(Tile(window, 3).DeviceCore);
            manual.Show();
            var single = Stick.Get<Panel>(manual, "panel1").Controls[0];
            Assert.Equal("SingleParameterPanel", single.GetType().Name);
            Stick.Get<NumericUpDown>(single, "_numericUpDownValue").Value = 7;
            single.Controls.OfType<Button>().First().PerformClick();
            // With the first type selected, 7 goes out as one byte: parameter 1, size 1, value 07.
            Stick.WaitFor("node 3 <- 70 04 01 01 07");
            Stick.Get<ComboBox>(single, "_comboBoxTypes").SelectedIndex = 1;
            Stick.Get<NumericUpDown>(single, "_numericUpDownValue").Value = 40000;
            single.Controls.OfType<Button>().First().PerformClick();
            // With the second type selected, 40000 goes out as two bytes, 0x9C40, high byte first.
            Stick.WaitFor("node 3 <- 70 04 01 02 9C 40");
            // Stick.Answer prepares the reply "OK" to the message box the last button raises.
            // Until then waits for that box to have been answered.
            var answered = Stick.Answer("OK");
            single.Controls.OfType<Button>().Last().PerformClick();
            Stick.Until(answered, "message box with the value");
            manual.Close();
        }

        [Fact]
        public void ReportsSetTileNamePictureAndState()
        {
            Stick.Connect(Is140, OtherMaker);
            var window = Window();
            var tile = Tile(window, 2);
            // The tile's top panel carries the device picture as its background and the state text
            // as its label.
            var picture = Stick.Get<Panel>(tile, "_topPanel");

            Stick.Until(() => Tile(window, 3).DeviceCore.DeviceName == "Unknown device", "unknown device");
            Stick.Until(() => tile.DeviceCore.DeviceName == "DALNORIO IS 140-2", "name");
            // Compares one pixel as a cheap sign that the IS 140 picture was set.
            Stick.Until(() => ((System.Drawing.Bitmap)picture.BackgroundImage).GetPixel(0, 0) == Properties.Resources.is140.GetPixel(0, 0), "picture");
            Assert.Equal("0 %", picture.Controls.OfType<Label>().Single().Text);

            Stick.Connection.SendBasicOn(2);
            Stick.Until(() => tile.DeviceCore.DeviceState == "100 %", "basic report");
            Stick.Connection.SendBasicOff(2);
            Stick.Connection.SendMultilevelGet(2);
            // After Basic off, Switch Multilevel Get returns level 00. The label must follow this
            // report too.
            Stick.WaitFor("node 2 -> 26 03 00");
            Stick.Until(() => picture.Controls.OfType<Label>().Single().Text == "0 %", "multilevel report");
        }

        [Fact]
        public void GroupLayoutIsSavedOnCloseAndLinkedAgainAtStart()
        {
            Stick.Connect(Is140, OtherMaker);
            var first = Window();
            Drag(first, "panelGroup", 2, 3);
            var place = Tile(first, 3).Location;
            // Calls the closing handler directly with null arguments. The test expects the group
            // layout to be saved then.
            Stick.Call(first, "Form1_FormClosing", null, null);

            // Connects again to a fresh network, so the second window starts without links on the
            // nodes.
            Stick.Connect(Is140, OtherMaker);
            var second = Window();
            Stick.Call(second, "LoadGuiConfiguration");

            Assert.Equal(new byte[] { 2, 3 }, Tiles(second, "panelGroup").Select(t => t.DeviceCore.NodeId));
            Assert.Equal(place, Tile(second, 3).Location);
            // Loading the layout must not only place the tiles but link the group members again.
            Stick.WaitFor("node 2 <- 85 01 02 03");
            Stick.WaitFor("node 3 <- 85 01 02 02");
        }

        [Fact]
        public void HelpShipsBesideTheProgram()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // The help page is expected to be in the output folder, and its HTML text to contain
            // the escaped "Device > Add device".
            Assert.Contains("Device &gt; Add device", File.ReadAllText(Path.Combine(folder, "Help.html")));
        }

        [Fact]
        public void ConnectionCallsReachTheNode()
        {
            Stick.Reset();
            Stick.Connection.Controller = null;
            // With no controller, the node count is -1.
            Assert.Equal(-1, Stick.Connection.GetNodesCount());
            Stick.Connect(Is140);
            var c = Stick.Connection;

            c.SendMultilevelGet(2);
            c.SendCommandClassVersionGet(2);
            c.SendConfigurationSet(2, 5, (short)300);
            c.SendConfigurationSet(2, 6, (byte)7);
            c.SendAssociationSet(2, 3, new byte[] { 4, 5 });
            c.SendAssociationRemove(2, 3, (byte)4);
            c.SendAssociationRemove(2, 3, new byte[] { 5 });

            // Expected frames in call order. 70 04 05 02 01 2C is parameter 5 with size 2 and
            // value 0x012C (300). 70 04 06 01 07 is the one-byte form. 85 04 03 04 shows a single
            // byte removed like a one-byte array.
            foreach (var frame in new[] { "26 02", "86 13 7A", "70 04 05 02 01 2C", "70 04 06 01 07", "85 01 03 04 05", "85 04 03 04", "85 04 03 05" })
                Stick.WaitFor("node 2 <- " + frame);

            var window = Window();
            // Closing the window is expected to disconnect, so the Basic Set sent after it must
            // not reach the log within 300 ms.
            Stick.Call(window, "Form1_FormClosing", null, null);
            c.SendBasicOn(2);
            Thread.Sleep(300);
            Assert.DoesNotContain("node 2 <- 20 01 FF", Stick.Sent);

            // Reconnecting must make the same call reach the node again.
            Assert.True(c.Connect());
            c.SendBasicOn(2);
            Stick.WaitFor("node 2 <- 20 01 FF");
        }
    }
}
