/*
 * Turns device reply frames into updates of a bound data object and log entries, and turns button
 * clicks into command frames for the device. Every receive override passes the raw bytes to
 * OnDataReceive. That method has the shared SPJD04DCmd instance validate the frame, routes it by
 * the byte at index 6 and the byte at index 9, and often by frame length, to a handler. The
 * handler parses the frame through the same instance and writes the result into the DeviceInfo
 * object used as DataContext. Click handlers read the current DeviceInfo values, build frames with
 * App's local and target addresses, and pass them to SendData, which sends each frame on every
 * available channel.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;

namespace SP_JD04D {
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage {
        /// <summary>
        /// Single builder and parser for this device's protocol: outgoing frames, incoming replies
        /// and the product code reported by GetProductCode all come from this one instance.
        /// </summary>
        private readonly CommandHelper.SPJD04DCmd cmd = new CommandHelper.SPJD04DCmd();
        /// <summary>
        /// Both directions share this object: response handlers write into it, bound controls edit
        /// it, and write handlers read their arguments from it.
        /// </summary>
        private readonly DeviceInfo deviceInfo = new DeviceInfo();
        public MainPage() {
            InitializeComponent();
            // The serial helper is shared through App and may be absent, so BreakTime is set only
            // when it exists; the change is made on that shared helper rather than on anything
            // owned by this page.
            if (App.SerialPortHelper != null) {
                App.SerialPortHelper.BreakTime = 30;
            }

            // Binding to deviceInfo is what makes values parsed from replies appear in the
            // controls without any further code.
            DataContext = deviceInfo;
        }

        /// <summary>
        /// Replies from the TCP client, the serial port and the TCP server all go through the same
        /// parser, so one frame format and one routing table serve every transport.
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes) {
            OnDataReceive(bytes);
        }

        public override void OnSerialPortDataReceive(byte[] bytes) {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// The sender's endpoint is dropped here; replies from any client are handled alike.
        /// </summary>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes) {
            OnDataReceive(bytes);
        }

        public override byte GetProductCode() {
            return cmd.PRODUCT_CODE;
        }

        public override void OnPageHide() {
        }

        public override void OnPageShow() {
        }

        /// <summary>
        /// Only frames for which CheckReceiceData reports "DataCorrect" as "true" are routed.
        /// Everything else is logged as an error. The dictionary must contain that key, because the
        /// Dictionary indexer throws KeyNotFoundException for a missing one.
        /// </summary>
        private void OnDataReceive(byte[] bytes) {
            Dictionary<string, string> dic = cmd.CheckReceiceData(bytes);
            if (dic["DataCorrect"] == "true") {
                // Reading index 9 requires an accepted frame of at least 10 bytes; a shorter one
                // would throw IndexOutOfRangeException.
                byte mainCmd = bytes[9];
                byte cmdType = bytes[6];
                // The length decides between replies that share the same type byte and main
                // command byte, as in the 0x50/0x03 and 0x70 branches below.
                int count = bytes.Length;
                // Each case tests mainCmd with separate ifs; because mainCmd holds one value, at
                // most one branch runs. A type byte not listed falls to default and is dropped
                // without any log entry.
                switch (cmdType) {
                    // Read replies: each branch parses the frame into deviceInfo first, then logs
                    // success, so the log line appears only if parsing did not throw.
                    case 0x43:
                        if (mainCmd == 0x01) {
                            HandleReadDeviceTime(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读线阻阻值成功！");
                        }
                        if (mainCmd == 0x02) {
                            HandleReadWuOuMuValue(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取5Ω采样电阻校准实际值成功！");
                        }
                        if (mainCmd == 0x03) {
                            HandleReadHunderOuMuValue(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取100Ω采样电阻校准实际值成功！");
                        }
                        if (mainCmd == 0x04) {
                            HandleBuChangResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取补偿增益值成功！");
                        }
                        break;
                    // Acknowledgements of calibration writes: they only add a log line and leave
                    // deviceInfo unchanged.
                    case 0x63:
                        if (mainCmd == 0x01) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "校准线阻阻值成功！");
                        }
                        if (mainCmd == 0x02) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "校准5Ω电阻实际值成功！");
                        }
                        if (mainCmd == 0x03) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "校准100Ω采样电阻实际值成功！");
                        }
                        if (mainCmd == 0x04) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "校准补偿成功！");
                        }
                        break;
                    case 0x50:
                        if (mainCmd == 0x01) {
                            HandleReadWuXianState(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取无线配置成功！");
                        }
                        if (mainCmd == 0x02) {
                            HandleReadRS485ParamResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取RF433参数成功！");
                        }
                        if (mainCmd == 0x03) {
                            // Two replies share this type and command and are told apart by
                            // length. For example, a 27-byte frame is parsed as four resistance
                            // ranges, while a 20-byte frame is parsed as a LoRa channel.
                            if (count >= 27) {
                                HandleReadRRangeResponse(bytes);
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取电阻上下限成功！");
                            }
                            else {
                                HandleXindaoResponse(bytes);
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读LoRa信道成功！");
                            }
                        }
                        if (mainCmd == 0x04) {
                            HandleReadRAlarmResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取地线电阻报警阀值成功！");
                        }
                        if (mainCmd == 0x0D) {
                            HandleLoRaSpeedResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读LoRa传输速率成功！");
                        }
                        break;
                    case 0x70:
                        if (mainCmd == 0x01) {
                            // Frames of 12 or more bytes count as the save reply, and success is
                            // logged only when byte 10 is 0x00; a nonzero byte 10 logs nothing.
                            // Shorter frames are logged as a wireless configuration write.
                            if (count >= 12) {
                                if (bytes[10] == 0x00)
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "保存参数数据成功！");
                            }
                            else {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改无线配置成功！");
                            }
                        }
                        if (mainCmd == 0x02) {
                            // Only an 11-byte frame counts as the RF433 write reply; any other
                            // length is parsed as the result of the LoRa factory reset, and its
                            // boolean picks the success or failure message.
                            if (count == 11) {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改RF433配置参数成功！");
                            }
                            else {
                                if (HandleRecoverResponse(bytes))
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "LoRa模块恢复出厂设置成功！");
                                else
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "LoRa模块恢复出厂设置失败！");

                            }
                        }
                        if (mainCmd == 0x03) {
                            // A length of exactly 12 marks the LoRa channel write; every other
                            // length is logged as the range write.
                            if (count == 12) {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改Lora信道成功！");
                            }
                            else {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改手环上下限成功！");
                            }
                        }
                        if (mainCmd == 0x04) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写地线检测通道配置成功！");
                        }
                        if (mainCmd == 0x0D) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写Lora传输速率成功！");
                        }
                        break;
                    case 0x56:
                        if (mainCmd == 0x01) {
                            HandleReadSystemInfoResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取系统信息成功！");
                        }
                        break;
                    case 0x52:
                        if (mainCmd == 0x01) {
                            HandleReadWorkInfoResponse(bytes);
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取静电仪工作状态成功！");
                        }
                        break;
                    default:
                        break;
                }
            }
            else {
                // Rejected frames longer than 30 bytes are decoded as GB2312 text and logged as
                // is. Shorter ones are logged as a hex dump with the checker's reason appended
                // after an underscore.
                if (bytes.Length > 30) {
                    string str = Encoding.GetEncoding("gb2312").GetString(bytes);
                    App.AddSystemLog(LogEntity.LogLevelEnum.Error, str);
                }
                else {
                    string str = CommandHelper.BaseCmd.ByteToHexString(bytes);
                    App.AddSystemLog(LogEntity.LogLevelEnum.Error, str + "_" + dic["DataNotCorrectReason"]);
                }

            }
        }

        /// <summary>
        /// Copies the run state, the earth wire resistance and four wrist-strap channels into
        /// deviceInfo. The run state depends on the alarm threshold stored earlier by
        /// HandleReadRAlarmResponse: a threshold of 0 forces state 5. A null threshold is not equal
        /// to 0, so until a threshold is read, the device's own state is shown.
        /// </summary>
        private void HandleReadWorkInfoResponse(byte[] bytes) {
            var data = cmd.HandleWorkInfoResponse(bytes);
            if (deviceInfo.EarthWireRAlarmThreshold == 0) {
                //未设置阀值
                deviceInfo.RunState = 5;
            }
            else {
                deviceInfo.RunState = data.Item1;
            }
            deviceInfo.EarthWireR = data.Item2;
            // Four rows, one per channel, each laid out as [state, resistance]; the state is cast
            // to int for the IRState properties.
            var wirst = data.Item3;
            deviceInfo.IRState1 = (int)wirst[0][0];
            deviceInfo.WristStrapR1 = wirst[0][1];
            deviceInfo.IRState2 = (int)wirst[1][0];
            deviceInfo.WristStrapR2 = wirst[1][1];
            deviceInfo.IRState3 = (int)wirst[2][0];
            deviceInfo.WristStrapR3 = wirst[2][1];
            deviceInfo.IRState4 = (int)wirst[3][0];
            deviceInfo.WristStrapR4 = wirst[3][1];

        }
        private void HandleReadWuXianState(byte[] bytes) {
            var data = cmd.HandleReadWuXianStateResponse(bytes);
            deviceInfo.WirelessState = data.Item1;
        }

        private void HandleReadWuOuMuValue(byte[] bytes) {
            var data = cmd.HandleReadWuOuMuResponse(bytes);
            // The device sends the value in hundredths, e.g. a raw value of 512 becomes 5.12.
            deviceInfo.FiveValue = (decimal)(data.Item1 / 100.0);
        }

        private void HandleReadHunderOuMuValue(byte[] bytes) {
            var data = cmd.HandleReadHunderOuMuResponse(bytes);
            // Same scaling as the 5 Ω value: a raw value of 10012 becomes 100.12.
            deviceInfo.HunderValue = (decimal)(data.Item1 / 100.0);
        }

        private void HandleBuChangResponse(byte[] bytes) {
            var data = cmd.HandleBuChangResponse(bytes);
            deviceInfo.IRModel = (int)data.Item1;
            // Scaled by 1000 and stored as text, e.g. a raw value of 1234 becomes "1.234".
            deviceInfo.ZhenNumber = (data.Item2 / 1000.0).ToString();
        }

        private void HandleXindaoResponse(byte[] bytes) {
            var data = cmd.HandleXinDaoResponse(bytes);
            deviceInfo.XDValue = (int)data.Item1;
            // The channel number maps to MHz as 410 + 0.5 × channel, e.g. channel 20 gives 420
            // MHz; WriteRAlarmBtns_Click applies the inverse.
            deviceInfo.Frequency = (decimal)(data.Item1 * 0.5 + 410);
        }

        private void HandleLoRaSpeedResponse(byte[] bytes) {
            var data = cmd.HandleLoraSpeedResponse(bytes);
            deviceInfo.LoRaSpeed = (int)data.Item1;
        }

        private void HandleReadSystemInfoResponse(byte[] bytes) {
            var data = cmd.HandleSystemInfoResponse(bytes);
            // Both fields arrive as numeric strings in hundredths and are shown with two decimals,
            // e.g. "123" becomes "V1.23". A non-numeric string makes int.Parse throw
            // FormatException.
            deviceInfo.SerialNumber = "V" + (int.Parse(data.Item1) / 100.0).ToString("f2");
            deviceInfo.Version = "V" + (int.Parse(data.Item2) / 100.0).ToString("f2");
        }

        /// <summary>
        /// Stores the compensation mode and the distance parsed from an IR distance reply.
        /// </summary>
        private void HandleReadIRParamResponse(byte[] bytes) {
            var data = cmd.HandleReadIRDistanceResponse(bytes);
            deviceInfo.IRModel = data.Item1;
            deviceInfo.IRDistance = data.Item2;
        }

        private void HandleReadRS485ParamResponse(byte[] bytes) {
            var data = cmd.HandleReadRS485ParamResponse(bytes);
            deviceInfo.RS485BaudRate = data.Item1;
        }

        private void HandleReadSleepDelayTimeResponse(byte[] bytes) {
            var data = cmd.HandleReadSleepDelayTimeResponse(bytes);
            deviceInfo.SleepDelayTime = data.Item1;
            // A missing screen-rotation flag becomes false through GetValueOrDefault.
            deviceInfo.IsScreenRote = data.Item2.GetValueOrDefault();
        }

        private void HandleReadPasswordResponse(byte[] bytes) {
            var data = cmd.HandleReadMenuPasswordResponse(bytes);
            deviceInfo.PasswordState = data.Item1;
            deviceInfo.Password = data.Item2;
        }

        /// <summary>
        /// Returns only the success flag of the recovery reply; OnDataReceive uses it to choose
        /// between the success and failure log messages.
        /// </summary>
        private bool HandleRecoverResponse(byte[] bytes) {
            var data = cmd.HandleReadRecoverResponse(bytes);
            return data.Item1;
        }

        private void HandleReadRAlarmResponse(byte[] bytes) {
            var data = cmd.HandleReadRAlarmResponse(bytes);
            // The stored threshold is what HandleReadWorkInfoResponse and
            // ComboBox_SelectionChanged_1 compare with 0.
            deviceInfo.EarthWireRAlarmThreshold = data.Item1;
            deviceInfo.EarthWireIsState = data.Item2;
             
        }
        private void HandleReadCOTimeResponse(byte[] bytes) {
            var data = cmd.HandleReadCOTimeResponse(bytes);
            // Four channels, each a pair of [open time, close time], the same layout that
            // Write_Time_Click sends back.
            deviceInfo.OpenTime1 = data[0][0];
            deviceInfo.CloseTime1 = data[0][1];
            deviceInfo.OpenTime2 = data[1][0];
            deviceInfo.CloseTime2 = data[1][1];
            deviceInfo.OpenTime3 = data[2][0];
            deviceInfo.CloseTime3 = data[2][1];
            deviceInfo.OpenTime4 = data[3][0];
            deviceInfo.CloseTime4 = data[3][1];
        }

        private void HandleReadRRangeResponse(byte[] bytes) {
            var data = cmd.HandleReadRRangeResponse(bytes);
            // Limits arrive in hundredths and are divided as decimals, e.g. 150 becomes 1.50;
            // Write_R_Click multiplies by 100 to reverse this.
            deviceInfo.RUpper1 = (decimal)data[0][0] / 100;
            deviceInfo.RLower1 = (decimal)data[0][1] / 100;
            deviceInfo.RUpper2 = (decimal)data[1][0] / 100;
            deviceInfo.RLower2 = (decimal)data[1][1] / 100;
            deviceInfo.RUpper3 = (decimal)data[2][0] / 100;
            deviceInfo.RLower3 = (decimal)data[2][1] / 100;
            deviceInfo.RUpper4 = (decimal)data[3][0] / 100;
            deviceInfo.RLower4 = (decimal)data[3][1] / 100;
        }

        private void HandleReadDeviceTime(byte[] bytes) {
            var data = cmd.HandleReadDeviceTimeResponse(bytes);
            // Scaled from hundredths, e.g. a raw value of 2537 becomes 25.37.
            deviceInfo.CurrentTime = (decimal)(data / 100.0);
        }

        /// <summary>
        /// The key names are chosen here and passed to the parser, which returns its values under
        /// those same names; each value is then cast to int.
        /// </summary>
        private void HandleReadDeviceParam(byte[] bytes) {
            string key1 = "WirelessKey";
            string key2 = "WirelessChannelKey";
            string key3 = "WirelessPowerKey";
            var data = cmd.HandleReadDeviceParamResponse(bytes, key1, key2, key3);
            deviceInfo.WirelessState = (int)data[key1];
            deviceInfo.WirelessChannel = (int)data[key2];
            deviceInfo.WirelessPower = (int)data[key3];
        }


        private void ReadStatusBtn_Click(object sender, RoutedEventArgs e) {
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e) {
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e) {
        }

        private void WriteFlash_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetWriteFlashCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e) {
            // Open and close send the same command and differ only in the state argument, 0x01
            // here and 0x00 in CloseBtn_Click.
            SendData(cmd.GetWritePowerStateCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, 0x01));
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetWritePowerStateCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, 0x00));
        }

        /// <summary>
        /// Every command goes to all transports: the serial and TCP client helpers are skipped
        /// through the null-conditional operator when absent, and the TCP server send is always
        /// called.
        /// </summary>
        private void SendData(byte[] cmd) {
            App.SerialPortHelper?.SendData(cmd);
            App.TcpHelper?.SendDataSync(cmd);
            App.TcpServerSendData(cmd);
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetResetCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void ReadTime_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void UpdateTime_Click(object sender, RoutedEventArgs e) {
            // The device clock is set from the local time of this machine at the moment of the
            // click.
            SendData(cmd.GetUpdateTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, DateTime.Now));
        }

        private void ReadWirelessInfoBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteWirelessInfoBtn_Click(object sender, RoutedEventArgs e) {
            // A wireless mode must be chosen first, because Value is read on the nullable
            // property.
            if (deviceInfo.WirelessState == null) {
                MessageBox.Show("请选择无线模式");
            }
            else
                SendData(cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, deviceInfo.WirelessState.Value));
        }


        private void ReadRs485Btn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadRS485ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteRs485Btn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetWriteRS485ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                    deviceInfo.RS485BaudRate));
        }

        private void ReadIRBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadIRDistanceCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteIRBtn_Click(object sender, RoutedEventArgs e) {
            // A compensation mode must be chosen first; its value is cast to byte for the frame.
            if (deviceInfo.IRModel == null) {
                MessageBox.Show("请选择补偿模式");
            }
            else
                SendData(cmd.GetWriteIRDistanceCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (byte)deviceInfo.IRModel.Value));
        }

        private void ReadSystemInfoBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadSystemInfoCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            // Requests the work status; the reply comes back with type 0x52 and is handled by
            // HandleReadWorkInfoResponse.
            SendData(cmd.GetReadWorkInfoCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Read_R_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadRRangeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Write_R_Click(object sender, RoutedEventArgs e) {
            // Builds four channels of [upper, lower] limits in hundredths, the layout
            // HandleReadRRangeResponse reads. Casting to uint drops any digits beyond hundredths,
            // e.g. 1.239 becomes 123, and a negative limit throws OverflowException.
            uint[][] range = new uint[4][];
            range[0] = new uint[2];
            range[1] = new uint[2];
            range[2] = new uint[2];
            range[3] = new uint[2];
            range[0][0] = (uint)(deviceInfo.RUpper1 * 100);
            range[0][1] = (uint)(deviceInfo.RLower1 * 100);
            range[1][0] = (uint)(deviceInfo.RUpper2 * 100);
            range[1][1] = (uint)(deviceInfo.RLower2 * 100);
            range[2][0] = (uint)(deviceInfo.RUpper3 * 100);
            range[2][1] = (uint)(deviceInfo.RLower3 * 100);
            range[3][0] = (uint)(deviceInfo.RUpper4 * 100);
            range[3][1] = (uint)(deviceInfo.RLower4 * 100);
            SendData(cmd.GetWriteRRangeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, range));
        }

        private void Read_Time_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadCOTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Write_Time_Click(object sender, RoutedEventArgs e) {
            // Packs the four channels' open and close times in the same [channel][open, close]
            // order that HandleReadCOTimeResponse unpacks.
            TimeSpan[][] time = new TimeSpan[4][];
            time[0] = new TimeSpan[2];
            time[1] = new TimeSpan[2];
            time[2] = new TimeSpan[2];
            time[3] = new TimeSpan[2];
            time[0][0] = deviceInfo.OpenTime1;
            time[0][1] = deviceInfo.CloseTime1;
            time[1][0] = deviceInfo.OpenTime2;
            time[1][1] = deviceInfo.CloseTime2;
            time[2][0] = deviceInfo.OpenTime3;
            time[2][1] = deviceInfo.CloseTime3;
            time[3][0] = deviceInfo.OpenTime4;
            time[3][1] = deviceInfo.CloseTime4;
            SendData(cmd.GetWriteCOTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, time));
        }


        private void ReadRAlarmBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadRAlarmCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void ReadPwdBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadMenuPasswordCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WritePwdBtn_Click(object sender, RoutedEventArgs e) {
            // The password must be exactly six characters, and each one must parse on its own as a
            // byte, so "012345" is sent as the bytes 0,1,2,3,4,5. Any character that is not a
            // digit shows a message and nothing is sent. PasswordState is sent as 0x01 or 0x00.
            if (deviceInfo.Password.Length != 6) {
                MessageBox.Show("请输入六位数的密码");
            }
            else {
                bool tag1 = byte.TryParse(deviceInfo.Password[0].ToString(), out byte a1);
                bool tag2 = byte.TryParse(deviceInfo.Password[1].ToString(), out byte a2);
                bool tag3 = byte.TryParse(deviceInfo.Password[2].ToString(), out byte a3);
                bool tag4 = byte.TryParse(deviceInfo.Password[3].ToString(), out byte a4);
                bool tag5 = byte.TryParse(deviceInfo.Password[4].ToString(), out byte a5);
                bool tag6 = byte.TryParse(deviceInfo.Password[5].ToString(), out byte a6);
                if (tag1 && tag2 && tag3 && tag4 && tag5 && tag6) {
                    byte[] pwd = { a1, a2, a3, a4, a5, a6 };
                    SendData(cmd.GetWriteMenuPasswordCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (byte)(deviceInfo.PasswordState ? 0x01 : 0x00), pwd));
                }
                else {
                    MessageBox.Show("密码只支持纯数字");
                }
            }
        }

        private void ReadSleepDelayTimeBtn_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadSleepDelayTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteSleepDelayTimeBtn_Click(object sender, RoutedEventArgs e) {
            // A sleep delay must be entered before its value is cast to byte and sent together
            // with the screen-rotation flag.
            if (deviceInfo.SleepDelayTime == null) {
                MessageBox.Show("请输入息屏时间");
            }
            else
                SendData(cmd.GetWriteSleepDelayTimeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                    (byte)deviceInfo.SleepDelayTime.Value, deviceInfo.IsScreenRote
                ));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            // These four buttons form two pairs, one for the 5 Ω value and one for the 100 Ω
            // value; each sends a different command builder.
            SendData(cmd.GetFiveOuMuValue(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Button_Click_2(object sender, RoutedEventArgs e) {
            SendData(cmd.GetFiveXiaoZhunValue(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Button_Click_3(object sender, RoutedEventArgs e) {
            SendData(cmd.GetHunderOuMuValue(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void Button_Click_4(object sender, RoutedEventArgs e) {
            SendData(cmd.GetHunderXiaoZhunValue(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteRAlarmBtn_Click(object sender, RoutedEventArgs e) {
            // Both the threshold and the channel state must be non-null before they are cast to
            // uint; the threshold is checked first, so its message wins when both are missing.
            if (deviceInfo.EarthWireRAlarmThreshold == null) {
                MessageBox.Show("请选择是否开启检测通道");
            }
            else if (deviceInfo.EarthWireIsState == null) {
                MessageBox.Show("请输入电阻报警上限");
            }
            else {
                SendData(cmd.GetWriteRAlarmCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                    (uint)deviceInfo.EarthWireRAlarmThreshold.Value, (uint)deviceInfo.EarthWireIsState.Value));
            }
        }
        private void ReadRAlarmBtns_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadRLoRaCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteRAlarmBtns_Click(object sender, RoutedEventArgs e) {
            // Only 410–525 MHz is accepted, and it is converted back to a channel number: 420 MHz
            // gives (420 − 410) × 2 = 20, and the full range covers channels 0 to 230. A fraction
            // below half a step is dropped by the uint cast.
            if (deviceInfo.Frequency >= 410 && deviceInfo.Frequency <= 525) {
                SendData(cmd.WriteLoRaCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                    ((uint)((deviceInfo.Frequency - 410) * 2))));
            }
            else {
                MessageBox.Show("请输入频率410-525MHz");
            }
        }

        private void ReadRAlarmBtnss_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.GetReadRLoRaSpeedCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void WriteRAlarmBtnss_Click(object sender, RoutedEventArgs e) {

            // A speed must be chosen before it is cast to uint and sent.
            if (deviceInfo.LoRaSpeed == null) {
                MessageBox.Show("请选择传输速率修改");
            }
            else {
                SendData(cmd.GetWriteRLoRaSpeedCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                (uint)deviceInfo.LoRaSpeed));
            }
        }

        private void SaveValue_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.SaveValueCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }


        /// <summary>
        /// Shows the panel for the selected wireless mode: 0 or −1 hides both panels, 1 shows
        /// Rf433, and any other value shows Lora. A null mode matches none of the comparisons, so
        /// it also shows Lora.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (deviceInfo.WirelessState == 0 
                || deviceInfo.WirelessState == -1 
                ) {
                Rf433.Visibility = Visibility.Hidden;
                Lora.Visibility = Visibility.Hidden;
            }
            else if (deviceInfo.WirelessState == 1) {
                Rf433.Visibility = Visibility.Visible;
                Lora.Visibility = Visibility.Hidden;
            }
            else {
                Rf433.Visibility = Visibility.Hidden;
                Lora.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// When the threshold is 0, the run state is set to −1; for any other threshold the run
        /// state is left unchanged.
        /// </summary>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e) {
            if (deviceInfo.EarthWireRAlarmThreshold == 0) {
                //未设置阀值
                deviceInfo.RunState = -1;
            }
        }

        /// <summary>
        /// Sends the frame built by SendXianCmd; no reply branch in OnDataReceive is tied to this
        /// button.
        /// </summary>
        private void Write_Click(object sender, RoutedEventArgs e) {
            SendData(cmd.SendXianCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }
    }
}
