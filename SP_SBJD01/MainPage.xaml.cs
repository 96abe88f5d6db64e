/*
 * Runs a WPF test page that talks to a device through one shared CommandHelper.SPSBJD01Cmd object,
 * which builds every request frame and also checks and decodes every reply. Each button handler
 * builds a frame and sends it on the serial port, the TCP client and the TCP server links. Replies
 * from all three links go to OnDataReceive. That method checks the frame, then picks a branch from
 * fixed byte offsets. Each branch updates controls and the system log on the UI thread. Frames
 * that fail the check are logged as errors. The wireless mode selection decides which settings
 * group is visible.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;

namespace SP_SBJD01
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// This one instance both builds outgoing frames and checks and decodes incoming ones, so
        /// request building and reply parsing use the same frame rules and product code.
        /// </summary>
        private CommandHelper.SPSBJD01Cmd cmd = new CommandHelper.SPSBJD01Cmd();
        public MainPage()
        {
            // The break time is set only when a serial port helper already exists at construction.
            // When there is none, the check skips the setting and the page still loads.
            InitializeComponent();
            if (App.SerialPortHelper != null)
                App.SerialPortHelper.BreakTime = 30;
        }      

        /// <summary>
        /// Each of the three transport callbacks passes its bytes to OnDataReceive, so a reply is
        /// handled the same way whichever link it came on; the TCP server's endpoint is not used.
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// Returns the command object's product code, so the code the base page reads matches the
        /// one used by the frames this page builds.
        /// </summary>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        public override void OnPageHide()
        {

        }

        public override void OnPageShow()
        {

        }

        /// <summary>
        /// Checks a reply, then picks a handler by the function code at byte 6 and the port code at
        /// byte 9. For the 0x50, 0x52 and 0x70 function codes it also checks byte 5, which
        /// separates 0x0a frames from 0x0c frames. Combinations that are not listed fall through
        /// with no UI update and no log. Every UI update goes through Dispatcher.Invoke, which runs
        /// the delegate on the WPF UI thread, where controls must be accessed, and blocks the
        /// caller until it finishes.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            var result = cmd.CheckReceiceData(bytes);
            // The check reports through string values. Only the exact string "true" counts as
            // valid; any other value sends the bytes to the error branch below.
            if (result["DataCorrect"] == "true")
            {
                // The offsets are read only after the check passes. Judging by the log text in
                // each branch, 0x50 reads settings, 0x52 queries working status, 0x70 acknowledges
                // writes, 0x56 reads the version, 0x43 reads calibration values and 0x63
                // acknowledges calibration actions.
                byte FuncCode = bytes[6];
                byte PortCode = bytes[9];
                switch (FuncCode)
                {
                    case 0x50:
                        if (PortCode == 0x01&&bytes[5]==0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadWrilessResponse(bytes, "k");
                                // Setting SelectedIndex to a new value raises SelectionChanged. A
                                // successful mode read therefore also switches the visible
                                // RF433/LoRa group through WirelessTB_SelectionChanged.
                                WirelessTB.SelectedIndex = (int)t["k"];
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读无线模式成功！");
                            }));
                        }
                        else if (PortCode == 0x02 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadRF433ParamResponse(bytes, "k","k1");
                                Rf433ConfigCombo.SelectedIndex = (int)t["k"];
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读RF433配置参数成功！");
                            }));
                        }
                        else if (PortCode == 0x03 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadDeviceParamResponse(bytes, "k", "k1");
                                UpperLimitTB.Text = t["k"].ToString();
                                LowerLimitTB.Text = t["k1"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读设备配置参数成功！");
                            }));
                        }
                        else if (PortCode == 0x03 && bytes[5] == 0x0c)
                        {
                            // Port 3 appears twice under 0x50. With byte 5 = 0x0a it carries the
                            // alarm limits; with 0x0c it carries the LoRa channel. This is why
                            // byte 5 has to be tested together with the port code.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                // In 0x0c frames byte 10 is a status byte. Zero means success, and
                                // any other value is appended as a number to the failure log.
                                if(bytes[10]==0)
                                {
                                    var t = cmd.HandleReadLoraRResponse(bytes, "k");
                                    xdLorat.Text = "信道：" + t["k"].ToString();
                                    // The channel number is shown as 410 plus half the channel:
                                    // channel 10 shows 415 and channel 47 shows 433.5.
                                    // Button_Click_15 applies the inverse, so this box can be
                                    // edited and written back.
                                    xdLora.Text = (0.5*t["k"]+410).ToString();
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读lora信道成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读lora信道失败！"+ bytes[10]);
                                }

                            }));
                        }
                        else if (PortCode == 0x0d && bytes[5] == 0x0c)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10] == 0)
                                {
                                    var t = cmd.HandleReadLoraSResponse(bytes, "k");
                                    // The rate value from the device is used directly as the combo
                                    // box index, so the combo's item order must match the device
                                    // numbering. Button_Click_17 sends the index back the same
                                    // way.
                                    xlLora.SelectedIndex = (int)t["k"];
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读lora速率成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读lora速率失败！" + bytes[10]);
                                }
                            }));
                        }
                        break;
                    case 0x52:
                        if (PortCode == 0x01 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadDeviceStatusResponse(bytes, "k", "k1");
                                DeviceStatusTB.Text = t["k"].ToString();
                                // The second value is divided by 100 for display, so a raw 12345
                                // shows as 123.45.
                                RvalueTB.Text = (t["k1"]/100.0).ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"查询静电仪工作状态成功！");
                            }));
                        }
                        break;
                    case 0x70:
                        // The 0x70 replies only acknowledge writes. The 0x0a variants just log
                        // success once function, port and byte 5 match. The 0x0c variants read
                        // success or failure from byte 10.
                        if (PortCode == 0x01 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写无线模式成功！");
                            }));
                        }
                        else if (PortCode == 0x02 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写RF433配置参数成功！");
                            }));
                        }
                        else if (PortCode == 0x03 && bytes[5] == 0x0a)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写设备配置参数成功！");
                            }));
                        }
                        else if (PortCode == 0x01 && bytes[5] == 0x0c)
                        {
                            // In 0x0c acknowledgements, ports 1 and 2 mean saving data and a LoRa
                            // module factory reset. They do not mean the wireless settings those
                            // ports carry in 0x0a frames.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"保存数据成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"保存数据失败！" + bytes[10]);
                                }
                            }));
                        }
                        else if (PortCode == 0x02 && bytes[5] == 0x0c)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"lora模块恢复出厂设置成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"lora模块恢复出厂设置失败！" + bytes[10]);
                                }
                            }));
                        }
                        else if (PortCode == 0x03 && bytes[5] == 0x0c)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写lora信道成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写lora信道失败！" + bytes[10]);
                                }
                            }));
                        }
                        else if (PortCode == 0x0d && bytes[5] == 0x0c)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写lora速率成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写lora速率失败！" + bytes[10]);
                                }
                            }));
                        }
                        break;
                    case 0x56:
                        // Version replies are matched on the port code alone; byte 5 is not
                        // tested.
                        if (PortCode == 0x01)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadVersionResponse(bytes, "k", "k1");
                                Version.Text = t["k"].ToString();
                                Version1.Text = t["k1"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读版本号成功！");
                            }));
                        }
                        break;
                    case 0x43:
                        // The 0x43 branches also leave byte 5 untested and rely only on the port
                        // code.
                        if (PortCode == 0x01)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadXRResponse(bytes, "k");
                                LineResistanceTB.Text = t["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读线阻阻值成功！");
                            }));
                        }
                        else if (PortCode == 0x02)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleRead5RResponse(bytes, "k");
                                Resistor5RTB.Text = t["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读5Ω采样电阻校准实际值成功！");
                            }));
                        }
                        else if (PortCode == 0x03)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleRead100RResponse(bytes, "k");
                                Resistor100RTB.Text = t["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读100Ω采样电阻校准实际值成功！");
                            }));
                        }
                        else if (PortCode == 0x04)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                var t = cmd.HandleReadVFResponse(bytes, "k","k2");
                                // Only a raw 1 shows the "on" text; 0 and any other value show
                                // "off". The three calibration buttons are enabled only when the
                                // value is exactly 0, so a value such as 2 shows "off" but leaves
                                // the buttons disabled.
                                CompensationStatusTB.Text = t["k"] == 1 ? "开启" : "关闭";
                                CompensationButton1.IsEnabled = t["k"] == 0;
                                CompensationButton2.IsEnabled = t["k"] == 0;
                                GetGainButton.IsEnabled = t["k"] == 0;
                                CompensationGainTB.Text = t["k2"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读校补偿增益成功！");
                            }));
                        }
                        else if (PortCode == 0x05)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                // This handler returns a float directly rather than a keyed
                                // result, and the value is shown with the default float
                                // formatting.
                                float t = cmd.HandleReadOffsetResponse(bytes);
                                offsetVlaue.Text = t.ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"读补偿值成功！");
                            }));
                        }
                        break;
                    case 0x63:
                        if (PortCode == 0x01)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"获取线阻阻值成功！");
                            }));
                        }
                        else if (PortCode == 0x02)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"采样5Ω电阻校准成功！");
                            }));
                        }
                        else if (PortCode == 0x03)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"采样100Ω电阻校准成功！");
                            }));
                        }
                        else if (PortCode == 0x04)
                        {

                            // Byte 10 holds the compensation state that was just set. A 0 (off)
                            // re-enables the calibration buttons and a 1 (on) disables them, the
                            // same rule the 0x43 port-4 read applies. Any other value changes
                            // nothing and logs nothing.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (bytes[10]==0)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"关闭补偿成功！");
                                    CompensationButton1.IsEnabled = true;
                                    CompensationButton2.IsEnabled = true;
                                    GetGainButton.IsEnabled = true;
                                }
                                else if (bytes[10] == 1)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"开启补偿成功！");
                                    CompensationButton1.IsEnabled = false;
                                    CompensationButton2.IsEnabled = false;
                                    GetGainButton.IsEnabled = false;
                                }
                            }));
                        }
                        else if (PortCode == 0x05)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, $"写补偿值成功！");
                            }));
                        }
                        break;
                }
            }
            else
            {
                // Rejected data longer than 30 bytes is decoded as GB2312 text and logged whole.
                // Shorter data is logged as hex, then "_", then the checker's reason. For example,
                // a rejected 12-byte frame gives its hex string followed by "_" and the reason
                // text.
                if (bytes.Length > 30)
                {
                    string getStr = Encoding.GetEncoding("gb2312").GetString(bytes);
                    App.AddSystemLog(LogEntity.LogLevelEnum.ERROR, getStr);
                }
                else
                {
                    string code = CommandHelper.BaseCmd.ByteToHexString(bytes);
                    App.AddSystemLog(LogEntity.LogLevelEnum.ERROR, code + "_" + result["DataNotCorrectReason"]);
                }
            }
        }

        /// <summary>
        /// Each send goes to all three links. The serial and TCP client helpers are skipped when
        /// null, while TcpServerSendData is called every time. This read and the parameter read
        /// below pass a fixed 1 as the second argument, where most other requests pass
        /// App.DeviceTargetAddress.
        /// </summary>
        private void ReadStatusBtn_Click(object sender, RoutedEventArgs e)
        {
            App.SerialPortHelper?.SendData(this.cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
            App.TcpHelper?.SendDataSync(this.cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
            App.TcpServerSendData(this.cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            App.SerialPortHelper?.SendData(this.cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
            App.TcpHelper?.SendDataSync(this.cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
            App.TcpServerSendData(this.cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            UInt32 upperLimit=0;
            UInt32 lowerLimit=0;
            // tryParse takes the text box and a message and fills the value by ref. Both limits
            // must parse before anything is sent.
            bool b1 = TestToolMain.Helper.Util.tryParse(UpperLimitTB, "报警上限请输入数字", ref upperLimit);
            bool b2 = TestToolMain.Helper.Util.tryParse(LowerLimitTB, "报警下限请输入数字", ref lowerLimit);
            // A limit above 65535 shows a message and returns before anything is sent.
            if (b1 && (upperLimit < 0 || upperLimit > 65535))
            {
                MessageBox.Show("站号只能 0-65535");
                return;
            }
            if (b2 && (lowerLimit < 0 || lowerLimit > 65535))
            {
                MessageBox.Show("站号只能 0-65535");
                return;
            }
            if (b1 && b2)
            {
                // The builder takes the lower limit before the upper limit, the reverse of the
                // order they are parsed in.
                var cmd = this.cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, lowerLimit, upperLimit);
                App.SerialPortHelper?.SendData(cmd);
                App.TcpHelper?.SendDataSync(cmd);
                App.TcpServerSendData(cmd);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This handler and most of those that follow use the same pattern: build one frame
            // with the local and target addresses, then send the same array on all three links.
            var cmd = this.cmd.GetReadWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The selected index is sent as the mode value, which is the same index the read reply
            // writes back into WirelessTB. With no selection, SelectedIndex is -1 and the
            // unchecked cast gives uint.MaxValue.
            var cmd = this.cmd.GetWriteWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)WirelessTB.SelectedIndex);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }



        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // As with the wireless mode, the RF433 combo index is sent as the value, matching how
            // the read reply sets Rf433ConfigCombo.
            var cmd = this.cmd.GetWriteRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)Rf433ConfigCombo.SelectedIndex);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadVersionCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadXRCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetXRParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetRead5RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetV5RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetRead100RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetV100RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadVFCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            // This handler and the next send the same command builder, with true here and false
            // there.
            var cmd = this.cmd.GetOpenBCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,true);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetOpenBCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, false);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            // The LoRa requests, and the two after the rate write, are built from the local
            // address only; no target address is passed.
            var cmd = this.cmd.GetReadLoraRParamCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            // The value must be a multiple of 0.5 and lie between 410 and 525 inclusive before it
            // is converted to a channel number. Nothing is sent unless parsing succeeded.
            double t = 0;
            bool b1 = TestToolMain.Helper.Util.tryParse(xdLora, "信道请输入数字", ref t);
            if (t % 0.5 != 0)
            {
                MessageBox.Show("信道只能是整数或者.5");
                return;
            }
            if (b1 && (t < 410 || t > 525))
            {
                MessageBox.Show("信道只能 410-525");
                return;
            }
            if (b1)
            {
                // (t - 410) * 2 turns the value into the channel number that the read reply
                // decodes. For example, 433.5 gives 47, 410 gives 0 and 525 gives 230.
                var cmd = this.cmd.GetWriteLoraRCmd(App.DeviceLocalAddress,(uint)((t-410)*2));
                App.SerialPortHelper?.SendData(cmd);
                App.TcpHelper?.SendDataSync(cmd);
                App.TcpServerSendData(cmd);
            }
        }

        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadLoraSParamCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            // The rate combo index is sent as is, mirroring how the rate read sets xlLora. With no
            // selection the cast turns -1 into uint.MaxValue.
            var cmd = this.cmd.GetWriteLoraSCmd(App.DeviceLocalAddress,(uint)xlLora.SelectedIndex);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetRCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetSCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            var cmd = this.cmd.GetReadOffsetParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            double t = 0;
            // double.TryParse uses the current culture, so the decimal separator follows system
            // settings. Text that does not parse sends nothing and shows no message, unlike the
            // limit and channel writes.
            bool b1 = double.TryParse(offsetVlaue.Text,out t);
            if (b1)
            {
                var cmd = this.cmd.GetWriteOffsetParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, t);
                App.SerialPortHelper?.SendData(cmd);
                App.TcpHelper?.SendDataSync(cmd);
                App.TcpServerSendData(cmd);
            }
        }

        /// <summary>
        /// Index 0 hides both groups, 1 shows only the RF433 group and 2 shows only the LoRa group.
        /// Any other index, including -1, leaves visibility unchanged. This also runs when a
        /// wireless-mode read reply sets SelectedIndex.
        /// </summary>
        private void WirelessTB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WirelessTB.SelectedIndex == 0)
            {
                Rf433Group.Visibility = Visibility.Collapsed;
                lora.Visibility = Visibility.Collapsed;
            }
            else if (WirelessTB.SelectedIndex == 1)
            {
                Rf433Group.Visibility = Visibility.Visible;
                lora.Visibility = Visibility.Collapsed;
            }
            else if (WirelessTB.SelectedIndex == 2)
            {
                lora.Visibility = Visibility.Visible;
                Rf433Group.Visibility = Visibility.Collapsed;
            }
        }
    }
}
