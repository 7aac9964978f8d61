/*
 * Tests the rules behind the jobs: how DeviceCore reads each report, what DeviceInfoUtils loads,
 * how the connection holds its queue for an awaited report, and how group links behave with silent
 * nodes and in demo mode. Reports are fed straight into DeviceCore as the connection would hand
 * them on, so these tests need no window or stick. The queue and group tests drive the Stick
 * helper and the JobTests helpers, which are imported statically.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Zensys.ZWave.Events;
using static ZWaveController.Tests.JobTests;

namespace ZWaveController.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        private static DeviceAppCommandHandlerEventArgs Frame(byte node, params byte[] frame)
        {
            return new DeviceAppCommandHandlerEventArgs(node, frame[0], frame[1], frame.Skip(2).ToArray());
        }

        /// <summary>Hands a report to the device as the connection does.</summary>
        private static DeviceCore Feed(DeviceCore core, params byte[] frame)
        {
            core.ProcessReceivedData(Frame(core.NodeId, frame));
            return core;
        }

        private static DeviceCore Core()
        {
            // Node 2, with the generic and specific names DeviceInfoUtils gives for class
            // 0x10/0x01.
            return new DeviceCore(2, "Switch Binary", "Switch Binary", "Power Switch Binary");
        }

        [Fact]
        public void ConfigurationReportRaisesOneAndTwoByteValuesOnly()
        {
            var core = Core();
            var received = new List<Tuple<int, int>>();
            core.ParameterValueReceived += (sender, p) => received.Add(Tuple.Create(p.ParamNumber, p.Value));

            // Configuration Report: parameter, size, then the value, high byte first. Size 1 with
            // 0xC8 gives 200.
            Feed(core, 0x70, 0x06, 3, 1, 0xC8);
            // Size 2 with 01 2C gives 300.
            Feed(core, 0x70, 0x06, 4, 2, 0x01, 0x2C);
            // A four-byte value must raise no event, so only two values are expected.
            Feed(core, 0x70, 0x06, 5, 4, 0x00, 0x00, 0x01, 0x00);

            Assert.Equal(new[] { Tuple.Create(3, 200), Tuple.Create(4, 300) }, received);
        }

        [Fact]
        public void ManufacturerSpecificReportNamesDalnorioProductsAndOthers()
        {
            // Manufacturer 0x0271, product type 0x0002 and product id 0x1A73 (6771) form a listed
            // Dalnorio product.
            var listed = Feed(Core(), 0x72, 0x05, 0x02, 0x71, 0x00, 0x02, 0x1A, 0x73);
            // The same manufacturer with unlisted product id 0x1A99 is still marked Dalnorio,
            // under a generic name.
            var unlisted = Feed(Core(), 0x72, 0x05, 0x02, 0x71, 0x00, 0x02, 0x1A, 0x99);
            var other = Core();
            var named = 0;
            other.NameChanged += (sender, e) => named++;
            // Manufacturer 0x0109 is not Dalnorio. NameChanged is expected to fire once, for
            // "Unknown device".
            Feed(other, 0x72, 0x05, 0x01, 0x09, 0x00, 0x01, 0x1A, 0x73);

            Assert.Equal("DALNORIO XLED HOME 2", listed.DeviceName);
            Assert.Equal(6771, listed.DeviceId);
            Assert.Equal("DALNORIO device", unlisted.DeviceName);
            Assert.True(unlisted.IsDalnorioDevice);
            Assert.Equal("Unknown device", other.DeviceName);
            Assert.False(other.IsDalnorioDevice);
            Assert.Equal(1, named);
        }

        [Fact]
        public void BasicAndSwitchMultilevelReportsSetTheStateText()
        {
            Assert.Equal("0 %", Feed(Core(), 0x20, 0x03, 0x00).DeviceState);
            // Level 0x63 (99) is expected to read as "100 %"; smaller levels read as their own
            // value, such as 0x31 as "49 %".
            Assert.Equal("100 %", Feed(Core(), 0x20, 0x03, 0x63).DeviceState);
            Assert.Equal("49 %", Feed(Core(), 0x20, 0x03, 0x31).DeviceState);

            // In a three-byte Switch Multilevel buffer, the expected percentage follows the second
            // byte: 0x31 gives 49 % and 0x63 gives 100 %.
            Assert.Equal("49 %", Feed(Core(), 0x26, 0x03, 0x10, 0x31, 0x00).DeviceState);
            Assert.Equal("100 %", Feed(Core(), 0x26, 0x03, 0x10, 0x63, 0x00).DeviceState);
            Assert.Equal("50 %", Feed(Core(), 0x26, 0x03, 0x31, 0x10, 0x00, 0x00).DeviceState);
            // A one-byte buffer of 00 still reads as "0 %".
            Assert.Equal("0 %", Feed(Core(), 0x26, 0x03, 0x00).DeviceState);
        }

        [Fact]
        public void DeviceInfoUtilsReadsClassNamesParametersAndImages()
        {
            var utils = DeviceInfoUtils.Instance;
            // Generic class 0x10 is Switch Binary, the class that Core uses.
            var binary = utils.GenericClasses.Single(g => g.GenDevKey == 0x10);
            Assert.Equal("Switch Binary", binary.GenDevName);
            Assert.Equal("Power Switch Binary", binary.SpecificClasses.Single(s => s.SpecDevKey == 0x01).SpecDevName);
            Assert.Equal("Not Used", binary.SpecificClasses.Single(s => s.SpecDevKey == 0x00).SpecDevName);

            // 6770 is product id 0x1A72, so these are the IS 140-2 parameters the information
            // window lays out.
            var parameters = utils.GetParams(6770);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, parameters.Keys);
            // Parameter 1 offers three named choices that map to bytes 1 to 3.
            Assert.Equal(new[] { "Low", "Medium", "High" }, parameters[1].Items.Select(i => i.Item1));
            Assert.Equal(new byte[] { 1, 2, 3 }, parameters[1].Items.Select(i => i.Item2));
            Assert.Equal(new[] { 5, 3600, 300 }, new[] { parameters[2].Min, parameters[2].Max, parameters[2].DefaultValue });
            // A product id with no parameter list gives null, not an empty set.
            Assert.Null(utils.GetParams(1234));

            // Image key 0 is expected to give the general Z-Wave picture.
            Assert.Equal(Properties.Resources.zwave.GetPixel(0, 0), utils.GetDeviceImage(0).GetPixel(0, 0));
        }

        [Fact]
        public void AwaitedCommandHoldsTheQueueUntilItsReportOrTheTimer()
        {
            Stick.Connect("2 10 01 0271 0002 1A73 in");
            var c = Stick.Connection;
            // Clears the connection's _lastCommand field so that the next ProcessQueueStop finds
            // no awaited command. That call must return without throwing.
            Stick.Field("_lastCommand").SetValue(c, null);
            c.ProcessQueueStop(2, 0x20, 0x03);

            // Basic Get to node 9, which is not in the network, so the queue waits for a Basic
            // Report from node 9. Basic On and Association Set for node 2 queue behind it.
            c.SendBasicGet(9);
            c.SendBasicOn(2);
            c.SendAssociationSet(2, 1, 1);
            // A report from another node, or of another command class from node 9, must not
            // release the queue.
            c.ProcessQueueStop(2, 0x20, 0x03);
            c.ProcessQueueStop(9, 0x26, 0x03);
            Thread.Sleep(500);
            Assert.DoesNotContain("node 2 <- 20 01 FF", Stick.Sent);
            // Only node 9's Basic Report releases it, and then both held commands go out in order.
            c.ProcessQueueStop(9, 0x20, 0x03);
            Stick.WaitFor("node 2 <- 20 01 FF");
            Stick.WaitFor("node 2 <- 85 01 01 01");

            // With no report from node 9 this time, Basic Off must still be held after one second
            // and then go out once the wait ends on its own.
            c.SendBasicGet(9);
            c.SendBasicOff(2);
            Thread.Sleep(1000);
            Assert.DoesNotContain("node 2 <- 20 01 00", Stick.Sent);
            Stick.WaitFor("node 2 <- 20 01 00");
        }

        [Fact]
        public void GroupLinksEveryMemberAsksAboutSilentOnesAndSendsNothingInDemo()
        {
            // Three Dalnorio nodes (product ids 0x1A73 to 0x1A75) so that every member can be
            // linked.
            Stick.Connect("2 10 01 0271 0002 1A73 in", "3 10 01 0271 0002 1A74 in", "4 11 01 0271 0003 1A75 in");
            var window = Window();
            Drag(window, "panelGroup", 2, 3, 4);

            // When node 4 joins last, nodes 2 and 3 each get only the new member, while node 4
            // gets both older members in one frame.
            Stick.WaitFor("node 2 <- 85 01 02 04");
            Stick.WaitFor("node 3 <- 85 01 02 04");
            Stick.WaitFor("node 4 <- 85 01 02 02 03");
            Drag(window, "panelAllDevices", 4);
            // Taking node 4 out removes both of its links in one frame.
            Stick.WaitFor("node 4 <- 85 04 02 02 03");

            Tile(window, 2).DeviceCore.IsResponding = false;
            // With node 2 marked silent, dropping node 4 raises a question. Answering No must
            // leave node 4 outside the group.
            var asked = Stick.Answer("No");
            Drag(window, "panelGroup", 4);
            Assert.True(asked());
            Assert.Equal(new byte[] { 4 }, Tiles(window).Select(t => t.DeviceCore.NodeId));
            // Only the first link to node 4 appears in the log. The refused drop sent no
            // Association Set.
            Assert.Single(Stick.Sent.Split('\n'), line => line.StartsWith("node 4 <- 85 01"));

            Stick.Reset(demoMode: true);
            var demo = Window(true);
            // In demo mode the tile still moves into the group, but no frame may reach the log.
            Drag(demo, "panelGroup", 0);
            Assert.Single(Tiles(demo, "panelGroup"));
            Assert.DoesNotContain("node", Stick.Sent);
        }

        [Fact]
        public void OlderDeviceCoreNamesDevicesFromManufacturerSpecificReport()
        {
            // Copies the command-class XML into the working directory, overwriting any earlier
            // copy, before the WindowsFormsApplication1 DeviceCore instances are made.
            File.Copy("xml/ZWave_cmd_classes.xml", "ZWave_cmd_classes.xml", true);
            var listed = new WindowsFormsApplication1.DeviceCore(2, "Node 2");
            var unlisted = new WindowsFormsApplication1.DeviceCore(3, "Node 3");
            var other = new WindowsFormsApplication1.DeviceCore(4, "Node 4");

            // Product id 0x1A72 from manufacturer 0x0271 is expected to give the IS 140-2 name in
            // this class too.
            listed.ReceiveData(Frame(2, 0x72, 0x05, 0x02, 0x71, 0x00, 0x01, 0x1A, 0x72));
            unlisted.ReceiveData(Frame(3, 0x72, 0x05, 0x02, 0x71, 0x00, 0x01, 0x1A, 0x99));
            other.ReceiveData(Frame(4, 0x72, 0x05, 0x01, 0x09, 0x00, 0x01, 0x1A, 0x72));
            // A Basic Report after naming must leave the name as it is.
            other.ReceiveData(Frame(4, 0x20, 0x03, 0x63));

            Assert.Equal("DALNORIO IS 140-2", listed.DeviceName);
            Assert.Equal("DALNORIO device", unlisted.DeviceName);
            Assert.Equal("Unknown device", other.DeviceName);
        }
    }
}
