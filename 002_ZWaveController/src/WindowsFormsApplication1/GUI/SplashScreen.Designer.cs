namespace WindowsFormsApplication1.GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using ZWaveController;

    public class SplashScreen : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public SplashScreen(MainWindow form, bool demoMode)
        {
            InitializeComponent();

            labelVersion.Text = Application.ProductVersion;
            _demoMode = demoMode;

            if (demoMode)
            {
                form.AddRandomDevices();
            }
            else
            {
                form.AddDevicesFromController();
            }

            _devicesQueue = new Queue<DeviceCore>(ZWaveControllerConnection.Instance.Devices.Values);
            devicesCount = _devicesQueue.Count;

            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_devicesQueue.Count > 0)
            {
                labelStatus.Text = "Initializing device " + (devicesCount - _devicesQueue.Count + 1) + "/" + devicesCount;

                if (_demoMode)
                {
                    var dev = _devicesQueue.Dequeue();
                }
                else
                {
                    var dev = _devicesQueue.Dequeue();

                    if (!_demoMode)
                    {
                       ZWaveControllerConnection.Instance.SendManufacturerSpecificGet(dev.NodeId);
                       ZWaveControllerConnection.Instance.SendBasicGet(dev.NodeId);
                    }
                }

                Application.DoEvents();
            }
            else
            {
                labelStatus.Text = "Getting additional information";

                if (ZWaveControllerConnection.Instance.CommandQueue.Count == 0)
                {
                    timer1.Stop();
                    Close();
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // labelVersion
            // 
            this.labelVersion.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelVersion.ForeColor = System.Drawing.Color.SlateGray;
            this.labelVersion.Location = new System.Drawing.Point(245, 288);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(223, 23);
            this.labelVersion.TabIndex = 3;
            this.labelVersion.Text = "version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ZWaveController.Properties.Resources.logo;
            this.pictureBox1.Location = new System.Drawing.Point(58, 47);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(365, 131);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // labelStatus
            // 
            this.labelStatus.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelStatus.Location = new System.Drawing.Point(12, 288);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(223, 23);
            this.labelStatus.TabIndex = 4;
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(480, 320);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplashScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Z-Wave Controller";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Queue<DeviceCore> _devicesQueue;
        private int devicesCount;
        private bool _demoMode;
        private PictureBox pictureBox1;
        private Timer timer1;
        private Label labelVersion;
        private Label labelStatus;
    }
}
