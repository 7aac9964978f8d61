/*
 * Shows one Z-Wave node's classes and node ID and lets the user read and write its configuration
 * parameters. When a parameter description exists for the device, the constructor builds one row
 * per parameter, each with a label, an editor named by the parameter index, and Set and Default
 * buttons, and then asks the node for each current value. Otherwise it shows one free-form panel
 * that works for any parameter number. Replies arrive through the device's ParameterValueReceived
 * event and are matched back to an editor by that index name. A timer enables the parameter area
 * only while the device reports that it is responding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Panel = System.Windows.Forms.Panel;

namespace ZWaveController.GUI
{
    public partial class DeviceInfoWindow : Form
    {
        /// <summary>
        /// Parameter descriptions keyed by index. This is null when GetParams has none for the
        /// device id, which switches the window to the free-form panel and to message-box replies.
        /// </summary>
        private readonly Dictionary<byte, DeviceInfoUtils.Parameter> _parameters;

        private readonly DeviceCore _deviceCore;

        public DeviceInfoWindow(DeviceCore deviceCore)
        {
            InitializeComponent();

            // Requests manufacturer data as soon as the window opens; no reply to it is handled in
            // this window.
            ZWaveControllerConnection.Instance.SendManufacturerSpecificGet(deviceCore.NodeId);

            _deviceCore = deviceCore;

            // In demo mode the device is marked as responding, so the first timer tick enables the
            // parameter area.
            if(ZWaveControllerConnection.Instance.DemoMode)
                deviceCore.IsResponding = true;

            // No Interval is set, so the WinForms timer uses its default of 100 ms between ticks.
            timerDeviceCheck.Start();
            Text = deviceCore.DeviceName;

            _parameters = DeviceInfoUtils.Instance.GetParams(deviceCore.DeviceId);

            // Subscribed before LoadParameters sends its Get requests, so their replies reach the
            // handler. FormClosing removes the subscription again.
            _deviceCore.ParameterValueReceived += DeviceCoreOnParameterValueReceived;

            labelDeviceGenericClassValue.Text = deviceCore.GenericClass;
            labelNodeIdValue.Text = deviceCore.NodeId.ToString();
            labelDeviceSpecificClassValue.Text = deviceCore.SpecificClass;

            if (_parameters != null)
            {
                LoadParameters();
            }
            else
            {
                // With no description, a single free-form panel lets the user address any
                // parameter by number.
                panel1.Controls.Add(new SingleParameterPanel(new Point(12, 12), new Size(panel1.Width, 200), _deviceCore));
            }
        }

        private void LoadParameters()
        {
            // Each row is 40 pixels high and placed 41 pixels below the previous one, so rows
            // start at y = 12, 53, 94 and so on.
            int y = 12;
            foreach (DeviceInfoUtils.Parameter parameter in _parameters.Values)
            {
                Control control;
                // A "list" parameter gets a drop-down of named values. Every other type gets a
                // number box bounded by the description's Min and Max and starting at its default.
                if (parameter.Type == "list")
                {
                    // The control's name is the parameter index as text. Set, Default and the
                    // reply handler all find the editor by that name. DropDownList limits the user
                    // to the listed items.
                    ComboBox comboBox = new ComboBox
                    {
                        Name = parameter.Index.ToString(),
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        Dock = DockStyle.Fill
                    };
                    foreach (Tuple<string, byte> parameterListItem in parameter.Items)
                    {
                        ComboBoxParameterItem comboBoxParameterItem = new ComboBoxParameterItem(parameterListItem.Item1, parameterListItem.Item2);
                        comboBox.Items.Add(comboBoxParameterItem);
                    }
                    control = comboBox;
                }
                else
                {
                    control = new NumericUpDown
                    {
                        Name = parameter.Index.ToString(),
                        Minimum = parameter.Min,
                        Maximum = parameter.Max,
                        Value = parameter.DefaultValue
                    };
                }
                // The width is reduced by 12 to make up for the 12-pixel left margin.
                panel1.Controls.Add(new ParameterPanel(new Point(12, y), new Size(panel1.Width - 12, 40), control, _deviceCore, parameter));

                y += 41;
                // Asks the node for this parameter's current value; the reply replaces the default
                // shown in the editor.
                ZWaveControllerConnection.Instance.SendConfigurationGet(_deviceCore.NodeId, parameter.Index);
            }
            
        }

        /// <summary>
        /// One parameter row split into three equal columns: label, editor and buttons. It keeps
        /// the device and the description so its buttons can send without going through the window.
        /// </summary>
        class ParameterPanel : Panel
        {
            private readonly DeviceCore _deviceCore;
            private readonly DeviceInfoUtils.Parameter _parameter;

            public ParameterPanel(Point location, Size size, Control controlMiddle, DeviceCore deviceCore,
                DeviceInfoUtils.Parameter parameter)
            {
                Location = location;
                // The vertical scroll bar width is subtracted so rows still fit when panel1
                // scrolls. For example, 772 minus a 17-pixel scroll bar gives 755, so each third
                // is 251 pixels wide.
                Width = size.Width - SystemInformation.VerticalScrollBarWidth;
                Height = size.Height;
                _deviceCore = deviceCore;
                _parameter = parameter;

                Panel panelLeft = new Panel();
                panelLeft.Size = new Size(Width/3, Height);
                // The label is 20 pixels narrower than its column, which leaves a gap before the
                // editor.
                panelLeft.Controls.Add(new System.Windows.Forms.Label
                {
                    Text = parameter.Label,
                    Width = panelLeft.Width - 20,
                    Height = panelLeft.Height
                });
                panelLeft.Dock = DockStyle.Left;
                Controls.Add(panelLeft);

                Panel panelMiddle = new Panel();
                panelMiddle.Size = new Size(Width / 3, Height);
                // The middle and right columns are placed by hand one pixel past the previous
                // column, while the left column is docked.
                panelMiddle.Location = new Point(panelLeft.Width + 1, 0);
                panelMiddle.Controls.Add(controlMiddle);
                Controls.Add(panelMiddle);

                Panel panelRight = new Panel();
                panelRight.Size = new Size(Width / 3, Height);
                panelRight.Location = new Point(panelLeft.Width + panelMiddle.Width + 1, 0);

                Button setButton = new Button();
                // The two 100-pixel buttons sit at Left 30 and 135, with a 5-pixel gap between
                // them.
                setButton.Left = 30;
                setButton.Text = "Set";
                setButton.AutoSize = false;
                setButton.Width = 100;
                setButton.Height = 30;
                setButton.Click += SetButtonOnClick;
                panelRight.Controls.Add(setButton);

                Button defaultButton = new Button();
                defaultButton.Left = 135;
                defaultButton.Text = "Default";
                defaultButton.AutoSize = false;
                defaultButton.Width = 100;
                defaultButton.Height = 30;
                defaultButton.Click += DefaultButtonOnClick;
                panelRight.Controls.Add(defaultButton);

                Controls.Add(panelRight);
            }

            /// <summary>
            /// Sends the description's default value and then shows it in the editor. The default
            /// is cast to short for "short" parameters and to byte for every other type, which
            /// picks the matching SendConfigurationSet overload.
            /// </summary>
            private void DefaultButtonOnClick(object sender, EventArgs eventArgs)
            {
                // Parent is panel1. A recursive search by the index name finds this row's editor,
                // so a control with that name must exist.
                Control control = Parent.Controls.Find(_parameter.Index.ToString(), true).First();

                if (_parameter.Type == "short")
                {
                    short value = (short)_parameter.DefaultValue;
                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, _parameter.Index, value);
                }
                else
                {
                    byte value = (byte)_parameter.DefaultValue;
                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, _parameter.Index, value);
                }

                if (control.GetType() == typeof (ComboBox))
                {
                    ComboBox comboBox = (ComboBox) control;
                    foreach (ComboBoxParameterItem item in comboBox.Items)
                    {
                        // Selects the item whose Value equals the default. If no item matches, the
                        // previous selection stays.
                        if (item.Value != _parameter.DefaultValue) continue;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
                else
                {
                    control.Text = _parameter.DefaultValue.ToString();
                }
            }

            /// <summary>
            /// Reads the editor and sends its value. A "short" parameter is parsed from the text.
            /// Every other type, including "list", is sent as one byte, taken from the selected
            /// item's Value or parsed from the number box text.
            /// </summary>
            private void SetButtonOnClick(object sender, EventArgs eventArgs)
            {

                Control control = Parent.Controls.Find(_parameter.Index.ToString(), true).First();

                if (_parameter.Type == "short")
                {
                    short value = short.Parse(control.Text);
                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, _parameter.Index, value);
                }
                else
                {
                    byte value;
                    if (control.GetType() == typeof (ComboBox))
                    {
                        ComboBox comboBox = (ComboBox) control;
                        ComboBoxParameterItem item = (ComboBoxParameterItem) comboBox.SelectedItem;
                        value = item.Value;
                    }
                    else
                    {
                        value = byte.Parse(control.Text);
                    }

                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, _parameter.Index, value);
                }
            }
        }

        /// <summary>
        /// Pairs a display text with the byte that is sent. ToString returns Text, which is what
        /// the ComboBox displays.
        /// </summary>
        class ComboBoxParameterItem
        {
            public string Text { get; set; }

            public byte Value { get; set; }

            public ComboBoxParameterItem(string text, byte value)
            {
                Text = text;
                Value = value;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Free-form editor used when the device has no description. The user picks a parameter
        /// number, a byte or short type and a value, then sends Set or Get.
        /// </summary>
        class SingleParameterPanel : Panel
        {
            private readonly DeviceCore _deviceCore;
            private readonly ComboBox _comboBoxTypes; 
            private readonly NumericUpDown _numericUpDownParameterNr;
            private readonly NumericUpDown _numericUpDownValue; 

            public SingleParameterPanel(Point location, Size size, DeviceCore deviceCore)
            {
                Location = location;
                Width = size.Width - SystemInformation.VerticalScrollBarWidth;
                Height = size.Height;
                _deviceCore = deviceCore;

                _numericUpDownParameterNr = new NumericUpDown();
                _comboBoxTypes = new ComboBox();
                _numericUpDownValue = new NumericUpDown();

                Controls.Add(new System.Windows.Forms.Label
                {
                    Location = new Point(0, 0),
                    Text = "Parameter Nr.",
                    AutoSize = true
                });

                _numericUpDownParameterNr.Location = new Point(150, 0);
                // Parameter numbers start at 1, and the NumericUpDown default Maximum of 100 is
                // the upper limit.
                _numericUpDownParameterNr.Minimum = 1;
                _numericUpDownParameterNr.Value = 1;
                Controls.Add(_numericUpDownParameterNr);

                Controls.Add(new System.Windows.Forms.Label
               {
                   Location = new Point(0, 40),
                   Text = "Parameter Type",
                   AutoSize = true
               });

                // The handler is attached before SelectedIndex = 0, so that selection already runs
                // it and sets the value Maximum to 255 from the start.
                _comboBoxTypes.SelectedIndexChanged += ComboBoxTypesOnSelectedIndexChanged;
                _comboBoxTypes.Location = new Point(150, 40);
                _comboBoxTypes.DropDownStyle = ComboBoxStyle.DropDownList;
                _comboBoxTypes.Items.Add("byte");
                _comboBoxTypes.Items.Add("short");
                _comboBoxTypes.SelectedIndex = 0;
                Controls.Add(_comboBoxTypes);

                Controls.Add(new System.Windows.Forms.Label
                {
                    Location = new Point(0, 80),
                    Text = "Value",
                    AutoSize = true
                });

                _numericUpDownValue.Name = "ParameterValue";
                _numericUpDownValue.Location = new Point(150, 80);
                _numericUpDownValue.Minimum = 0;
                Controls.Add(_numericUpDownValue);

                
                Button setButton = new Button();
                setButton.Location = new Point(0, 120);
                setButton.Text = "Set";
                setButton.Width = 100;
                setButton.Height = 40;
                setButton.AutoSize = false;
                setButton.Click += SetButtonOnClick;
                Controls.Add(setButton);

                Button getButton = new Button();
                getButton.Location = new Point(105, 120);
                getButton.Text = "Get";
                getButton.Width = 100;
                getButton.Height = 40;
                getButton.AutoSize = false;
                getButton.Click += GetButtonOnClick;
                Controls.Add(getButton);
            }

            private void GetButtonOnClick(object sender, EventArgs eventArgs)
            {
                // The reply is shown as a message box by DeviceCoreOnParameterValueReceived,
                // because _parameters is null in this mode.
                ZWaveControllerConnection.Instance.SendConfigurationGet(_deviceCore.NodeId, byte.Parse(_numericUpDownParameterNr.Text));
            }

            private void ComboBoxTypesOnSelectedIndexChanged(object sender, EventArgs eventArgs)
            {
                // The value range follows the type: 0 to 255 for byte and 0 to 65535 for short.
                // Lowering Maximum also lowers a larger Value, so 300 becomes 255 when switching
                // back to byte.
                if (_comboBoxTypes.SelectedItem.Equals("byte"))
                {
                    _numericUpDownValue.Maximum = 255;
                }
                else
                {
                    _numericUpDownValue.Maximum = 65535;
                }
            }

            private void SetButtonOnClick(object sender, EventArgs eventArgs)
            {
                // The same value field is sent as a byte or a short, depending on the chosen type.
                // A short takes the value's two bytes, so 32768 to 65535 go out unchanged.
                if (_comboBoxTypes.SelectedItem.Equals("byte"))
                {
                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, byte.Parse(_numericUpDownParameterNr.Text), byte.Parse(_numericUpDownValue.Text));
                }
                else
                {
                    ZWaveControllerConnection.Instance.SendConfigurationSet(_deviceCore.NodeId, byte.Parse(_numericUpDownParameterNr.Text), (short)ushort.Parse(_numericUpDownValue.Text));
                }
            }
        }

        private void DeviceCoreOnParameterValueReceived(object sender, DeviceCore.ReceivedParameter receivedParameter)
        {
            if (_parameters != null)
            {
                // The reply's parameter number is matched to the row editor by name.
                Control control = panel1.Controls.Find(receivedParameter.ParamNumber.ToString(), true).First();
                if (control.GetType() == typeof (ComboBox))
                {
                    ComboBox comboBox = (ComboBox) control;
                    foreach (ComboBoxParameterItem item in comboBox.Items)
                    {
                        // Selects the item whose Value equals the received value. If no item
                        // matches, the selection stays unchanged.
                        if (item.Value != receivedParameter.Value) continue;
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
                else
                {
                    control.Text = receivedParameter.Value.ToString();
                }
            }
            else
            {
                // In free-form mode there is no row to update, so the value is shown in a box, for
                // example "Parameter Nr. 3 has value 20".
                MessageBox.Show(@"Parameter Nr. " + receivedParameter.ParamNumber + @" has value " + receivedParameter.Value,
                @"Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        private void DeviceInfoWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribing stops the DeviceCore from calling into this closed window.
            _deviceCore.ParameterValueReceived -= DeviceCoreOnParameterValueReceived;
        }

        private void timerDeviceCheck_Tick(object sender, EventArgs e)
        {
            // panel1 is enabled exactly while the device reports that it is responding, and this
            // is re-checked on every tick.
            if (_deviceCore.IsResponding)
            {
                panel1.Enabled = true;
            }
            else
            {
                panel1.Enabled = false;
            }
        }
    }
}
