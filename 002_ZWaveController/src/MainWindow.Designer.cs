namespace ZWaveController
{
    partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeviceAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeviceRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxAllOn = new System.Windows.Forms.PictureBox();
            this.pictureBoxAllOff = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panelGroup = new System.Windows.Forms.Panel();
            this.panelAllDevices = new System.Windows.Forms.Panel();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllOn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDevice,
            this.toolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1350, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItemDevice
            // 
            this.toolStripMenuItemDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDeviceAdd,
            this.toolStripMenuItemDeviceRemove});
            this.toolStripMenuItemDevice.Name = "toolStripMenuItemDevice";
            this.toolStripMenuItemDevice.Size = new System.Drawing.Size(54, 20);
            this.toolStripMenuItemDevice.Text = "Device";
            // 
            // toolStripMenuItemDeviceAdd
            // 
            this.toolStripMenuItemDeviceAdd.Name = "toolStripMenuItemDeviceAdd";
            this.toolStripMenuItemDeviceAdd.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemDeviceAdd.Text = "Add device";
            this.toolStripMenuItemDeviceAdd.Click += new System.EventHandler(this.toolStripMenuItemDeviceAdd_Click);
            // 
            // toolStripMenuItemDeviceRemove
            // 
            this.toolStripMenuItemDeviceRemove.Name = "toolStripMenuItemDeviceRemove";
            this.toolStripMenuItemDeviceRemove.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemDeviceRemove.Text = "Remove device";
            this.toolStripMenuItemDeviceRemove.Click += new System.EventHandler(this.toolStripMenuItemDeviceRemove_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(44, 20);
            this.toolStripMenuItem1.Text = "Help";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // pictureBoxAllOn
            // 
            this.pictureBoxAllOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxAllOn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxAllOn.Image = global::ZWaveController.Properties.Resources.bulb_on;
            this.pictureBoxAllOn.Location = new System.Drawing.Point(1088, 11);
            this.pictureBoxAllOn.Name = "pictureBoxAllOn";
            this.pictureBoxAllOn.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxAllOn.TabIndex = 6;
            this.pictureBoxAllOn.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxAllOn, "Switch ON all devices");
            this.pictureBoxAllOn.Click += new System.EventHandler(this.pictureBoxAllOn_Click);
            // 
            // pictureBoxAllOff
            // 
            this.pictureBoxAllOff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxAllOff.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxAllOff.Image = global::ZWaveController.Properties.Resources.bulb_off;
            this.pictureBoxAllOff.Location = new System.Drawing.Point(1088, 65);
            this.pictureBoxAllOff.Name = "pictureBoxAllOff";
            this.pictureBoxAllOff.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxAllOff.TabIndex = 7;
            this.pictureBoxAllOff.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxAllOff, "Switch OFF all devices");
            this.pictureBoxAllOff.Click += new System.EventHandler(this.pictureBoxAllOff_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panelGroup);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelAllDevices);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(1350, 709);
            this.splitContainer1.SplitterDistance = 1146;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 6;
            // 
            // panelGroup
            // 
            this.panelGroup.AllowDrop = true;
            this.panelGroup.AutoScroll = true;
            this.panelGroup.BackColor = System.Drawing.Color.DimGray;
            this.panelGroup.Controls.Add(this.pictureBoxAllOff);
            this.panelGroup.Controls.Add(this.pictureBoxAllOn);
            this.panelGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGroup.Location = new System.Drawing.Point(0, 0);
            this.panelGroup.Margin = new System.Windows.Forms.Padding(0);
            this.panelGroup.Name = "panelGroup";
            this.panelGroup.Padding = new System.Windows.Forms.Padding(7, 8, 7, 8);
            this.panelGroup.Size = new System.Drawing.Size(1146, 709);
            this.panelGroup.TabIndex = 4;
            this.panelGroup.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelGroup_DragDrop);
            this.panelGroup.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelGroup_DragEnter);
            // 
            // panelAllDevices
            // 
            this.panelAllDevices.AllowDrop = true;
            this.panelAllDevices.AutoScroll = true;
            this.panelAllDevices.BackColor = System.Drawing.Color.LightGray;
            this.panelAllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAllDevices.Location = new System.Drawing.Point(0, 0);
            this.panelAllDevices.Margin = new System.Windows.Forms.Padding(0);
            this.panelAllDevices.Name = "panelAllDevices";
            this.panelAllDevices.Size = new System.Drawing.Size(202, 709);
            this.panelAllDevices.TabIndex = 2;
            this.panelAllDevices.ClientSizeChanged += new System.EventHandler(this.panelAllDevices_ClientSizeChanged);
            this.panelAllDevices.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelAllDevices_DragDrop);
            this.panelAllDevices.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelAllDevices_DragEnter);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1350, 733);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "MainWindow";
            this.Text = "Z-Wave Controller";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllOn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllOff)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDevice;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeviceAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeviceRemove;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panelGroup;
        private System.Windows.Forms.PictureBox pictureBoxAllOn;
        private System.Windows.Forms.Panel panelAllDevices;
        private System.Windows.Forms.PictureBox pictureBoxAllOff;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    }
}
