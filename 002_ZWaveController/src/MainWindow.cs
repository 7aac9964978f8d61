/*
 * Lets the user form one association group by dragging device tiles from the list panel onto the
 * group panel, which sends association set messages linking the tile with every tile already
 * there; dragging a tile back sends the matching removes. _devicesInGroup mirrors the group
 * panel's tiles and must stay in step with it, since the association calls and the saved file both
 * rely on it. Group positions are saved to a binary file on close and replayed through the same
 * association path when the window is first shown. Adding or removing a node runs the blocking
 * controller call on a worker thread behind a waiting screen and hands the node id back to the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApplication1.GUI;
using ZWaveController.GUI;
using Zensys.ZWave;
using Timer = System.Threading.Timer;


namespace ZWaveController
{
    public partial class MainWindow : Form
    {
        #region Private fields

        private SplashScreen _splashScreen;
        /// <summary>
        /// These two hold the latest add or remove operation; WaitingScreenOnFormClosed reads both,
        /// and each new menu click replaces them.
        /// </summary>
        private WaitingScreen _waitingScreen;
        private Thread _waitingThread;
        /// <summary>
        /// Signature used to hand a node id from a worker thread to AddDeviceFinal or
        /// RemoveDeviceFinal on the UI thread.
        /// </summary>
        private delegate void SynchroAddOrRemoveDevice(Byte newNode);

        /// <summary>
        /// Tiles currently in the group panel, in drop order; the association methods read node ids
        /// from it, so a tile is added here only after AddDeviceToGroup has run for it.
        /// </summary>
        private readonly List<Device> _devicesInGroup;
        /// <summary>
        /// True while tiles are created in bulk; the list panel's drop handler then skips the
        /// association removes.
        /// </summary>
        private bool _isInitalizing;
        private bool _demoMode;

        #endregion

        #region Constructor

        public MainWindow(bool demoMode)
        {
            // Turns off the WinForms check that throws when a control is touched from a thread
            // other than the one that created it.
            CheckForIllegalCrossThreadCalls = false;
            _demoMode = demoMode;
            InitializeComponent();
            InitializeController();
            // Assigned only after InitializeController returns, so this list is still null while
            // the splash screen is shown.
            _devicesInGroup = new List<Device>();
        }

        #endregion
     
        #region Private Methods

        private void InitializeController()
        {
            // Demo mode never connects: the splash screen runs modally with the demo flag, and
            // adding or removing nodes is disabled in the menu.
            if (_demoMode)
            {
                _splashScreen = new SplashScreen(this, true);
                _splashScreen.ShowDialog();
                toolStripMenuItemDeviceAdd.Enabled = false;
                toolStripMenuItemDeviceRemove.Enabled = false;
                ZWaveControllerConnection.Instance.DemoMode = true;
            }
            else
            {
                ZWaveControllerConnection.Instance.Connect();

                // Only a successful connection leads to the splash screen; a failure offers Retry
                // or Cancel.
                if (ZWaveControllerConnection.Instance.IsConnected)
                {
                    _splashScreen = new SplashScreen(this, false);
                    _splashScreen.ShowDialog();
                }
                else
                {
                    var res = MessageBox.Show("Cannot connect to Z-Wave Static Controller", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                    if (res == DialogResult.Retry)
                    {
                        ZWaveControllerConnection.Instance.Connect();
                        // Retry connects and then re-enters this method, which connects once more,
                        // so the prompt returns for as long as the connection fails and Retry is
                        // chosen.
                        InitializeController();
                    }
                    else
                    {
                        // Cancel ends the whole process at once, from inside the constructor.
                        Environment.Exit(0);
                    }
                }
            }
        }

        public void AddDevicesFromController()
        {
            _isInitalizing = true;
            foreach (var device in ZWaveControllerConnection.Instance.Devices)
            {
                // Builds one tile per entry of the connection's device collection, in its
                // enumeration order, each stacked 205 pixels under the previous one.
                var deviceControl = new Device(device.Value);
                deviceControl.MouseDown += device_MouseDown;
                AddDeviceToPanelAllDevices(deviceControl);
            }
            _isInitalizing = false;
        }

        public void AddRandomDevices()
        {
            _isInitalizing = true;
            // Five made-up nodes with ids 0 to 4 take the device ids from this table in order, so
            // node 4 gets 0.
            var deviceTypes = new[] { 6770, 6771, 6772, 6773, 0 };
            for (int i = 0; i < 5; i++)
            {
                DeviceCore dev = new DeviceCore( (Byte) i, "Other Z-Wave Device", "Random generic class", "Random specific class");
                dev.DeviceId = deviceTypes[i];

                // A device id missing from DeviceNames keeps the placeholder name passed to the
                // constructor.
                if (DeviceInfoUtils.Instance.DeviceNames.ContainsKey(dev.DeviceId))
                {
                        dev.DeviceName = DeviceInfoUtils.Instance.DeviceNames[dev.DeviceId];
                }

                ZWaveControllerConnection.Instance.Devices.Add((Byte) i, dev); 
            }

            // Loops over the whole collection, so devices already in it get tiles along with the
            // five added here.
            foreach (var device in ZWaveControllerConnection.Instance.Devices)
            {
                var deviceControl = new Device(device.Value);
                deviceControl.SetDeviceImage(DeviceInfoUtils.Instance.GetDeviceImage(device.Value.DeviceId));
                deviceControl.MouseDown += device_MouseDown;
                AddDeviceToPanelAllDevices(deviceControl);
            }

            _isInitalizing = false;
        }

        private void AddDeviceToPanelAllDevices(Device device)
        {
            // Places the new tile 205 pixels below the last control in the list panel, or at (5,
            // 5) when the panel is empty; ReorganizePanelAllDevices later redoes all positions.
            if (panelAllDevices.Controls.Count > 0)
            {
                var lastControl = panelAllDevices.Controls[panelAllDevices.Controls.Count - 1];
                device.Location = new Point(5, lastControl.Location.Y + 205);
                panelAllDevices.Controls.Add(device);
            }
            else
            {
                device.Location = new Point(5, 5);
                panelAllDevices.Controls.Add(device);
            }
        }

        private bool AddDeviceToGroup(byte deviceNodeId, byte groupId)
        {
            // Any group member reporting not responding triggers a prompt, except in demo mode.
            var notResponding = false;
            foreach (Device control in _devicesInGroup)
            {
                if (!control.DeviceCore.IsResponding)
                    notResponding = true;
            }

            if (notResponding && !_demoMode)
            {
                var result = MessageBox.Show("One or more devices are not responding and it is not possible to set group relation. Do you want to continue?", "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                // Answering No sends nothing and returns false; callers then leave the tile where
                // it was.
                if (result == DialogResult.No)
                    return false;
            }

            // Reads member ids before the new node joins the list, so it is never associated with
            // itself. Each member gets the new node, then the new node gets all members at once.
            // Example: members 3 and 5, new node 7 sends (3, 7), (5, 7), then (7, [3, 5]). An
            // empty group sends nothing and returns true.
            var deviceIds = _devicesInGroup.Select(device => device.DeviceCore.NodeId).ToArray();

            foreach (byte id in deviceIds)
            {
                ZWaveControllerConnection.Instance.SendAssociationSet(id, groupId, deviceNodeId);
            }

            if (_devicesInGroup.Count > 0)
            {
                ZWaveControllerConnection.Instance.SendAssociationSet(deviceNodeId, groupId, deviceIds);
            }

            return true;
        }

        private bool RemoveDeviceFromGroup(byte deviceNodeId, byte groupId)
        {
            var notResponding = false;
            foreach (Device control in _devicesInGroup)
            {
                if (!control.DeviceCore.IsResponding)
                    notResponding = true;
            }

            if (notResponding && !_demoMode)
            {
                var result = MessageBox.Show("One or more devices are not responding and it is not possible to set group relation. Do you want to continue?", "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.No)
                    return false;
            }

            // Excludes the node itself, which is normally still in _devicesInGroup here. Example:
            // members 3, 5 and 7, removing 7 sends (3, 7), (5, 7), then (7, [3, 5]). The count
            // check below includes the node, so when it is the only member the last call still
            // goes out with an empty id array.
            var deviceIds = _devicesInGroup.Where(device => device.DeviceCore.NodeId != deviceNodeId ).Select(device => device.DeviceCore.NodeId).ToArray();

            foreach (byte id in deviceIds)
            {
                ZWaveControllerConnection.Instance.SendAssociationRemove(id, groupId, deviceNodeId);
            }

            if (_devicesInGroup.Count > 0)
            {
                ZWaveControllerConnection.Instance.SendAssociationRemove(deviceNodeId, groupId, deviceIds);
            }

            return true;
        }

        private void ReorganizePanelAllDevices()
        {
            int x = 5;
            int y = 5;

            foreach (Device control in panelAllDevices.Controls)
            {
                // Restacks every list tile 205 pixels apart from a logical 5. With AutoScroll,
                // Location is relative to the scrolled view, so the offset is subtracted: scrolled
                // by 300, the third tile gets 415 - 300 = 115.
                control.Location = new Point(x, y - panelAllDevices.VerticalScroll.Value);
                y += 205;
            }
        }

        /// <summary>
        /// Turns a point in group panel coordinates into a tile position kept 5 pixels inside the
        /// panel edges; a dropped point is the cursor, so the tile is first centred on it.
        /// </summary>
        private Point GetCorrectControlLocation(Point point, Device control, bool dropped)
        {
            Point newPoint = new Point(point.X, point.Y); 
            if (dropped)
            {
                newPoint.X -= control.Width / 2;
                newPoint.Y -= control.Height / 2;
            }

            // Any X at or below 0 becomes exactly 5. Example for a 200 by 200 tile dropped at (10,
            // 300): centring gives (-90, 200), which becomes (5, 200); an X of 1000 in a panel
            // 1146 wide becomes 1146 - 200 - 5 = 941.
            if (newPoint.X <= 0)
                newPoint.X += newPoint.X * (-1) + 5;
            if (newPoint.X + control.Width >= panelGroup.Width)
                newPoint.X = panelGroup.Width - control.Width - 5;

            if (newPoint.Y <= 0)
                newPoint.Y += newPoint.Y * (-1) + 5;
            if (newPoint.Y + control.Height >= panelGroup.Height)
                newPoint.Y = panelGroup.Height - control.Height - 5;

            return newPoint;
        }

        /// <summary>
        /// Searches the list panel first, then the group panel, and returns null when no tile has
        /// the id; the exact type check skips other controls such as the two picture boxes.
        /// </summary>
        private Device FoundDeviceControlByNodeId(byte nodeId)
        {
            foreach (var control in panelAllDevices.Controls)
            {
                if (control.GetType() == typeof(Device))
                {
                    var device = (Device)control;
                    if (device.DeviceCore.NodeId == nodeId)
                        return device;
                }
            }

            foreach (var control in panelGroup.Controls)
            {
                if (control.GetType() == typeof(Device))
                {
                    var device = (Device)control;
                    if (device.DeviceCore.NodeId == nodeId)
                        return device;
                }
            }

            return null;
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // Sizes the split so the list panel keeps its width in the maximized window, before
            // saved tiles are placed in the group panel.
            splitContainer1.SplitterDistance = splitContainer1.Width - panelAllDevices.Width;
            LoadGuiConfiguration();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves tile positions before disconnecting; a save failure only shows a message and
            // closing goes on.
            SaveGuiConfiguration();
            if (ZWaveControllerConnection.Instance.IsConnected)
                ZWaveControllerConnection.Instance.Disconnect();
        }
        
        private void panelGroup_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any Device drag, including a tile already in the group; the drop handler
            // tells the two apart.
            if (e.Data.GetDataPresent(typeof(Device)))
            {
                var device = (Device)e.Data.GetData(typeof(Device));
                e.Effect = DragDropEffects.Move;
            }
        }

        private void panelGroup_DragDrop(object sender, DragEventArgs e)
        {
            var dropSuccessful = false;
            // Drop coordinates are screen-based, so they are converted to group panel client
            // coordinates first.
            Point point = panelGroup.PointToClient(new Point(e.X, e.Y));
            Device device = ((Device)e.Data.GetData(typeof(Device)));
            // The position is set before the membership check, so a drag inside the group only
            // moves the tile.
            device.Location = GetCorrectControlLocation(point, device, true);

            if (!panelGroup.Controls.Contains(device))
            {
                if (!_demoMode)
                {
                    // AddDeviceToGroup runs before the tile joins _devicesInGroup. dropSuccessful
                    // becomes true only when the user answers No to the prompt, and the tile then
                    // stays in the list panel.
                    if (!AddDeviceToGroup(device.DeviceCore.NodeId, 2))
                        dropSuccessful = true;
                }

                // In demo mode no associations are sent and the tile always moves.
                if (!dropSuccessful || _demoMode)
                {
                    panelAllDevices.Controls.Remove(device);
                    panelGroup.Controls.Add(device);
                    _devicesInGroup.Add(device);
                }
                ReorganizePanelAllDevices();
            }
        }

        private void panelAllDevices_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Device)))
            {
                var device = (Device)e.Data.GetData(typeof(Device));

                // A drag that started in the list panel gets no effect, so no drop is offered
                // there.
                if (device.Parent == panelAllDevices)
                    return;
                    
                e.Effect = DragDropEffects.Move;
            }
        }

        private void panelAllDevices_DragDrop(object sender, DragEventArgs e)
        {
            Device device = (Device)e.Data.GetData(typeof(Device));
            var dropSuccessful = false;
            // Association removes are skipped in demo mode and while tiles are being created in
            // bulk.
            if (!_isInitalizing && !_demoMode)
            {               
                if (!RemoveDeviceFromGroup(device.DeviceCore.NodeId, 2))
                    dropSuccessful = true;
            }

            // A No answer keeps the tile in the group; otherwise it is stacked back into the list,
            // taken out of the group list, and the list is restacked.
            if (!dropSuccessful || _demoMode)
            {
                AddDeviceToPanelAllDevices(device);
                panelGroup.Controls.Remove(device);
                _devicesInGroup.Remove(device);
                ReorganizePanelAllDevices();
            }
        }

        private void device_MouseDown(object sender, MouseEventArgs e)
        {
            var device = (Device)sender;

            if (e.Button == MouseButtons.Left)
            {
                // DoDragDrop runs a modal drag loop with the tile itself as data, which both
                // DragDrop handlers read back by type.
                device.DoDragDrop(device, DragDropEffects.Move);
            }
            else
            {
                // Any other button opens the tile's context menu at the cursor.
                device.ContextMenuStrip.Show(device.PointToScreen(e.Location));
            }
        }

        private void panelAllDevices_ClientSizeChanged(object sender, EventArgs e)
        {
            // Keeps the list panel 210 pixels wide, plus room for the scroll bar when one shows,
            // then moves the splitter so the first panel takes the rest. Example: in a container
            // 1350 wide with no scroll bar, 1350 - 210 - 2 = 1138.
            if (panelAllDevices.VerticalScroll.Visible)
            {
                panelAllDevices.Width = 210 + SystemInformation.VerticalScrollBarWidth;
            }
            else
            {
                panelAllDevices.Width = 210;
            }
            splitContainer1.SplitterDistance = splitContainer1.Width - panelAllDevices.Width - splitContainer1.SplitterWidth;
        }

        private void SaveGuiConfiguration()
        {
            BinaryWriter writer = null;
            try
            {
                // File layout: an Int32 tile count, then per tile the node id as one byte and X
                // and Y as Int32. Two tiles make 4 + 2 × 9 = 22 bytes. FileMode.Create replaces
                // any earlier file, and the path is relative to the working directory.
                writer = new BinaryWriter(new FileStream("guiconf.bin", FileMode.Create));
                // The count comes from _devicesInGroup while the records come from the group
                // panel, so the file reads back correctly only while both hold the same tiles.
                writer.Write(_devicesInGroup.Count);

                foreach (var c in panelGroup.Controls)
                {
                    if (c.GetType() == typeof(Device))
                    {
                        var device = ((Device)c);
                        var dnodeId = device.DeviceCore.NodeId;
                        var x = device.Location.X;
                        var y = device.Location.Y;
                        writer.Write(dnodeId);
                        writer.Write(x);
                        writer.Write(y);
                    }
                }

                writer.Close();
            }
            catch (Exception)
            {
                // Any failure while writing is reported once and otherwise ignored; the finally
                // block closes whatever was opened.
                MessageBox.Show("Cannot save GUI configuration file", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        private void LoadGuiConfiguration()
        {
            BinaryReader reader = null;
            try
            {
                // Reads the layout SaveGuiConfiguration writes. A missing or short file, or a
                // saved node with no tile, where control is null and the next line throws, all end
                // in the error message, with tiles placed so far staying in the group.
                reader = new BinaryReader(File.Open("guiconf.bin", FileMode.Open, FileAccess.Read));
                var count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var deviceNodeId = reader.ReadByte();
                    var x = reader.ReadInt32();
                    var y = reader.ReadInt32();
                    var control = FoundDeviceControlByNodeId(deviceNodeId);
                    // Saved positions are clamped to the current panel size but not re-centred.
                    control.Location = GetCorrectControlLocation(new Point(x, y), control, false);
                    // Called before the tile joins _devicesInGroup, for the same reason as in the
                    // drop handler. A declined prompt leaves the tile in the list.
                    if (AddDeviceToGroup(control.DeviceCore.NodeId, 2))
                    {
                        panelGroup.Controls.Add(control);
                        _devicesInGroup.Add(control);
                        panelAllDevices.Controls.Remove(control);
                    }
                    ReorganizePanelAllDevices();
                }
                reader.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot load GUI configuration file", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }    

        private void toolStripMenuItemDeviceAdd_Click(object sender, EventArgs e)
        {
            // The waiting screen is shown without blocking, and the controller call runs on a
            // worker thread so the UI stays responsive; the result comes back through
            // AddDeviceFinal.
            _waitingScreen = new WaitingScreen(WaitingScreen.WaitingScreenType.AddDevice);
            _waitingScreen.FormClosed += WaitingScreenOnFormClosed;
            _waitingScreen.Show();
            _waitingThread = new Thread(AddDevice);
            _waitingThread.Start();
        }

        private void toolStripMenuItemDeviceRemove_Click(object sender, EventArgs e)
        {
            _waitingScreen = new WaitingScreen(WaitingScreen.WaitingScreenType.RemoveDevice);
            _waitingScreen.FormClosed += WaitingScreenOnFormClosed;
            _waitingScreen.Show();
            _waitingThread = new Thread(RemoveDevice);
            _waitingThread.Start();
        }

        private void pictureBoxAllOff_Click(object sender, EventArgs e)
        {
            foreach (var d in panelGroup.Controls.OfType<Device>())
            {
                d.BasicSetOff(null, null);
            }
        }

        private void pictureBoxAllOn_Click(object sender, EventArgs e)
        {
            foreach (var d in panelGroup.Controls.OfType<Device>())
            {
                d.BasicSetOn(null, null);
            }
        }

        private void AddDevice()
        {
            try
            {
                // Blocks until the controller finishes adding; BeginInvoke queues AddDeviceFinal
                // on the UI thread and returns at once.
                byte newNode = ZWaveControllerConnection.Instance.AddNewDevice();
                BeginInvoke(new SynchroAddOrRemoveDevice(AddDeviceFinal), new Object[] {newNode});
            }
            catch (ThreadAbortException)
            {
                // Cancel on the waiting screen aborts this thread, which is no error.
            }
            catch (Exception)
            {
                // Node 0 adds no tile; AddDeviceFinal only closes the waiting screen.
                BeginInvoke(new SynchroAddOrRemoveDevice(AddDeviceFinal), new Object[] {(byte)0});
                MessageBox.Show("Error occured during adding the device", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AddDeviceFinal(byte newNode)
        {
            // The waiting screen is disposed first on every path, including the error path's node
            // 0.
            _waitingScreen.Dispose();

            // Only node ids above 1 get a tile. The new tile reads its entry from the connection's
            // device collection and asks for its name before being stacked into the list.
            if (newNode > 1)
            {
                DeviceCore device = ZWaveControllerConnection.Instance.Devices[newNode];

                Device deviceControl = new Device(device);
                deviceControl.GetDeviceName(null, null);

                deviceControl.MouseDown += device_MouseDown;
                AddDeviceToPanelAllDevices(deviceControl);
                ReorganizePanelAllDevices();
            }
        }

        private void RemoveDevice()
        {
            try
            {
                // Blocks until the controller reports the removed node, then hands it to
                // RemoveDeviceFinal on the UI thread.
                byte nodeId = ZWaveControllerConnection.Instance.RemoveDevice();
                BeginInvoke(new SynchroAddOrRemoveDevice(RemoveDeviceFinal), new Object[] { nodeId });
            }
            catch (ThreadAbortException)
            {
                // Cancel on the waiting screen aborts this thread, which is no error.
            }
            catch (Exception)
            {
                BeginInvoke(new SynchroAddOrRemoveDevice(RemoveDeviceFinal), new Object[] { (byte)0 });
                MessageBox.Show("Error occured during removing the device", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RemoveDeviceFinal(byte nodeID)
        {
            _waitingScreen.Dispose();

            if (nodeID > 1)
            {
                // The tile may be in either panel. Its parent is read before the association
                // removes, and the result of RemoveDeviceFromGroup is not checked, so the tile is
                // removed even when the prompt is answered No.
                var deviceControl = FoundDeviceControlByNodeId(nodeID);
                var parent = deviceControl.Parent;
                RemoveDeviceFromGroup(nodeID, 2);
                parent.Controls.Remove(deviceControl);
                _devicesInGroup.Remove(deviceControl);
                ReorganizePanelAllDevices();
            }
        }

        private void WaitingScreenOnFormClosed(Object sender, FormClosedEventArgs formClosedEventArgs)
        {
            // Runs whenever the waiting screen closes; any result other than OK repeats the
            // matching controller call on the UI thread and aborts the worker, whose
            // ThreadAbortException handler ends it quietly.
            if (_waitingScreen.DialogResult != DialogResult.OK)
            {
                switch (_waitingScreen.Type)
                {
                    case WaitingScreen.WaitingScreenType.AddDevice:
                        ZWaveControllerConnection.Instance.AddNewDevice();
                        break;
                    case WaitingScreen.WaitingScreenType.RemoveDevice:
                        ZWaveControllerConnection.Instance.RemoveDevice();
                        break;
                }

                _waitingThread.Abort();
            }
        }

        #endregion

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens Help.html from the working directory with the program the system associates
            // with it.
            Process.Start("Help.html");
        }
    }
}
