/*
 * A WPF test page that sends command frames to a device and shows the parsed replies. Each button
 * handler builds a frame with the shared cmd object, usually from App.DeviceLocalAddress and
 * App.DeviceTargetAddress, and passes it to SendData, which writes it to the serial port, TCP
 * client and TCP server at once. Replies from any of the three transports go to ReceiveByte. It
 * validates the frame, branches on the function code at byte 6, and then either logs a success
 * message or calls a handler that parses the frame with cmd and writes the result to controls on
 * the UI thread. Replies are not matched to requests, so any valid frame updates whatever fields
 * its function code selects.
 */
using CommandHelper;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using SP_ANWG_LORA100A;
namespace SP_CW_MILAFEN
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : TestToolMain.BasePage
    {
        /// <summary>
        /// Builds every outgoing frame and parses every incoming one, so the send and receive paths
        /// share this single instance.
        /// </summary>
        private SP_CW_MILAFENCmd cmd = new SP_CW_MILAFENCmd();
        /// <summary>
        /// Bound as the page DataContext; HandleReadState writes its State so that bound controls
        /// refresh.
        /// </summary>
        private MoData mo = new MoData();

        public MainPage()
        {
            InitializeComponent();
            // The serial helper is app-wide and may be null when no serial port is in use, so
            // BreakTime is changed only when it exists; the change applies to the shared helper,
            // not just this page.
            if (TestToolMain.App.SerialPortHelper != null)
                TestToolMain.App.SerialPortHelper.BreakTime = 30;

            // Starting on index 0 means Set_Click sends 0x0a unless the user picks another entry.
            cbFrequency.SelectedIndex = 0;
            // Must follow InitializeComponent so the bindings declared in XAML see mo.
            this.DataContext = mo;
        }

        /// <summary>
        /// 获取设备类型代码
        /// </summary>
        /// <returns></returns>
        public override byte GetProductCode()
        {
            // The product code this page reports to the base page is the fixed byte 0xFF.
            return 0xFF;
        }

        /// <summary>
        /// 串口数据响应
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // All three transport callbacks forward to the same routine, so a reply is handled the
            // same way whichever channel delivered it.
            ReceiveByte(bytes);
        }
        /// <summary>
        /// tcp客户端模式数据响应
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }
        /// <summary>
        /// tcp服务端模式数据响应
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="bytes"></param>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            // The sender endpoint is ignored; replies from every TCP client are treated alike.
            ReceiveByte(bytes);
        }

        private void ReceiveByte(byte[] bytes)
        {
            // The parser returns a string map. "DataCorrect" holds "true" for a valid frame, and
            // on failure "DataNotCorrectReason" carries the text that is logged below.
            Dictionary<string, string> dic = cmd.CheckReceiceData(bytes);
            if (dic["DataCorrect"] == "true")
            {
                // The function code is read only after validation passes and sits at offset 6. A
                // code with no matching case falls through the switch, and the frame is silently
                // ignored.
                byte FunCode = bytes[6];
                switch (FunCode)
                {
                    //恢复复位指令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.RESET:
                        // Acknowledgement-only replies like this one just log a success line and
                        // do not look at any payload bytes.
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "设备复位成功");
                        break;
                    //恢复联机指令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.COUNT:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "设备联机成功");
                        break;
                    //设备地址响应指令 
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.INFO:
                        // Replies that carry data are routed to a handler that parses the frame
                        // and updates the UI.
                        HandleReadInfo(bytes);
                        break;
                    //读状态响应指令 
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.ST:
                        HandleReadState(bytes);
                        break;
                    //读设备内容响应指令 
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.DEVICECONTENT:
                        HandleReadDeviceContent(bytes);
                        break;
                    //读模式指令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.MODE:
                        HandleReadModel(bytes);
                        break;
                    //写模式指令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETMODE:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "写学习模式成功");
                        break;
                    //启动学习功能指令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.START_MODEL:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "启动学习功能成功");
                        break;
                    //读取区域参数文本表格
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.READRANGETEXT:
                        HandleReadRangeText(bytes);
                        break;
                    //写区域参数文本表格
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETRANGETEXT:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "写距离检测控制参数成功");
                        break;
                    //读取检测距离参考值
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.DETECTIONRANGE:
                        HandleDetectionRange(bytes);
                        break;
                    //写检测距离参考值
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETRANGRE:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "写学习保存的距离参考值成功");
                        break;
                    //读实时距离检测值
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.CURRENTDETECTIONRANGE:
                        HandleCurrentDetectionRange(bytes);
                        break;
                    //读取串口通信设置
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.DEVICEBAUDRATE:
                        HandDeviceBaudRate(bytes);
                        break;
                    //设置串口通信
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETDEVICECOMM:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "设置从机串口参数成功");
                        break;
                    //修改从机模块无线通信信道
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETCOMMUNICATION:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "修改从机模块通信信道成功");
                        break;
                    //读从机已设通信地址
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.READCOMMUNICATION:
                        HandleReadWirelessCommuniation(bytes);
                        break;
                    //读无线通信速率
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.WIRELESSCOMMUNIATIONRATE:
                        HandleReadWirelssCommuniationRate(bytes);
                        break;
                    //修改通信速率
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETWIRELESSRATE:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "修改从机模块无线通信速率成功");
                        break;
                    //读设备软件固件版本编码
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.VERSION:
                        HandleReadVersion(bytes);
                        break;
                    //读模块地址2
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.READADDRESS:
                        HandleReadAddress(bytes);
                        break;
                    //设置模块地址
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETADDRESS:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "修改从机地址成功");
                        break;
                    //恢复出厂设置
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.FACTORYDATARESET:
                        HandleFactoryDataReset(bytes);
                        break;
                    //读取模块定时重启时间范围
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.RESTARTIME:
                        HandleRestartime(bytes);
                        break;
                    //设置模块定时重启命令
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETRESTARTIME:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "写模块定时重启命令成功");
                        break;
                    // Reply to a sensitivity read; it fills the trigger and release boxes so they
                    // can be edited and written back.
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SENSITIVITY:
                        HandSensitivitye(bytes);
                        break;
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.SETSENSITIVITY:
                        // Acknowledgement of the sensitivity write sent by
                        // BtntWriteSensitivity_Click.
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "写传感器触发和释放灵敏度成功");
                        break;
                    case (byte)SP_CW_MILAFENCmd.ExeFunCode.LORARSSI:
                        // Reply to the LoRa RSSI read; the displayed value is offset in
                        // HandLoRaRssi.
                        HandLoRaRssi(bytes);
                        break;
                }
            }
            else
            {
                // A rejected frame is logged twice. The parser's reason goes to the serial-port
                // log, and the raw bytes, decoded as GB2312 text, go to the system log, so plain
                // text the device sends outside the frame format can still be read.
                TestToolMain.App.AddSerialPortLog(TestToolMain.LogEntity.LogLevelEnum.WARN, dic["DataNotCorrectReason"]);
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, System.Text.Encoding.GetEncoding("gb2312").GetString(bytes));
            }
        }

        /// <summary>
        /// 处理模块接收通信信道响应指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadWirelessCommuniation(byte[] bytes)
        {
            // The parser signals failure with a negative number, and only values of zero or more
            // reach the text box.
            int model = cmd.HandleReadWirelessCommuniationResponse(bytes);
            if (model >= 0)
            {
                // Controls can only be touched on the UI thread, so the update is marshalled
                // there. Invoke is synchronous, so the receiving thread waits until the text is
                // set.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    txtWirelessCommuniation.Text = model.ToString();
                });
            }
        }

        /// <summary>
        /// 处理模块无线通讯速率
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadWirelssCommuniationRate(byte[] bytes)
        {
            // Same contract as the channel read: a negative result means the frame could not be
            // parsed, and nothing is shown.
            int model = cmd.HandleReadWirelessCommuniationRateResponse(bytes);
            if (model >= 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The shown rate is the value the user edits and sends back through
                    // BtnWriteWirelessRate_Click.
                    txtWirelssCommuniationRate.Text = model.ToString();
                });
            }
        }
        /// <summary>
        /// 处理模块版本指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadVersion(byte[] bytes)
        {
            // These strings are passed to the parser, which uses them as keys in the map it
            // returns. The same strings must be used to read the map, or the indexer throws
            // KeyNotFoundException.
            String IDoneKey = "IDoneKey";
            String IDtwoKey = "IDtwoKey";
            Dictionary<string, string> ret = cmd.HandleReadVersionResponse(bytes, IDoneKey, IDtwoKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Only the second parsed value is displayed; the value under IDoneKey is unused
                // here.
                txtVersion.Text = ret[IDtwoKey].ToString();
            });
        }

        /// <summary>
        /// 处理模块地址2指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadAddress(byte[] bytes)
        {
            String IDoneKey = "IDoneKey";
            String IDtwoKey = "IDtwoKey";

            // The parser is given two keys, but only the first one is read below.
            Dictionary<string, string> ret = cmd.HandleReadAddress2Response(bytes, IDoneKey, IDtwoKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The value shown is the one BtntWriteAddress_Click parses back as the address
                // high part.
                txtTopAddress.Text = ret[IDoneKey].ToString();
            });
        }
        /// <summary>
        /// 处理模块恢复出厂设置指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleFactoryDataReset(byte[] bytes)
        {
            // Offset 10 is the status byte. Zero logs success and any other value logs failure.
            int result = bytes[10];
            if (result == 0)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "恢复出厂设置成功");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "恢复出厂设置失败");
            }
        }
        /// <summary>
        /// 处理模块定时重启设置指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleRestartime(byte[] bytes)
        {
            String IDoneKey = "IDoneKey";
            String IDtwoKey = "IDtwoKey";
            String IDthreeKey = "IDthreeKey";
            String IDfourKey = "IDfourKey";

            // Four integers come back: restart hour and minute, then initialisation hour and
            // minute. BtntWriteTimedRestart_Click sends them back in the same order.
            Dictionary<string, int> ret = cmd.HandleReadRestartTimeResponse(bytes, IDoneKey, IDtwoKey, IDthreeKey, IDfourKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtRestartTimeHour.Text = ret[IDoneKey].ToString();
                txtRestartTimeMinute.Text = ret[IDtwoKey].ToString();

                txtRestatTimeInitializationHour.Text = ret[IDthreeKey].ToString();
                txtRestartimeInitializationMinute.Text = ret[IDfourKey].ToString();
            });
        }
        /// <summary>
        /// 处理传感器触发和释放灵敏度指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandSensitivitye(byte[] bytes)
        {
            String IDoneKey = "IDoneKey";
            String IDtwoKey = "IDtwoKey";

            // The first value is the trigger sensitivity and the second the release sensitivity,
            // matching the argument order of the write command.
            Dictionary<string, int> ret = cmd.HandleReadSensitivityeResponse(bytes, IDoneKey, IDtwoKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtTriggerSensitivity.Text = ret[IDoneKey].ToString();
                txtReleaseSensitivity.Text = ret[IDtwoKey].ToString();

            });
        }
        /// <summary>
        /// 处理LoRa通讯RSSI 指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandLoRaRssi(byte[] bytes)
        {
            String IDoneKey = "IDoneKey";

            Dictionary<string, int> ret = cmd.HandleReadLoRaRssiResponse(bytes, IDoneKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The parsed raw value is shifted by -137 before display. For example, a raw 80 is
                // shown as -57.
                txtLoRaRssi.Text = (-137 + ret[IDoneKey]).ToString();

            });
        }
        /// <summary>
        /// 处理区域参数文本表格响应 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadRangeText(byte[] bytes)
        {
            String IDoneKey = "IDoneKey";
            String IDtwoKey = "IDtwoKey";
            String IDthreeKey = "IDthreeKey";
            String IDfourKey = "IDfourKey";
            // The four values are trigger distance, distance compensation, rule index and
            // dead-zone error. Button_Click_4 writes them back in the same order.
            Dictionary<string, int> ret = cmd.HandleReadRangeTextResponse(bytes, IDoneKey, IDtwoKey, IDthreeKey, IDfourKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtDistance.Text = ret[IDoneKey].ToString();
                txtDetectDistance.Text = ret[IDtwoKey].ToString();
                // The rule value becomes the combo-box index directly, so cbRule's item order has
                // to follow the device's numbering for the rule.
                cbRule.SelectedIndex = ret[IDthreeKey];
                txtError.Text = ret[IDfourKey].ToString();
            });
        }

        /// <summary>
        /// 处理读取模式响应指令 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadModel(byte[] bytes)
        {
            // A negative value means parsing failed, and the pattern selection is then left
            // unchanged.
            int model = cmd.HandleReadModelResponse(bytes);
            if (model >= 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The mode number is used as the combo-box index. Button_Click_1 maps it back,
                    // sending 1 for index 1 and 0 for anything else.
                    cbPattern.SelectedIndex = model;
                });
            }
        }

        /// <summary>
        /// 处理检测距离参考值响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleDetectionRange(byte[] bytes)
        {
            // No range or sign check is applied, and the value is shown as parsed.
            int Range = cmd.HandDetectionRangeResponse(bytes);
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtDetectionRange.Text = Range.ToString();
            });
        }
        /// <summary>
        /// 处理实时距离检测值响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleCurrentDetectionRange(byte[] bytes)
        {
            // The live distance is shown as parsed. Each read overwrites the box, and it is never
            // written back.
            int Range = cmd.HandCurrentDetectionRangeResponse(bytes);
            Application.Current.Dispatcher.Invoke(() =>
            {
                txtCurrentDetectionRange.Text = Range.ToString();
            });
        }

        /// <summary>
        /// 处理串口通信响应 
        /// </summary>
        /// <param name="bytes"></param>
        private void HandDeviceBaudRate(byte[] bytes)
        {
            string IDoneKey = "IDoneKey";
            string IDtwoKey = "IDtwoKey";
            string IDthreeKey = "IDthreeKey";
            // Baud rate, data bits and parity come back as indices into the three combo boxes.
            // SetBaudRate_Click sends the same indices, so the item order in each box must match
            // the device encoding.
            Dictionary<string, int> ret = cmd.HandDeviceBaudRateResponse(bytes, IDoneKey, IDtwoKey, IDthreeKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                cbBaudRate.SelectedIndex = ret[IDoneKey];
                cbDataBits.SelectedIndex = ret[IDtwoKey];
                cbOddEven.SelectedIndex = ret[IDthreeKey];
            });
        }
        /// <summary>
        /// 读设备内容响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadDeviceContent(byte[] bytes)
        {
            string IDoneKey = "IDoneKey";
            string IDtwoKey = "IDtwoKey";
            string IDthreeKey = "IDthreeKey";
            string IDfourKey = "IDfourKey";
            string IDfiveKey = "IDfiveKey";
            string IDsixKey = "IDsixKey";
            string IDsevenKey = "IDsevenKey";
            // Seven string parts are returned under seven keys, in the order the keys are passed.
            Dictionary<string, string> ret = cmd.HandleReadDeviceContentResponse(bytes, IDoneKey, IDtwoKey, IDthreeKey, IDfourKey, IDfiveKey, IDsixKey, IDsevenKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The seven parts are joined with no separator, in key order, into one ID string.
                ID.Text = ret[IDoneKey].ToString() + ret[IDtwoKey].ToString() + ret[IDthreeKey].ToString() + ret[IDfourKey].ToString() + ret[IDfiveKey].ToString() + ret[IDsixKey].ToString() + ret[IDsevenKey].ToString();
            });
        }

        /// <summary>
        /// 处理读状态响应 
        /// 模式状态、RSSI、IMIE、运行状态、初始化状态
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadState(byte[] bytes)
        {
            string stateKey = "stateKey";
            // The state comes back as an unsigned value.
            Dictionary<string, uint> ret = cmd.HandleReadStateResponse(bytes, stateKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The cast to int is unchecked by default, so a value above int.MaxValue would
                // appear as a negative State.
                mo.State = (int)ret[stateKey];
            });
        }

        /// <summary>
        /// 接收设备地址指令响应
        /// 设备ID，固件版本，编译时间，输入状态，输出状态，工作模式
        /// 传感器工作状态，电源状态
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadInfo(byte[] bytes)
        {
            string ascKey = "ascKey";
            // A single text value is returned under ascKey and shown as-is.
            Dictionary<string, string> ret = cmd.HandleReadInfoResponse(bytes, ascKey);
            Application.Current.Dispatcher.Invoke(() =>
            {
                DeviceInfoTb.Text = ret[ascKey].ToString();
            });
        }

        /// <summary>
        /// 数据发送
        /// </summary>
        /// <param name="redata"></param>
        public void SendData(byte[] redata)
        {
            // Every frame goes to every transport. The null-conditional calls skip the serial and
            // TCP client helpers when they do not exist, while the TCP server send is called
            // unconditionally.
            TestToolMain.App.SerialPortHelper?.SendData(redata);
            TestToolMain.App.TcpHelper?.SendDataSync(redata);
            TestToolMain.App.TcpServerSendData(redata);
        }

        /// <summary>
        /// 复位指令  恢复出厂设置指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other commands, the reset frame is built from the local address and the
            // literal 1 instead of the target address.
            byte[] redata = cmd.GetWriteDeviceResetCmd(TestToolMain.App.DeviceLocalAddress, 1u);
            SendData(redata);
        }
        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Counts as the connection step; its reply function code is logged as a successful
            // link.
            byte[] redata = cmd.GetReadCountParamCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// 读设备信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region 系统

        private void DeviceInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            // The reply is handled by HandleReadInfo, which fills DeviceInfoTb.
            byte[] redata = cmd.GetReadInfoCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void DeviceContent_Click(object sender, RoutedEventArgs e)
        {
            // The reply is handled by HandleReadDeviceContent, which joins the seven returned
            // parts into the ID box.
            byte[] redata = cmd.GetReadDeviceContentCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void State_Click(object sender, RoutedEventArgs e)
        {
            // The reply is handled by HandleReadState, which updates mo.State through data
            // binding.
            byte[] redata = cmd.GetReadDeviceStateCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void Set_Click(object sender, RoutedEventArgs e)
        {
            byte val = 0;
            // Index 0 sends 0x0a and any other index sends 0x09.
            if (cbFrequency.SelectedIndex == 0)
            {
                //低频
                val = 0x0a;
            }
            else
            {
                //高频
                val = 0x09;
            }
            // The frequency frame is built from the value alone, without device addresses.
            byte[] redata = cmd.GetSetFrequencyCmd(val);
            SendData(redata);
        }

        private void SaveSet_Click(object sender, RoutedEventArgs e)
        {
            // The save frame also takes no addresses.
            byte[] redata = cmd.GetSaveSetCmd();
            SendData(redata);
        }
        #endregion

        #region 传感器设置

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Reads the learning mode; the reply sets cbPattern through HandleReadModel.
            byte[] redata = cmd.GetReadModelCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the user is prompted and no frame is sent.
            if (cbPattern.SelectedIndex < 0)
            {
                MessageBox.Show("请选择学习模式");
                return;
            }
            int mode = 0;
            // Index 1 maps to mode 1 and every other index maps to 0, so only two modes can be
            // written from here.
            if (cbPattern.SelectedIndex == 1)
            {
                mode = 1;
            }
            else
            {
                mode = 0;
            }
            byte[] redata = cmd.GetWriteModelCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, mode);
            SendData(redata);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Starts learning on the device; the reply only logs success.
            byte[] redata = cmd.GetStartModelCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // The reply fills the distance, compensation, rule and error fields through
            // HandleReadRangeText.
            byte[] redata = cmd.GetRangeTextCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            int distance = 0, detectDistance = 0, error = 0;
            // Fields are checked in order, and the first failure shows its own message and returns
            // before anything is sent. Because int.TryParse is used, negative numbers are accepted
            // for these three values.
            if (!int.TryParse(txtDistance.Text, out distance))
            {
                MessageBox.Show("请填写正确的触发距离");
                return;
            }
            if (!int.TryParse(txtDetectDistance.Text, out detectDistance))
            {
                MessageBox.Show("请填写正确的检测距离补偿值");
                return;
            }
            if (cbRule.SelectedIndex < 0)
            {
                MessageBox.Show("请选择运算规则");
                return;
            }
            if (!int.TryParse(txtError.Text, out error))
            {
                MessageBox.Show("请填写正确的死区允许误差值");
                return;
            }
            // The rule is sent as the raw combo-box index, the same index the read reply sets.
            byte[] redata = cmd.GetWriteRangeTextCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, distance, detectDistance, cbRule.SelectedIndex, error);
            SendData(redata);
        }
        /// <summary>
        /// 读取检测距离
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetDetectionRangeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// 写入检测距离
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            uint result = 0;
            // uint.TryParse rejects negative and non-numeric text, so only values from 0 up to
            // uint.MaxValue are sent.
            if (!uint.TryParse(txtDetectionRange.Text, out result))
            {
                MessageBox.Show("请填写正确的检测距离参考值");
                return;
            }
            byte[] redata = cmd.GetWriteDetectionRangeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, result);
            SendData(redata);
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            // Reads the live distance; the reply fills txtCurrentDetectionRange.
            byte[] redata = cmd.GetCurrentDetectionRangeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
        #endregion

        #region 设备通信设置

        private void ReadBaudRate_Click(object sender, RoutedEventArgs e)
        {
            // The reply selects the three serial-setting combo boxes by index.
            byte[] redata = cmd.GetDeviceBaudRateCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// 写设备通讯设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetBaudRate_Click(object sender, RoutedEventArgs e)
        {
            // All three combo boxes must have a selection before the frame is built. Each missing
            // choice stops the send with its own message.
            if (cbBaudRate.SelectedIndex < 0)
            {
                MessageBox.Show("请选择串口波特率");
                return;
            }
            if (cbDataBits.SelectedIndex < 0)
            {
                MessageBox.Show("请选择串口数据位");
                return;
            }
            if (cbOddEven.SelectedIndex < 0)
            {
                MessageBox.Show("请选择串口奇偶校验");
                return;
            }
            // The three selected indices are sent as they are, which is the same encoding the read
            // reply uses.
            byte[] redata = cmd.GetWriteDeviceBaudRateCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, cbBaudRate.SelectedIndex, cbDataBits.SelectedIndex, cbOddEven.SelectedIndex);
            SendData(redata);
        }

        #endregion

        #region 无线通信设速率置

        private void BtnCommunication_Click(object sender, RoutedEventArgs e)
        {
            uint result = 0;
            // The channel must parse as an unsigned integer, otherwise nothing is sent.
            if (!uint.TryParse(txtWirelessCommuniation.Text, out result))
            {
                MessageBox.Show("请填写正确的通讯信道");
                return;
            }
            byte[] redata = cmd.GetWriteCommunicationCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, result);
            SendData(redata);
        }

        private void BtnReadWireless_Click(object sender, RoutedEventArgs e)
        {
            // The reply is parsed by HandleReadWirelessCommuniation and shown only when
            // non-negative.
            byte[] redata = cmd.GetWirelessCommuniationCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtnReadirelessRate_Click(object sender, RoutedEventArgs e)
        {
            // The reply fills txtWirelssCommuniationRate, which is the same box the write below
            // reads from.
            byte[] redata = cmd.GetWirelssCommuniationRateCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtnWriteWirelessRate_Click(object sender, RoutedEventArgs e)
        {
            uint result = 0;
            if (!uint.TryParse(txtWirelssCommuniationRate.Text, out result))
            {
                MessageBox.Show("请填写正确的无线通信速率");
                return;
            }
            // The rate is framed with GetWriteWriteWirelessRateCmd2.
            byte[] redata = cmd.GetWriteWriteWirelessRateCmd2(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, result);
            SendData(redata);
        }
        #endregion

        #region 硬件和地址设置

        private void BtnVersion_Click(object sender, RoutedEventArgs e)
        {
            // Only the second value of the version reply is displayed.
            byte[] redata = cmd.GetReadVersionCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtntReadAddress_Click(object sender, RoutedEventArgs e)
        {
            // The reply's first value fills txtTopAddress.
            byte[] redata = cmd.GetReadAddressCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtntWriteAddress_Click(object sender, RoutedEventArgs e)
        {
            uint result = 0;
            // The address high part must parse as an unsigned integer before a frame is built.
            if (!uint.TryParse(txtTopAddress.Text, out result))
            {
                MessageBox.Show("请填写正确的地址高位");
                return;
            }
            // The parsed value is framed with GetWriteWriteWirelessRateCmd, the variant without
            // the 2 suffix.
            byte[] redata = cmd.GetWriteWriteWirelessRateCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, result);
            SendData(redata);
        }
        #endregion

        #region 恢复出厂设置

        private void BtnFactoryDataReset_Click(object sender, RoutedEventArgs e)
        {
            // The reply's status byte at offset 10 decides between the success and failure log
            // lines.
            byte[] redata = cmd.GetFactoryDataResetCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
        #endregion

        #region 定时重启

        private void BtntReadTimedRestart_Click(object sender, RoutedEventArgs e)
        {
            // The reply fills the four restart and initialisation boxes through HandleRestartime.
            byte[] redata = cmd.GetReadRestartTimeRangeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtntWriteTimedRestart_Click(object sender, RoutedEventArgs e)
        {
            // Despite their names, delayTime and periodTime hold the restart hour and minute. The
            // four values are passed in the same order HandleRestartime reads them.
            uint delayTime = 0;
            if (!uint.TryParse(txtRestartTimeHour.Text, out delayTime))
            {
                MessageBox.Show("请填写正确的重启时间（小时）");
                return;
            }
            uint periodTime = 0;
            if (!uint.TryParse(txtRestartTimeMinute.Text, out periodTime))
            {
                MessageBox.Show("请填写正确的重启时间（分钟）");
                return;
            }

            uint delayInitializationTime = 0;
            if (!uint.TryParse(txtRestatTimeInitializationHour.Text, out delayInitializationTime))
            {
                MessageBox.Show("请填写正确的定时初始化时间（小时）");
                return;
            }
            uint periodInitializationTime = 0;
            if (!uint.TryParse(txtRestartimeInitializationMinute.Text, out periodInitializationTime))
            {
                MessageBox.Show("请填写正确的定时初始化时间（分钟）");
                return;
            }

            // All four fields have been validated as unsigned integers. No hour or minute range
            // check is made before sending.
            byte[] redata = cmd.GetWriteRestartTimeRangeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, delayTime, periodTime, delayInitializationTime, periodInitializationTime);
            SendData(redata);
        }

        #endregion

        private void BtntReadSensitivity_Click(object sender, RoutedEventArgs e)
        {
            // The reply fills the trigger and release sensitivity boxes.
            byte[] redata = cmd.GetReadSensitivityeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }

        private void BtntWriteSensitivity_Click(object sender, RoutedEventArgs e)
        {
            // Here delayTime holds the trigger sensitivity and periodTime the release sensitivity,
            // both validated as unsigned integers before sending.
            uint delayTime = 0;
            if (!uint.TryParse(txtTriggerSensitivity.Text, out delayTime))
            {
                MessageBox.Show("请填写正确的触发灵敏度");
                return;
            }
            uint periodTime = 0;
            if (!uint.TryParse(txtReleaseSensitivity.Text, out periodTime))
            {
                MessageBox.Show("请填写正确的释放灵敏度");
                return;
            }
            byte[] redata = cmd.GetWriteSensitivityeCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, delayTime, periodTime);
            SendData(redata);
        }

        private void BtntReadLoRaRssi_Click(object sender, RoutedEventArgs e)
        {
            // The reply is shown by HandLoRaRssi with 137 subtracted from the raw value.
            byte[] redata = cmd.GetReadLoRaRssiCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress);
            SendData(redata);
        }
    }
}
