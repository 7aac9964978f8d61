namespace ZWaveController.GUI
{
    partial class DeviceInfoWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInfoWindow));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelDeviceSpecificClassValue = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelNodeIdValue = new System.Windows.Forms.Label();
            this.labelDeviceGenericClassValue = new System.Windows.Forms.Label();
            this.labelNodeId = new System.Windows.Forms.Label();
            this.labelDeviceGenericClass = new System.Windows.Forms.Label();
            this.timerDeviceCheck = new System.Windows.Forms.Timer(this.components);
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(0, 116);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 325);
            this.panel1.TabIndex = 9;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.labelDeviceSpecificClassValue);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.labelNodeIdValue);
            this.panel2.Controls.Add(this.labelDeviceGenericClassValue);
            this.panel2.Controls.Add(this.labelNodeId);
            this.panel2.Controls.Add(this.labelDeviceGenericClass);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.ForeColor = System.Drawing.Color.White;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(784, 116);
            this.panel2.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(13, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 20);
            this.label1.TabIndex = 16;
            this.label1.Text = "Device information";
            // 
            // labelDeviceSpecificClassValue
            // 
            this.labelDeviceSpecificClassValue.AutoSize = true;
            this.labelDeviceSpecificClassValue.Location = new System.Drawing.Point(178, 58);
            this.labelDeviceSpecificClassValue.Name = "labelDeviceSpecificClassValue";
            this.labelDeviceSpecificClassValue.Size = new System.Drawing.Size(36, 20);
            this.labelDeviceSpecificClassValue.TabIndex = 15;
            this.labelDeviceSpecificClassValue.Text = "N/A";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(146, 20);
            this.label3.TabIndex = 14;
            this.label3.Text = "Device specific class:";
            // 
            // labelNodeIdValue
            // 
            this.labelNodeIdValue.AutoSize = true;
            this.labelNodeIdValue.Location = new System.Drawing.Point(178, 78);
            this.labelNodeIdValue.Name = "labelNodeIdValue";
            this.labelNodeIdValue.Size = new System.Drawing.Size(36, 20);
            this.labelNodeIdValue.TabIndex = 13;
            this.labelNodeIdValue.Text = "N/A";
            // 
            // labelDeviceGenericClassValue
            // 
            this.labelDeviceGenericClassValue.AutoSize = true;
            this.labelDeviceGenericClassValue.Location = new System.Drawing.Point(178, 38);
            this.labelDeviceGenericClassValue.Name = "labelDeviceGenericClassValue";
            this.labelDeviceGenericClassValue.Size = new System.Drawing.Size(36, 20);
            this.labelDeviceGenericClassValue.TabIndex = 12;
            this.labelDeviceGenericClassValue.Text = "N/A";
            // 
            // labelNodeId
            // 
            this.labelNodeId.AutoSize = true;
            this.labelNodeId.Location = new System.Drawing.Point(12, 78);
            this.labelNodeId.Name = "labelNodeId";
            this.labelNodeId.Size = new System.Drawing.Size(68, 20);
            this.labelNodeId.TabIndex = 11;
            this.labelNodeId.Text = "Node ID:";
            // 
            // labelDeviceGenericClass
            // 
            this.labelDeviceGenericClass.AutoSize = true;
            this.labelDeviceGenericClass.Location = new System.Drawing.Point(12, 38);
            this.labelDeviceGenericClass.Name = "labelDeviceGenericClass";
            this.labelDeviceGenericClass.Size = new System.Drawing.Size(145, 20);
            this.labelDeviceGenericClass.TabIndex = 10;
            this.labelDeviceGenericClass.Text = "Device generic class:";
            // 
            // timerDeviceCheck
            // 
            this.timerDeviceCheck.Tick += new System.EventHandler(this.timerDeviceCheck_Tick);
            // 
            // DeviceInfoWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 441);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.Name = "DeviceInfoWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DeviceInfoWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceInfoWindow_FormClosing);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labelDeviceSpecificClassValue;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelNodeIdValue;
        private System.Windows.Forms.Label labelDeviceGenericClassValue;
        private System.Windows.Forms.Label labelNodeId;
        private System.Windows.Forms.Label labelDeviceGenericClass;
        private System.Windows.Forms.Timer timerDeviceCheck;
        private System.Windows.Forms.Label label1;
    }
}
