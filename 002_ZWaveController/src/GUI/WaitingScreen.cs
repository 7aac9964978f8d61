/*
 * Borderless, topmost prompt asking the user to press the button on a device being added or
 * removed; its dialog result tells the caller whether the user cancelled.
 */
using System;
using System.Windows.Forms;

namespace ZWaveController.GUI
{
    public partial class WaitingScreen : Form
    {
        public enum WaitingScreenType
        {
            AddDevice,
            RemoveDevice
        }

        public WaitingScreenType Type { get; set; }

        public WaitingScreen(WaitingScreenType type)
        {
            InitializeComponent();
            // OK is the starting result; only the Cancel button changes it.
            DialogResult = DialogResult.OK;
            Type = type;
            if (type == WaitingScreenType.AddDevice)
            {
                labelMain.Text = @"Press button on the device you want to add";
            }
            if (type == WaitingScreenType.RemoveDevice)
            {
                labelMain.Text = @"Press button on the device you want to remove";
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Marks the wait as cancelled so the caller can tell.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
