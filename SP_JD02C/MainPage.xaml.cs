/*
 * Configures a wireless static-monitoring device from a WPF page: it builds the radio choice
 * lists, sends read and write commands built by one SPJD02CCmd instance, and decodes the replies
 * into controls and log entries. Replies from the serial port, the TCP client and the TCP server
 * all go to OnDataReceive. That method checks the frame and then branches on byte 6 (the command
 * id) and on bytes 5 and 9 (sub-selectors). Reading the configuration sets whether the alarmTime
 * group is visible. That visibility later decides which fields the write handler checks and
 * whether it sends 7 or 11 values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using CommandHelper;
using TestToolMain;
using static TestToolMain.LogEntity;

namespace SP_JD02C
{
    /// <summary>
    /// SP-JD02C静 电监控仪
    /// </summary>
    public partial class MainPage : BasePage
    {


        public MainPage()
        {
            InitializeComponent();
            #region 433/470
            // Builds three bands, each 4 MHz wide. For band i the start is v + 4i and the end is v
            // + 3.5(i+1) + 0.5i. For i=0 this gives 427.5 and the label "427.5M-431M"; for i=1,
            // 431.5 and "431.5M-435M"; for i=2, 435.5 and "435.5M-439M".
            double v = 427.5;
            List<WuxianXin> wuxian0 = new List<WuxianXin>();
            wuxian0.Add(new WuxianXin() { xh = 0, xhName = "0    (13671.88bps)" });
            wuxian0.Add(new WuxianXin() { xh = 1, xhName = "1    (6835.94bps)" });
            wuxian0.Add(new WuxianXin() { xh = 2, xhName = "2    (3417.97bps)" });
            wuxian0.Add(new WuxianXin() { xh = 3, xhName = "3    (2441.41bps)" });
            wuxian0.Add(new WuxianXin() { xh = 4, xhName = "4    (1708.98bps)" });
            wuxian0.Add(new WuxianXin() { xh = 5, xhName = "5    (1220.7bps)" });
            wuxian0.Add(new WuxianXin() { xh = 6, xhName = "6    (854.49bps)" });
            wuxian0.Add(new WuxianXin() { xh = 7, xhName = "7    (732.42bps)" });
            wuxian0.Add(new WuxianXin() { xh = 8, xhName = "8    (610.35bps)" });
            wuxian0.Add(new WuxianXin() { xh = 9, xhName = "9    (366.21bps)" });
            wuxian0.Add(new WuxianXin() { xh = 10, xhName = "10  (305.18bps)" });
            wuxian0.Add(new WuxianXin() { xh = 11, xhName = "11  (213.28bps)" });
            wuxian0.Add(new WuxianXin() { xh = 12, xhName = "12  (183.11bps)" });
            wuxian0.Add(new WuxianXin() { xh = 13, xhName = "13  (152.59bps)" });
            wuxian0.Add(new WuxianXin() { xh = 14, xhName = "14  (91.55bps)" });
            wuxian0.Add(new WuxianXin() { xh = 15, xhName = "15  (45.78bps)" });
            wuxian0.Add(new WuxianXin() { xh = 16, xhName = "16  (38.09bps)" });
            wuxian0.Add(new WuxianXin() { xh = 17, xhName = "17  (11.43bps)" });
            // The rate entries pair an index with a label; the index is the value written to the
            // device and read back from reply byte 11.
            loraRate.ItemsSource = wuxian0;
            loraRate.SelectedValue = 0;

            for (int i = 0; i < 3; i++)
            {
                WuxianVersion item = new WuxianVersion();
                item.xh = (i + 1);
                double tpv = v + ((i) * 3.5 + (i) * 0.5);
                item.xhName = tpv + "M-" + (v + ((i + 1) * 3.5 + i * 0.5)) + "M";
                item.WuxianXinList = new List<WuxianXin>();
                for (int j = 0; j <= 7; j++)
                {
                    WuxianXin wx = new WuxianXin();
                    wx.xh = j;
                    // Channels are 0.5 MHz apart from the band start, so band 1, channel 7 is
                    // 427.5 + 3.5 = 431 MHz.
                    wx.xhName = "(" + j + ")" + (tpv + j * 0.5) + "MHz";
                    item.WuxianXinList.Add(wx);
                }
                // The list is filled before it becomes the ItemsSource, because List<T> raises no
                // change notifications.
                WuxianVersionList.Add(item);
            }
            cbRFVersion.ItemsSource = WuxianVersionList;
            // Changing this selection raises cbRFVersion_SelectionChanged, which fills
            // cbWirelessChannel with the chosen band's channels.
            cbRFVersion.SelectedValue = 2;


            #endregion
            // This is only set when a serial helper already exists while the page is being built.
            if (App.SerialPortHelper!=null)
                App.SerialPortHelper.BreakTime = 30;
        }
        /// <summary>
        /// Index and display label for one combo-box entry, used for both LoRa rates and RF
        /// channels.
        /// </summary>
        public class WuxianXin
        {
            public int xh { get; set; }
            public string xhName { get; set; }
        }
        /// <summary>
        /// One RF band: its number (1 to 3), its frequency-range label and its eight channels.
        /// </summary>
        public class WuxianVersion
        {
            public int xh { get; set; }
            public string xhName { get; set; }
            public List<WuxianXin> WuxianXinList { get; set; }
        }
        /// <summary>
        /// Filled once in the constructor; cbRFVersion_SelectionChanged looks bands up in it by xh.
        /// </summary>
        List<WuxianVersion> WuxianVersionList = new List<WuxianVersion>();
        /// <summary>
        /// The only builder and parser of frames on this page; every send and every received reply
        /// goes through it.
        /// </summary>
        private SPJD02CCmd cmd = new SPJD02CCmd();

        //继承父类的方法 
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            this.OnDataReceive(bytes);
        }

        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            this.OnDataReceive(bytes);
        }

        /// <summary>
        /// The endpoint is ignored, so a reply from any server session is handled the same way.
        /// </summary>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            this.OnDataReceive(bytes);
        }//继承父类的方法




        /// <summary>
        /// Dispatches a received frame. Byte 6 is the command id, byte 9 a sub-command, byte 10 a
        /// status where 0 means success, and byte 11 a value. Byte 5 being 10 or 12 separates the
        /// configuration reply from the LoRa replies.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            //检查数据是否接收正确
            var checkResult = cmd.CheckReceiceData(bytes);
            // The checker returns a string dictionary, so success is the text "true", not a bool.
            if (checkResult["DataCorrect"] == "true")
            {
                var commandId = bytes[6];
                switch (commandId)
                {
                    // When byte 5 is 10 this is the full configuration reply; when it is 12, byte
                    // 9 chooses the LoRa rate read (13) or the LoRa channel read (3).
                    case 80://RF和扩展参数读取
                        if (bytes[5] == 10)
                        {
                            HandleReadConfigurationParam(bytes);
                        }
                        if (bytes[5] == 12)
                        {
                            if (bytes[9] == 13)
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogLevelEnum.Debug, "读lora传输速率成功");
                                    // The rate index in byte 11 selects the matching entry of
                                    // loraRate.
                                    loraRate.SelectedValue = bytes[11];
                                }
                            }
                            if (bytes[9] == 3)
                            {
                                LoraWriteOutputStateInformation(bytes);
                            }
                        }
                        break;
                    // Sub-commands 7 and 8 are checked whatever byte 5 holds. For 12-byte replies,
                    // byte 9 then chooses rate (13), channel (3), save (1) or factory reset (2),
                    // and a nonzero byte 10 is logged as the error code.
                    case 112://RF参数设置
                        if (bytes[9] == 7)
                        {
                            App.AddSystemLog(LogLevelEnum.Debug, "写RF参数成功");
                        }
                        else
                        if (bytes[9] == 8)
                        {
                            App.AddSystemLog(LogLevelEnum.Debug, "写挂载设备管理参数成功");
                        }
                        if (bytes[5] == 12)
                        {
                            if (bytes[9] == 13)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Debug, "写lora速率指令成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Debug, $"写lora速率失败,错误码{bytes[10]}!");
                            }
                            if (bytes[9] == 3)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Debug, "写lora信道指令成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Debug, $"写lora信道失败,错误码{bytes[10]}!");
                            }
                            if (bytes[9] == 1)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Debug, "保存参数成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Debug, $"保存参数失败,错误码{bytes[10]}!");
                            }                            
                            if (bytes[9] == 2)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Debug, "恢复出厂设置成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Debug, $"恢复出厂设置失败,错误码{bytes[10]}!");
                            }
                        }
                        break;
                    case 82://静电监控仪设备的静电阻值读取
                        HandleReadElectrostaticMonitor(bytes);
                        break;
                    // One acknowledgement covers both the count write and the alarm-threshold
                    // write, so the log cannot tell them apart.
                    case 113://静电监控仪设备的计数值设置 , 静电监控仪设备的报警器触发阈值设置
                        App.AddSystemLog(LogLevelEnum.Debug, "写计数值/参数成功");
                        break;
                    case 108://写RF模式
                        App.AddSystemLog(LogLevelEnum.Debug, "写lora模式成功");
                        break;
                    case 76://静电监控仪设备的参数数据保存指令
                        LoraWriteOutputStateParam(bytes);
                        break;
                    // Any command id not listed above ends here and only writes a log entry.
                    default:
                        App.AddSystemLog(LogLevelEnum.Debug, "未找到相关产品");
                        break;
                }
            }
            else
            {
                // Frames that fail the check go to the serial-port log, even when they came over
                // TCP.
                App.AddSerialPortLog(LogLevelEnum.Debug, checkResult["DataNotCorrectReason"]);
            }
        }


        /// <summary>
        /// Asks the device for its resistance readings; the reply comes back under command id 82.
        /// </summary>
        private void ReadStatusBtn_Click(object sender, RoutedEventArgs e)
        {

            if (!CommValidate())
                return;
            App.SendData(cmd.GetReadElectrostaticMonitorCmd(App.DeviceLocalAddress, 1));
        }

        /// <summary>
        /// 读静电监控仪数据响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadElectrostaticMonitor(byte[] bytes)
        {
            // The parser stores its values under these caller-chosen keys, and they are read back
            // under the same names; a null result means the parse failed.
            string channelOneStatusKey = "ChannelOneStatusKey";
            string channelOneResistanceKey = "ChannelOneResistanceKey";
            string channelTwoStatusKey = "ChannelTwoStatusKey";
            string channelTwoResistanceKey = "ChannelTwoResistanceKey";
            var result = cmd.HandleReadElectrostaticMonitorCmdResponse(bytes, channelOneStatusKey, channelOneResistanceKey, channelTwoStatusKey, channelTwoResistanceKey);
            if (result != null)
            {
                Action action = () =>
                {
                    TxtChannelOneStatus.Text = result[channelOneStatusKey];
                    TxtChannelOneResistance.Text = result[channelOneResistanceKey];
                    TxtChannelTwoStatus.Text = result[channelTwoStatusKey];
                    TxtChannelTwoResistance.Text = result[channelTwoResistanceKey];
                };
                // The controls are updated on the UI thread through the dispatcher. The success
                // log may therefore be written before the text boxes change.
                Dispatcher.BeginInvoke(action);

                App.AddSystemLog(LogLevelEnum.Debug, "读静电监控仪成功");
            }
            else
            {
                App.AddSystemLog(LogLevelEnum.Debug, "读静电监控仪失败");
            }
        }

        /// <summary>
        /// The reply arrives under command id 80 with byte 5 equal to 10 and is handled by
        /// HandleReadConfigurationParam.
        /// </summary>
        private void ReadConfigurationParam_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;
            App.SendData(cmd.GetReadConfigurationParamCmd(App.DeviceLocalAddress, 1));
        }

        /// <summary>
        /// 读取配置参数响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadConfigurationParam(byte[] bytes)
        {
            // Up to eleven values, k1 to k11. k3 is read but not shown, and k8 to k11 exist only
            // on replies that carry the alarm-time fields.
            List<string> keyList = new List<string>() { "k1", "k2", "k3", "k4", "k5", "k6", "k7", "k8","k9","k10","k11" };
            var result = cmd.HandleReadConfigurationParamCmdResponse(bytes, keyList);
            if (result != null)
            {
                // int.Parse throws on non-numeric text, so k1, k2, k8 and k10 must hold plain
                // integers. Each is used directly as a combo-box index.
                Action action = () =>
                {
                    //k1 无线开关
                    cbWirelessSwitch.SelectedIndex = int.Parse(result["k1"].ToString());
                    //k2 无线信道
                    cbWirelessChannel.SelectedIndex = int.Parse(result["k2"].ToString());
                    //k4 通道一电阻报警值
                    TxtResistanceAlarmUpperLimit.Text = result["k4"].ToString();
                    //k5 通道一电阻恢复值
                    TxtResistanceAlarmLowerLimit.Text = result["k5"].ToString();
                    //k6 通道二电阻报警值
                    TxtResistanceAlarmUpperLimit1.Text = result["k6"].ToString();
                    //k7 通道二电阻恢复值
                    TxtResistanceAlarmLowerLimit1.Text = result["k7"].ToString();
                    // A result with fewer than 11 entries hides the alarm-time group. That hides
                    // its fields, skips their checks in WriteConfigurationParam_Click and leaves
                    // k8 to k11 out of the write.
                    if (result.Count < 11)
                    {
                        alarmTime.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        alarmTime.Visibility = Visibility.Visible;
                        cbGDSwitch.SelectedIndex = int.Parse(result["k8"].ToString());
                        NormalAlarmTimeTB.Text = result["k9"].ToString();
                        cbGDSwitch1.SelectedIndex = int.Parse(result["k10"].ToString());
                        NormalAlarmTimeTB1.Text = result["k11"].ToString();
                    }
                };
                Dispatcher.BeginInvoke(action);
                App.AddSystemLog(LogLevelEnum.Debug, "读配置参数成功");
            }
            else
            {
                App.AddSystemLog(LogLevelEnum.Debug, "读配置参数失败");
            }
        }


        /// <summary>
        /// Checks the form, converts it to unsigned values in k1 to k11 order and sends the
        /// write-configuration frame to each open transport.
        /// </summary>
        private void WriteConfigurationParam_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;
            #region 验证
            // The checks stop at the first missing field, log it and move focus to that control,
            // so at most one message appears per click.
            if (cbWirelessSwitch.SelectedIndex == -1)
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请选择无线开关状态");
                cbWirelessSwitch.Focus();
                return;
            }
            if (cbWirelessChannel.SelectedIndex == -1)
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请选择无线信道");
                cbWirelessChannel.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(TxtResistanceAlarmUpperLimit.Text))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请填写手环电阻报警上限值");
                TxtResistanceAlarmUpperLimit.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(TxtResistanceAlarmLowerLimit.Text))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请填写手环电阻报警下限值");
                TxtResistanceAlarmLowerLimit.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(TxtResistanceAlarmUpperLimit1.Text))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请填写静电皮电阻报警上限值");
                TxtResistanceAlarmUpperLimit1.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(TxtResistanceAlarmLowerLimit1.Text))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请填写静电皮电阻报警下限值");
                TxtResistanceAlarmLowerLimit1.Focus();
                return;
            }
            // The alarm-time fields are checked only when the last configuration read showed them.
            if (alarmTime.Visibility == Visibility.Visible)
            {
                if (cbGDSwitch.SelectedIndex == -1)
                {
                    App.AddSystemLog(LogLevelEnum.Debug, "请选择通道一光电开关状态");
                    cbGDSwitch.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(NormalAlarmTimeTB.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Debug, "请填写通道一光电报警触发时间");
                    NormalAlarmTimeTB.Focus();
                    return;
                }
                if (cbGDSwitch1.SelectedIndex == -1)
                {
                    App.AddSystemLog(LogLevelEnum.Debug, "请选择通道二光电开关状态");
                    cbGDSwitch1.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(NormalAlarmTimeTB1.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Debug, "请填写通道二光电报警触发时间");
                    NormalAlarmTimeTB1.Focus();
                    return;
                }
            }
            #endregion



            // Combo indexes are the values sent; the checks above rule out -1, so these casts are
            // never negative.
            uint k1Value = (uint)cbWirelessSwitch.SelectedIndex;
            uint k2Value = (uint)cbWirelessChannel.SelectedIndex;
            // k3 is always written as 0, whatever the device reported.
            uint k3Value = 0;
            float k4Value = 0;//通道一电阻报警值
            if (!float.TryParse(TxtResistanceAlarmUpperLimit.Text, out k4Value))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "手环电阻报警上限值格式不正确");
                TxtResistanceAlarmUpperLimit.Focus();
                return;
            }
            float k5Value = 0;//通道一电阻恢复值
            if (!float.TryParse(TxtResistanceAlarmLowerLimit.Text, out k5Value))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "手环电阻报警下限值格式不正确");
                TxtResistanceAlarmLowerLimit.Focus();
                return;
            }
            float k6Value = 0;//通道二电阻报警值
            if (!float.TryParse(TxtResistanceAlarmUpperLimit1.Text, out k6Value))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "静电皮电阻报警上限值格式不正确");
                TxtResistanceAlarmUpperLimit1.Focus();
                return;
            }
            float k7Value = 0; //通道二电阻恢复值
            if (!float.TryParse(TxtResistanceAlarmLowerLimit1.Text, out k7Value))
            {
                App.AddSystemLog(LogLevelEnum.Debug, "静电皮电阻报警下限值格式不正确");
                TxtResistanceAlarmLowerLimit1.Focus();
                return;
            }
            List<uint> configurationValue = new List<uint>();
            #region //添加到集合中
            configurationValue.Add(k1Value);
            configurationValue.Add(k2Value);
            configurationValue.Add(k3Value);
            // Resistances are sent in hundredths, rounded with Math.Round's default to-even rule:
            // 12.34 becomes 1234, and 0.125 gives 12.5, which rounds to 12.
            configurationValue.Add((uint)Math.Round(k4Value * 100));
            configurationValue.Add((uint)Math.Round(k5Value * 100));
            configurationValue.Add((uint)Math.Round(k6Value * 100));
            configurationValue.Add((uint)Math.Round(k7Value * 100));
            byte[] cmdData;
            if (alarmTime.Visibility == Visibility.Visible)
            {
                uint k8Value = (uint)cbGDSwitch.SelectedIndex;
                decimal k9Value = 0;
                // The result of TryParse is ignored: text that cannot be parsed sends 0, and the
                // cast to uint drops any fraction, so 2.9 is sent as 2.
                decimal.TryParse(NormalAlarmTimeTB.Text, out k9Value);
                uint k10Value = (uint)cbGDSwitch1.SelectedIndex;
                decimal k11Value = 0;
                decimal.TryParse(NormalAlarmTimeTB1.Text, out k11Value);
                configurationValue.Add(k8Value);
                configurationValue.Add((uint)k9Value);
                configurationValue.Add(k10Value);
                configurationValue.Add((uint)k11Value);
                // Both branches make the same call; they differ only in list length, 11 values
                // here and 7 in the else branch.
                cmdData = cmd.GetWriteConfigurationParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, configurationValue);
            }
            else
            {
                cmdData = cmd.GetWriteConfigurationParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, configurationValue);
            }


            // Sends through every transport that exists; the null-conditional calls skip a serial
            // or TCP helper that is not open.
            App.SerialPortHelper?.SendData(cmdData);
            App.TcpHelper?.SendDataSync(cmdData);
            App.TcpServerSendData(cmdData);
            #endregion
        }

        private void LoraWriteOutputStateParam(byte[] redata)
        {
        }

        /// <summary>
        /// Shows the channel reported in byte 11 as a frequency; replies shorter than 13 bytes are
        /// dropped.
        /// </summary>
        private void LoraWriteOutputStateInformation(byte[] redata)
        {
            if (redata.Length < 13)
            {
                return;
            }
            else
            {
                if (redata[10] == 0)
                {
                    App.AddSystemLog(LogLevelEnum.Debug, "读lora信道成功!");
                }
                else
                {
                    App.AddSystemLog(LogLevelEnum.Debug, $"读lora信道失败,错误码{redata[10]}!");
                }
                // The frequency is value / 2 + 410, so 34 gives 427 MHz. The text is set even when
                // the status byte reports failure, and the change raises
                // InformationTxt_TextChanged.
                InformationTxt.Text = ((double)redata[11] / 2 + 410).ToString();
            }
        }

        /// <summary>
        /// 指令通信验证
        /// </summary>
        /// <returns></returns>
        public bool CommValidate(string key = "")
        {
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogLevelEnum.Debug, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }

            return true;
        }

        private void BtnTest_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;

            // The test frame is built separately for each transport and sent wherever one is
            // available.
            App.SerialPortHelper?.SendData(cmd.GetTestCmd(App.DeviceLocalAddress, 1));
            App.TcpHelper?.SendDataSync(cmd.GetTestCmd(App.DeviceLocalAddress, 1));
            App.TcpServerSendData(cmd.GetTestCmd(App.DeviceLocalAddress, 1));
            App.AddSystemLog(LogLevelEnum.Debug, "测试指令已发送");
        }
        /// <summary>
        /// RF频段切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRFVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRFVersion.SelectedItem == null) return;
            WuxianVersion wx = cbRFVersion.SelectedItem as WuxianVersion;
            int xh = wx.xh;
            // Find cannot miss here, because the selected item comes from the same
            // WuxianVersionList.
            cbWirelessChannel.ItemsSource = WuxianVersionList.Find(item => item.xh == xh).WuxianXinList;
            // Selects the item whose value is 7; if the combo's values are the xh numbers, that is
            // the top channel of the band.
            cbWirelessChannel.SelectedValue = 7;
        }

        /// <summary>
        /// 1 when the radio button named loraRbtOpen is checked, 0 for any other button this
        /// handler receives.
        /// </summary>
        private uint loraChecked = 0;
        private void loraRbt_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rbt = sender as RadioButton;
            if (rbt == null) return;
            if (rbt.Name == "loraRbtOpen")
            {
                this.loraChecked = 1;
            }
            else
            {
                this.loraChecked = 0;
            }
        }

        private void btnReadlora_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;
            // This call passes the target address as well as the local address.
            byte[] m = cmd.GetReadLoraPatternCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SendData(m);
        }
        private void btnWritelora_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnReadloraInformat_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;
            byte[] m = cmd.GetReadLoraInformationCmd(1, App.DeviceLocalAddress);
            App.SendData(m);

        }
        /// <summary>
        /// Writes the LoRa channel with no connection check. It accepts any frequency from 410 up.
        /// </summary>
        private void btnWriteloraInformat_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(InformationTxt.Text)) return;
            double frequency;
            if (!double.TryParse(InformationTxt.Text, out frequency) || frequency < 410)
            {
                App.AddSystemLog(LogLevelEnum.Debug, "请填写有效的信道频率");
                return;
            }
            // Inverse of the read formula: (frequency − 410) × 2, truncated by the uint cast, so
            // 431.5 sends 43 and 427.3 sends 34.
            byte[] m = cmd.GetWriteLoraInforamtionCmd(1, App.DeviceLocalAddress, (uint)((frequency - 410) * 2));
            App.SerialPortHelper?.SendData(m);
            App.TcpHelper?.SendDataSync(m);
            App.TcpServerSendData(m);
        }
        private void btnReadloraRate_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
                return;
            byte[] m = cmd.GetReadLoraRateCmd(1, App.DeviceLocalAddress);
            App.SendData(m);

        }
        private void btnWriteloraRate_Click(object sender, RoutedEventArgs e)
        {
            // Requires a rate to be selected; with none selected, SelectedValue is null and
            // ToString throws.
            uint row = uint.Parse(loraRate.SelectedValue.ToString());
            byte[] m = cmd.GetWriteLoraRateCmd(1, App.DeviceLocalAddress, row);
            App.SerialPortHelper?.SendData(m);
            App.TcpHelper?.SendDataSync(m);
            App.TcpServerSendData(m);
        }

        /// <summary>
        /// Sent to every available transport with no connection check, as in the rate and channel
        /// writes.
        /// </summary>
        private void btnWriteloraData_Click(object sender, RoutedEventArgs e)
        {
            byte[] m = cmd.GetWriteLoraDataCmd(1, App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(m);
            App.TcpHelper?.SendDataSync(m);
            App.TcpServerSendData(m);
        }
        /// <summary>
        /// Asks for a factory reset; the device's answer is logged under command 112 with
        /// sub-command 2.
        /// </summary>
        private void btnWriteloraRecover_Click(object sender, RoutedEventArgs e)
        {
            byte[] m = cmd.GetWriteLoraRecoverCmd(1, App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(m);
            App.TcpHelper?.SendDataSync(m);
            App.TcpServerSendData(m);
        }

        /// <summary>
        /// Shows the channel value that a write would use. The null check covers the event firing
        /// before the named element exists. Here 427.3 is shown as 34.6, while
        /// btnWriteloraInformat_Click would send 34.
        /// </summary>
        private void InformationTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = (TextBox)sender;
            if (ComputedInformation == null) return;
            double frequency;
            if (String.IsNullOrEmpty(item.Text) || !double.TryParse(item.Text, out frequency))
                ComputedInformation.Text = "0";
            else
                ComputedInformation.Text = $"(信道值:{(frequency - 410) * 2})";
        }

        /// <summary>
        /// Indexes 0 and 1 show the rf433 panel and index 2 shows the loar panel. Any other index,
        /// such as -1, leaves both panels unchanged.
        /// </summary>
        private void cbWirelessSwitch_DataContextChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbWirelessSwitch.SelectedIndex == 0)
            {
                loar.Visibility = Visibility.Collapsed;
                rf433.Visibility = Visibility.Visible;
            }
            if (cbWirelessSwitch.SelectedIndex == 1)
            {
                loar.Visibility = Visibility.Collapsed;
                rf433.Visibility = Visibility.Visible;
            }
            else if (cbWirelessSwitch.SelectedIndex == 2)
            {
                loar.Visibility = Visibility.Visible;
                rf433.Visibility = Visibility.Collapsed;
            }
        }
    }
}
