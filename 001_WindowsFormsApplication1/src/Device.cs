/*
 * Shows one Z-Wave node as a 200 by 200 WinForms tile, with an image panel on top and a name strip
 * below; docking stacks the two panels so their 160 and 40 pixel heights fill the tile exactly.
 * The tile is built around a DeviceCore. Its NodeId addresses every command sent through the
 * shared ZWaveControllerConnection, and its NameChanged event refreshes the label. On creation the
 * tile sends the node a request, and its context menu sends on and off payloads. A mouse press on
 * either child panel is raised again as the tile's own MouseDown.
 */
using System.Drawing;
using System.Windows.Forms;
using Zensys.ZWave.Events;
using ZWaveController;
using ZWaveController.Properties;
using System;

namespace WindowsFormsApplication1
{
    internal class Device : Control
    {
        private TopPanel topPanel;
        private BottomPanel bottomPanel;
        private Color borderColor;

        /// <summary>
        /// Supplies the node id for every SendData call and the name shown in the label; the tile
        /// subscribes to its NameChanged event for as long as the tile exists.
        /// </summary>
        private DeviceCore deviceCore;

        public DeviceCore DeviceCore
        {
            get { return deviceCore; }
        }

        private ZWaveControllerConnection zWaveController;

        public Device(DeviceType deviceType, DeviceCore deviceCore, ZWaveControllerConnection zWaveController)
        {
            this.deviceCore = deviceCore;
            this.deviceCore.NameChanged += DeviceCoreOnNameChanged;
            this.zWaveController = zWaveController;
            ContextMenuStrip = CreateContextMenuStip();
            Width = 200;
            Height = 200;
            Cursor = Cursors.Hand;
            // creating the child controls
            topPanel = new TopPanel();
            // Both panels forward MouseDown to the tile because together they cover its whole area
            // (160 + 40 pixels of height), so the tile itself would otherwise never see a press.
            topPanel.MouseDown += BottomPanelOnMouseDown;
            topPanel.BackgroundImage = GetDeviceImage(deviceType, deviceCore.DeviceName);
            Controls.Add(topPanel);

            // Creates the bottom panel
            bottomPanel = new BottomPanel(deviceCore.DeviceName, deviceCore.NodeId);
            bottomPanel.MouseDown += BottomPanelOnMouseDown;
            Controls.Add(bottomPanel);
            // Sends a request with class byte 0x72 and command 0x04; a reply with class 0x72 and
            // command 0x05 is what DeviceCore.ReceiveData parses into the name that
            // DeviceCoreOnNameChanged then shows.
            zWaveController.SendData(deviceCore.NodeId, new byte[] { 0x72, 0x04 });
        }

        private void DeviceCoreOnNameChanged(object sender, EventArgs eventArgs)
        {
            // Copies the full name without the 25-character truncation that the BottomPanel
            // constructor applies, and the tooltip keeps showing the name given at construction.
            bottomPanel.LabelDeviceName.Text = deviceCore.DeviceName;
        }

        /// <summary>
        /// Every branch returns Resources.Lightbulb and deviceName is not read, so each device type
        /// gets the same icon.
        /// </summary>
        private Bitmap GetDeviceImage(DeviceType deviceType, string deviceName)
        {
            switch ((deviceType))
            {
                case DeviceType.Light:
                    return Resources.Lightbulb;
                case DeviceType.PowerPlug:
                    return Resources.Lightbulb;
                case DeviceType.Switch:
                    return Resources.Lightbulb;
                case DeviceType.DalnorioDevice:
                    return Resources.Lightbulb;
                default:
                    return Resources.Lightbulb;
            }
        }

        /**
         * Creates menu items for context menu
         */

        private ContextMenuStrip CreateContextMenuStip()
        {
            // Each item's Click sends a payload to this tile's node through the shared connection.
            var contextMenu = new ContextMenuStrip();

            var menuItem1 = new ToolStripMenuItem("BASIC ON");
            menuItem1.Click += BasicSetOn;
            contextMenu.Items.Add(menuItem1);

            var menuItem2 = new ToolStripMenuItem("BASIC OFF");
            menuItem2.Click += BasicSetOff;
            contextMenu.Items.Add(menuItem2);

            return contextMenu;
        }

        private void BasicSetOn(object sender, EventArgs e)
        {
            // The on item sends 0x20, 0x01, 0xFF; the off item differs only in its last byte,
            // 0x00.
            zWaveController.SendData(deviceCore.NodeId, new byte[] { 0x20, 0x01, 0xFF });
        }

