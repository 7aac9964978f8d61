/*
 * Shows one Z-Wave node as a 200×200 WinForms tile: a dark 160 px top panel with the state label,
 * device image and info icon, above a 40 px orange strip holding the name. DeviceCore's
 * NameChanged and StateChanged events update the labels and the image. A one-second timer enables
 * the right-click menu only while DeviceCore reports IsResponding. Menu items and the public send
 * methods pass DeviceCore.NodeId to the shared ZWaveControllerConnection.Instance. Mouse-downs on
 * either child panel are re-raised as the tile's own MouseDown, so the whole tile acts as one
 * surface.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using ZWaveController.GUI;
using ZWaveController.Properties;
using Timer = System.Timers.Timer;

namespace ZWaveController
{
    internal class Device : Control
    {
        /// <summary>
        /// Has the same signature as DataReceiveNoSync, so BeginInvoke can post that method back
        /// onto the UI thread with its three arguments.
        /// </summary>
        private delegate void NoSyncHandler(byte commandClassKey, byte commandKey, byte[] data);

        public DeviceCore DeviceCore { get; }
        private TopPanel _topPanel;
        private BottomPanel _bottomPanel;

        private Timer checkResponseTimer;

        public Device(DeviceCore deviceCore)
        {
            // Polls the device every 1000 ms. SynchronizingObject hands Elapsed to the tile's UI
            // thread.
            checkResponseTimer = new Timer(1000);
            checkResponseTimer.SynchronizingObject = this;
            checkResponseTimer.Elapsed += CheckResponseTimerOnElapsed;
            checkResponseTimer.Start();

            DoubleBuffered = true;
            DeviceCore = deviceCore;
            DeviceCore.NameChanged += DeviceCoreOnNameChanged;
            DeviceCore.StateChanged += DeviceCoreOnStateChanged;

            // The menu starts disabled. It only becomes usable at the first timer tick that sees
            // IsResponding, up to about a second after construction.
            ContextMenuStrip = CreateContextMenuStip();
            ContextMenuStrip.Enabled = false;

            Width = 200;
            Height = 200;
            Cursor = Cursors.Hand;

            _topPanel = new TopPanel(deviceCore);
            // Both panels share one handler, despite its name, because they cover the whole tile
            // between them.
            _topPanel.MouseDown += BottomPanelOnMouseDown;
            _topPanel.BackgroundImage = Resources.zwave;
            Controls.Add(_topPanel);

            // The 25-character cut in BottomPanel applies only to this initial name.
            // DeviceCoreOnNameChanged later writes the full name into the label.
            _bottomPanel = new BottomPanel(deviceCore.DeviceName, deviceCore.GenericClass, deviceCore.NodeId);
            _bottomPanel.MouseDown += BottomPanelOnMouseDown;
            Controls.Add(_bottomPanel);
        }

        /// <summary>
        /// Only sends the request and returns at once; it does not set DeviceName itself. The
        /// optional sender and e let the same method serve as a menu Click handler or as a direct
        /// call, as with the two Basic methods below.
        /// </summary>
        public void GetDeviceName(Object sender = null, EventArgs e = null)
        {
            ZWaveControllerConnection.Instance.SendManufacturerSpecificGet(DeviceCore.NodeId);
        }

        public void BasicSetOn(Object sender = null, EventArgs e = null)
        {
            ZWaveControllerConnection.Instance.SendBasicOn(DeviceCore.NodeId);
        }

        public void BasicSetOff(Object sender = null, EventArgs e = null)
        {
            ZWaveControllerConnection.Instance.SendBasicOff(DeviceCore.NodeId);
        }

        private void CheckResponseTimerOnElapsed(Object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Runs every tick, so the menu follows the IsResponding flag with at most one second
            // of delay in either direction.
            if (DeviceCore.IsResponding)
            {
                ContextMenuStrip.Enabled = true;
            }
            else
            {
                ContextMenuStrip.Enabled = false;
            }
        }

        private void DeviceCoreOnNameChanged(Object sender, EventArgs eventArgs)
        {
            _bottomPanel.LabelDeviceName.Text = DeviceCore.DeviceName;
            // Only Dalnorio devices get a looked-up picture. Other devices keep the default image.
            if (DeviceCore.IsDalnorioDevice)
            {
                SetDeviceImage(DeviceInfoUtils.Instance.GetDeviceImage(DeviceCore.DeviceId));
            }
        }

        private ContextMenuStrip CreateContextMenuStip()
        {
            var contextMenu = new ContextMenuStrip();

            var basicOnMenuItem = new ToolStripMenuItem("Send BASIC ON");
            basicOnMenuItem.Click += BasicSetOn;
            contextMenu.Items.Add(basicOnMenuItem);

            var basicOffMenuItem = new ToolStripMenuItem("Send BASIC OFF");
            basicOffMenuItem.Click += BasicSetOff;
            contextMenu.Items.Add(basicOffMenuItem);

            contextMenu.Items.Add(new ToolStripSeparator());

            return contextMenu;
        }

        /// <summary>
        /// When called from another thread, it queues itself with the same arguments onto the
        /// tile's UI thread through BeginInvoke and returns without waiting.
        /// </summary>
        public void DataReceiveNoSync(byte commandClassKey, byte commandKey, byte[] data)
        {

            if (InvokeRequired)
            {
                BeginInvoke(new NoSyncHandler(DataReceiveNoSync), commandClassKey, commandKey, data);
            }
        }

        private void DeviceCoreOnStateChanged(Object sender, EventArgs eventArgs)
        {
            _topPanel.LabelDeviceState.Text = DeviceCore.DeviceState;
        }

        private void BottomPanelOnMouseDown(object sender, MouseEventArgs mouseEventArgs)
        {
            // The child's MouseEventArgs is passed on unchanged, so its Location is relative to
            // the panel that was clicked, not to the tile.
            OnMouseDown(mouseEventArgs);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// The top panel uses ImageLayout.Center, so the bitmap is centred at its own size, not
        /// scaled to 200×160.
        /// </summary>
        public void SetDeviceImage(Bitmap image)
        {
            _topPanel.BackgroundImage = image;
        }

        /// <summary>
        /// Its height of 160 plus the bottom panel's 40 fills the 200 px tile exactly.
        /// </summary>
        private class TopPanel : Panel
        {
            private DeviceCore _deviceCore;
            public Label LabelDeviceState { get; set; }

            public TopPanel(DeviceCore deviceCore)
            {
                _deviceCore = deviceCore;
                Dock = DockStyle.Top;
                Height = 160;
                BackgroundImageLayout = ImageLayout.Center;

                BackColor = Color.FromArgb(77, 77, 77);

                LabelDeviceState = new Label();
                LabelDeviceState.Location = new Point(8, 8);
                LabelDeviceState.Text = "";
                LabelDeviceState.ForeColor = Color.White;
                LabelDeviceState.BackColor = Color.Transparent;
                Controls.Add(LabelDeviceState);

                var infoIcon = new Panel();
                infoIcon.Width = 20;
                infoIcon.Height = 20;
                infoIcon.BackgroundImage = Resources.info;
                infoIcon.BackgroundImageLayout = ImageLayout.Stretch;
                // Width is read before the panel is placed in the tile. At a width of 200 this
                // gives x = 200 - 20 - 8 = 172, leaving an 8 px margin on the right.
                infoIcon.Location = new Point(Width - infoIcon.Width - 8, 8);
                infoIcon.Click += POnClick;
                Controls.Add(infoIcon);
            }

            /// <summary>
            /// Each click builds and shows a new non-modal window, so repeated clicks open several
            /// windows at once.
            /// </summary>
            private void POnClick(object sender, EventArgs eventArgs)
            {
                var deviceInfoWindow = new DeviceInfoWindow(_deviceCore);
                deviceInfoWindow.Show();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (var pen = new Pen(Color.White, 2))
                {
                    // The 2 px pen draws the top, left and right edges using fixed tile
                    // coordinates. The bottom stays open so the frame carries on into BottomPanel.
                    e.Graphics.DrawLine(pen, 0, 1, 200, 1);
                    e.Graphics.DrawLine(pen, 1, 0, 1, 160);
                    e.Graphics.DrawLine(pen, 199, 0, 199, 160);
                }
            }
        }

        private class BottomPanel : Panel
        {
            private Label _labelDeviceName;
            public Label LabelDeviceName {
                get { return _labelDeviceName; }
                set { _labelDeviceName = value; }
            }

            public BottomPanel(string labelText, string genericClass, byte nodeId)
            {
                BackColor = Color.Transparent;
                Dock = DockStyle.Bottom;
                Height = 40;

                string labelTextFixed = labelText;
                // For example, a 30-character name becomes its first 25 characters plus "...", 28
                // in all. Names of 25 characters or fewer are kept as they are.
                if (labelTextFixed.Length > 25)
                {
                    labelTextFixed = labelTextFixed.Substring(0, 25) + "...";
                }

                _labelDeviceName = new Label();
                _labelDeviceName.ForeColor = Color.White;
                _labelDeviceName.Text = labelTextFixed;
                _labelDeviceName.Font = new Font("Segoe UI", 10);
                _labelDeviceName.TextAlign = ContentAlignment.MiddleCenter;
                _labelDeviceName.AutoSize = false;
                // At 196×38 placed at (2,0), the label fits inside the 2 px side borders and above
                // the bottom border line.
                _labelDeviceName.Width = 196;
                _labelDeviceName.Height = 38;
                _labelDeviceName.Location = new Point(2, 0);
                Controls.Add(_labelDeviceName);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (var pen = new Pen(Color.White, 2))
                {
                    // These lines continue TopPanel's side borders at x = 1 and x = 199 and close
                    // the frame along the bottom at y = 39.
                    e.Graphics.DrawLine(pen, 1, 0, 1, 40);
                    e.Graphics.DrawLine(pen, 199, 0, 199, 40);
                    e.Graphics.DrawLine(pen, 0, 39, 200, 39);
                }

                // The orange fill covers x 2–197 and y 0–37, inside the border lines. The name
                // label, as a child control, is drawn over it.
                using (var brush = new SolidBrush(Color.FromArgb(240, 125, 0)))
                    e.Graphics.FillRectangle(brush, 2, 0, 196, 38);
            }
        }
    }
}