        private void BasicSetOff(object sender, EventArgs e)
        {
            zWaveController.SendData(deviceCore.NodeId, new byte[] { 0x20, 0x01, 0x00 });
        }

        // delegate for DataReceiveNoSync
        private delegate void NoSyncHandler(byte commandClassKey, byte commandKey, byte[] data);

        public void DataReceiveNoSync(byte commandClassKey, byte commandKey, byte[] data)
        {
            // When called from a thread other than the one that owns the control, the call is
            // queued onto the UI thread with the same arguments and returns at once; the method
            // then runs again there, where InvokeRequired is false.
            if (InvokeRequired)
                BeginInvoke(new NoSyncHandler(DataReceiveNoSync), new object[] { commandClassKey, commandKey, data });
            else
            {
            }
        }

        /// <summary>
        /// Shared by both panels, it passes the child's event args on unchanged, so coordinates
        /// stay relative to the panel: a press 10 pixels down in the bottom panel arrives as y 10,
        /// not 170.
        /// </summary>
        private void BottomPanelOnMouseDown(object sender, MouseEventArgs mouseEventArgs)
        {
            OnMouseDown(mouseEventArgs);
        }

        protected override void OnMouseDown(MouseEventArgs data)
        {
            base.OnMouseDown(data);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        // panel used for icon display

        private class TopPanel : Panel
        {
            public TopPanel()
            {
                // Docked to the top at height 160, it takes the upper part of the tile, and the
                // bottom panel's 40 pixels fill the rest.
                Dock = DockStyle.Top;
                Height = 160;
                BackgroundImageLayout = ImageLayout.Center;
                BackColor = Color.FromArgb(46, 46, 46);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (var pen = new Pen(Color.White, 2))
                {
                    // Draws 2-pixel white lines along the top, left and right edges; x values 1
                    // and 199 assume the tile's fixed 200-pixel width.
                    e.Graphics.DrawLine(pen, 0, 1, 200, 1);
                    e.Graphics.DrawLine(pen, 1, 0, 1, 160);
                    e.Graphics.DrawLine(pen, 199, 0, 199, 160);
                }
            }
        }
        // panel used for the devices name display

        private class BottomPanel : Panel
        {
            private Label labelDeviceName;
            public Label LabelDeviceName
            {
                get { return labelDeviceName; }
                set { labelDeviceName = value; }
            }

            public BottomPanel(string labelText, byte nodeId)
            {
                BackColor = Color.Transparent;
                Dock = DockStyle.Bottom;
                Height = 40;
                var labelText2 = labelText;

                // A name longer than 25 characters is cut: a 30-character name shows its first 25
                // characters plus "...", 28 characters in all.
                if (labelText2.Length > 25)
                { 
                    labelText2 = labelText2.Substring(0, 25) + "...";
                }

                labelDeviceName = new Label();
                labelDeviceName.ForeColor = Color.White;
                labelDeviceName.Text = labelText2;
                labelDeviceName.Font = new Font("Segoe UI", 9);
                labelDeviceName.TextAlign = ContentAlignment.MiddleCenter;
                labelDeviceName.AutoSize = false;
                // At 196 by 38 pixels placed at x 2, the label leaves uncovered the 2-pixel side
                // and bottom borders that OnPaint draws.
                labelDeviceName.Width = 196;
                labelDeviceName.Height = 38;
                labelDeviceName.Location = new Point(2, 0);
                // Tooltip shows longer version of label in case it is cutted off
                var tooltip = new ToolTip();
                // Shows the untruncated name followed by the node id; a name of Kitchen with node
                // 5 gives "Kitchen 5".
                tooltip.SetToolTip(labelDeviceName, labelText +" " + nodeId.ToString());

                Controls.Add(labelDeviceName);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (var pen = new Pen(Color.White, 2))
                {
                    e.Graphics.DrawLine(pen, 1, 0, 1, 40);
                    e.Graphics.DrawLine(pen, 199, 0, 199, 40);
                    e.Graphics.DrawLine(pen, 0, 39, 200, 39);
                }
                // The fill spans x 2 to 198 and y 0 to 38, so it stays inside the lines drawn at x
                // 1, x 199 and y 39, whose 2-pixel pens cover 0–2, 198–200 and 38–40.
                using (var brush = new SolidBrush(Color.FromArgb(0x04, 0x84, 0xef)))
                    e.Graphics.FillRectangle(brush, 2, 0, 196, 38);
            }
        }
    }
}
