/*
 * Backs a WPF page that talks to one device type. Button handlers build request frames with the
 * shared SPJD01CCmd helper and send each frame to every configured channel: serial port, TCP
 * client and TCP server. Replies from any of those channels funnel into OnDataReceive. That method
 * validates the frame, dispatches on the bytes at indices 6, 9 and often 5, parses the payload
 * with the matching Handle method, and updates controls and the system log on the UI thread. Reads
 * fill the form; most writes only log an acknowledgement, so whatever the user leaves in the form
 * is what the next write sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;
using TestToolMain.Helper;

namespace DeviceModels
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Single builder and parser for this page. The send handlers, OnDataReceive and
        /// GetProductCode all use this one instance, so request and reply formats stay paired.
        /// </summary>
        private CommandHelper.SPJD01CCmd cmd = new CommandHelper.SPJD01CCmd();
        public MainPage()
        {
            InitializeComponent();
            // The serial helper is optional. BreakTime is set only if a helper already exists when
            // the page is constructed; a helper created later keeps its own value.
            if (App.SerialPortHelper != null)
            {
                App.SerialPortHelper.BreakTime = 30;
            }
        }

        /// <summary>
        /// All three transport callbacks collapse into OnDataReceive, so a reply is handled the
        /// same way whether it came by TCP client, serial port or TCP server. The server endpoint
        /// is ignored.
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// Reports the product code taken from the command helper rather than a value held by the
        /// page.
        /// </summary>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// Nothing is reset on hide or show, so control values stay as they were between visits.
        /// </summary>
        public override void OnPageHide()
        {
        }

        public override void OnPageShow()
        {
        }

        /// <summary>
        /// Has three outcomes. A frame the helper accepts is dispatched to a control update or log
        /// line. An invalid frame over 30 bytes is logged as text. Any other invalid frame is
        /// logged as hex together with the helper's reason. Accepted frames matching no case and
        /// item are ignored without a log entry.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            var oDic = cmd.CheckReceiceData(bytes);
            // The flag is compared as the string "true", so any other value falls through to the
            // logging branches below.
            if (oDic["DataCorrect"] == "true")
            {
                // Index 6 selects the case and index 9 selects the item within it. An accepted
                // frame shorter than 10 bytes throws IndexOutOfRangeException here; the status
                // checks also need an index 10.
                var oYW = bytes[6];
                var oMC = bytes[9];
                switch (oYW)
                {
                    case 0x50:
                        // These ifs are not chained, but each one tests a different pair of index
                        // 9 and index 5 values, so at most one runs per frame.
                        if (oMC == 0x01 && bytes[5] == 0x0A)
                        {
                            // Invoke runs the lambda on the UI thread and blocks the receiving
                            // thread until it finishes, so controls are never touched from
                            // whichever thread delivered the bytes.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleReadWrilessResponse(bytes, "k");
                                // The parsed value is used directly as a combo index. If the index
                                // changes, WirelessTB_SelectionChanged fires and switches which
                                // settings group is visible.
                                this.WirelessTB.SelectedIndex = (int)oResult["k"];
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读无线模式成功！");
                            });
                        }
                        // RF433 parameters come back as two fields; only k is shown, as the combo
                        // index.
                        if (oMC == 0x02 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleReadRF433ParamResponse(bytes, "k","k1");
                                this.Rf433ParamCombo.SelectedIndex = (int)oResult["k"];
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读RF433配置参数成功！");
                            });
                        }
                        if (oMC == 0x03 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // The key names passed in are the ones read back from the result
                                // dictionary below, so the two lists must stay in step.
                                var oParams = new List<string>() { "k1", "k2", "k3", "k4", "k5" };
                                var oResult = cmd.HandleReadDeviceParamResponse(bytes, oParams);
                                this.UpperLimitTB.Text = oResult["k1"].ToString();
                                this.LowerLimitTB.Text = oResult["k2"].ToString();
                                // The device's k3 is one-based while the combo is zero-based;
                                // WriteParamBtn_Click adds the 1 back. For example, k3 = 2 selects
                                // index 1. k4 maps to the index unchanged.
                                this.jcTypeCB.SelectedIndex = int.Parse(oResult["k3"].ToString()) - 1;
                                this.gdTypeCB.SelectedIndex = int.Parse(oResult["k4"].ToString());
                                this.NormalAlarmTimeTB.Text = oResult["k5"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读设备配置参数成功！");
                            });
                        }
                        if (oMC == 0x03 && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // In frames with 0x0C at index 5, index 10 is a status byte. 0x00
                                // means success and the payload is parsed; any other value is
                                // appended in decimal to the failure log entry.
                                if(bytes[10]== 0x00)
                                {
                                    var oResult = cmd.HandleReadLoraRResponse(bytes, "k");
                                    this.xdLorat.Text = "信道：" + oResult["k"].ToString();
                                    // Converts the channel number to the value shown in the
                                    // editable box as 0.5 × k + 410. For example, k = 21 gives
                                    // 420.5. Button_Click_15 applies the inverse when writing.
                                    this.xdLora.Text = (0.5 * oResult["k"] + 410).ToString();
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读lora信道成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读lora信道失败！"+bytes[10].ToString());
                                }
                            });
                        }
                        // The rate reply uses the same status convention as the channel reply; the
                        // parsed value becomes the xlLora combo index.
                        if (oMC == 0x0d && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (bytes[10] == 0x00)
                                {
                                    var oResult = cmd.HandleReadLoraSResponse(bytes, "k");
                                    this.xlLora.SelectedIndex = (int)oResult["k"];
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读lora速率成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读lora速率失败！" + bytes[10].ToString());
                                }
                            });
                        }
                        break;
                    case 0x52:
                        if (oMC == 0x01 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // The status text is shown as parsed. The second field is the
                                // scaled value handled on the next lines.
                                var oResult = cmd.HandleReadDeviceStatusResponse(bytes, "k","k1");
                                this.DeviceStatusTB.Text = oResult["k"].ToString();
                                // k1 arrives in hundredths. Dividing by 100.0 keeps the decimals,
                                // so 1234 becomes 12.34.
                                this.RvalueTB.Text = (oResult["k1"]/100.0).ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "查询静电仪工作状态成功！");
                            });
                        }
                        break;
                    case 0x70:
                        // Write acknowledgements carry no data to show, so they only log. The 0x0A
                        // acknowledgements log success without checking a status; the 0x0C ones
                        // below check index 10 as the reads do.
                        if (oMC == 0x01 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写无线模式成功！");
                            });
                        }
                        if (oMC == 0x02 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写RF433配置参数成功！");
                            });
                        }
                        if (oMC == 0x03 && bytes[5] == 0x0A)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写设备配置参数成功！");
                            });
                        }
                        // The 0x0C acknowledgements reuse item numbers 0x01 to 0x03 from the 0x0A
                        // ones; only index 5 tells them apart.
                        if (oMC == 0x01 && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if(bytes[10]== 0x00)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "保存数据成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "保存数据失败！" + bytes[10].ToString());
                                }
                                
                            });
                        }
                        if (oMC == 0x02 && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (bytes[10] == 0x00)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "lora模块恢复出厂设置成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "lora模块恢复出厂设置失败！" + bytes[10].ToString());
                                }

                            });
                        }
                        if (oMC == 0x03 && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (bytes[10] == 0x00)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写lora信道成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写lora信道失败！" + bytes[10].ToString());
                                }

                            });
                        }
                        if (oMC == 0x0d && bytes[5] == 0x0C)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (bytes[10] == 0x00)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写lora速率成功！");
                                }
                                else
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写lora速率失败！" + bytes[10].ToString());
                                }

                            });
                        }
                        break;
                    case 0x56:
                        // From here on, the cases do not check index 5; only index 9 selects the
                        // branch.
                        if (oMC == 0x01)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Two version fields are filled from one reply.
                                var oResult = cmd.HandleReadVersionResponse(bytes, "k", "k1");
                                this.Version.Text = oResult["k"].ToString();
                                this.Version1.Text = oResult["k1"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读版本号成功！");
                            });
                        }
                        break;
                    case 0x43:
                        // In this case the item byte chooses which single measured or calibrated
                        // value is shown.
                        if (oMC == 0x01)//线阻
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleReadXRResponse(bytes, "k");
                                this.LineResistanceTB.Text = oResult["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读线阻阻值成功！");
                            });
                        }
                        else if(oMC == 0x02)//5Ω电阻校准实际值
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleRead5RResponse(bytes, "k");
                                this.Sample5RTB.Text = oResult["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读5Ω采样电阻校准实际值成功！");
                            });
                        }
                        else if (oMC == 0x03)//100Ω电阻校准实际值
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleRead100RResponse(bytes, "k");
                                this.Sample100RTB.Text = oResult["k"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读100Ω采样电阻校准实际值成功！");
                            });
                        }
                        else if (oMC == 0x04)//补偿增益
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var oResult = cmd.HandleReadVFResponse(bytes, "k", "k2");
                                // k is the compensation switch: 0x01 shows on (开启), and any other
                                // value shows off. The offset buttons are enabled only when k is
                                // exactly 0x00, so a value other than 0 or 1 shows off yet
                                // disables them.
                                this.CompensationStateTB.Text = oResult["k"] == 0x01 ? "开启" : "关闭";
                                this.OffsetToggleBtn1.IsEnabled = oResult["k"] == 0x00;
                                this.OffsetToggleBtn2.IsEnabled = oResult["k"] == 0x00;
                                this.GetOffsetBtn.IsEnabled = oResult["k"] == 0x00;
                                // The gain comes from the second requested field, k2, not from the
                                // switch field.
                                this.GainTB.Text = oResult["k2"].ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读校补偿增益成功！");
                            });
                        }
                        else if (oMC == 0x05)//补偿值
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // This parser returns a single value instead of a keyed
                                // dictionary, so its result is shown directly.
                                var oResult = cmd.HandleReadOffsetResponse(bytes);
                                this.offsetVlaue.Text = oResult.ToString();
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读补偿值成功！");
                            });
                        }
                        break;
                    case 0X63:
                        // Apart from item 0x04, the items in this case only log success; no status
                        // byte is checked.
                        if (oMC == 0x01)//获取线阻阻值
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取线阻阻值成功！");
                            });
                        }
                        else if (oMC == 0x02)//采样5Ω电阻校准
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "采样5Ω电阻校准成功！");
                            });
                        }
                        else if (oMC == 0x03)//采样100Ω电阻校准
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "采样100Ω电阻校准成功！");
                            });
                        }
                        else if (oMC == 0x04)//采样补偿校准
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Index 10 echoes the new switch state. Turning compensation off
                                // re-enables the offset controls and turning it on disables them,
                                // the same rule the 0x43/0x04 read applies. Any other status
                                // changes nothing and logs nothing.
                                if(bytes[10] == 0x00)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "关闭补偿成功！");
                                    this.OffsetToggleBtn1.IsEnabled = true;
                                    this.OffsetToggleBtn2.IsEnabled = true;
                                    this.GetOffsetBtn.IsEnabled = true;
                                }
                                else if(bytes[10] == 0x01)
                                {
                                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "开启补偿成功！");
                                    this.OffsetToggleBtn1.IsEnabled = false;
                                    this.OffsetToggleBtn2.IsEnabled = false;
                                    this.GetOffsetBtn.IsEnabled = false;
                                }
                            });
                        }
                        else if (oMC == 0x05)//写补偿值
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写补偿值成功！");
                            });
                        }
                        break;
                }
            }
            else if (bytes.Length > 30)
            {
                // A long invalid frame is treated as text sent by the device. It is decoded as
                // GB2312, and the helper's reason is not added.
                var receive = System.Text.Encoding.GetEncoding("GB2312").GetString(bytes);
                App.AddSystemLog(LogEntity.LogLevelEnum.Alert, receive);
            }
            else
            {
                // Short invalid frames are logged as hex, followed by an underscore and the
                // helper's reason.
                var receive = CommandHelper.BaseCmd.ByteToHexString(bytes);
                App.AddSystemLog(LogEntity.LogLevelEnum.Alert, receive + "_" + oDic["DataNotCorrectReason"]);
            }
        }
        /// <summary>
        /// 查询设备工作状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadStatusBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each request goes to every channel. The serial and TCP client sends happen only when
            // those helpers exist, while App.TcpServerSendData is always called. This read passes
            // 1 as its second argument rather than DeviceTargetAddress.
            App.SerialPortHelper?.SendData(cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
            App.TcpHelper?.SendDataSync(cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
            App.TcpServerSendData(cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, 1));
        }

        //读设备配置参数
        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sends only; the reply is handled later in OnDataReceive, which fills the five
            // parameter fields.
            App.SerialPortHelper?.SendData(cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
            App.TcpHelper?.SendDataSync(cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
            App.TcpServerSendData(cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, 1));
        }
        //写设备配置参数
        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // All three fields are parsed up front. If any parse fails, the final branch is
            // skipped and nothing is sent, with no message shown.
            bool isNumric1 = float.TryParse(this.UpperLimitTB.Text, out float iStrFrom);
            bool isNumric2 = float.TryParse(this.LowerLimitTB.Text, out float iStrFrom1);
            bool isNumric3 = float.TryParse(this.NormalAlarmTimeTB.Text, out float iStrFrom2);
            // Both combo selections are required before any numeric checks run.
            if (this.jcTypeCB.SelectedItem == null)
            {
                MessageBox.Show("请选择检测类型");
                return;
            }
            if (this.gdTypeCB.SelectedItem == null)
            {
                MessageBox.Show("请选择光电类型");
                return;
            }

            // The range checks apply to the typed values before scaling, and only to values that
            // parsed.
            if (isNumric1 && (iStrFrom < 0 || iStrFrom > 65535))
            {
                MessageBox.Show("站号只能 0-65535");
            }
            else if (isNumric2 && (iStrFrom1 < 0 || iStrFrom1 > 65535))
            {
                MessageBox.Show("站号只能 0-65535");
            }
            else if (isNumric1 & isNumric2 & isNumric3)
            {
                // Mirror of the read mapping in OnDataReceive: detection type goes out one-based,
                // and the other combo index goes out unchanged.
                var jcType = this.jcTypeCB.SelectedIndex + 1;
                var gdType = this.gdTypeCB.SelectedIndex;
                List<uint> paramList = new List<uint>();
                // Limits go out in hundredths, rounded to the nearest integer; for example, 12.34
                // becomes 1234. A limit of 65535 scales to 6553500, which still fits in a uint.
                paramList.Add((uint)Math.Round(iStrFrom * 100));
                paramList.Add((uint)Math.Round(iStrFrom1 * 100));
                paramList.Add((uint)jcType);
                paramList.Add((uint)gdType);
                // The alarm time is cast, not rounded, so 2.9 is sent as 2.
                paramList.Add((uint)iStrFrom2);
                // Unlike the read request, this write addresses DeviceTargetAddress. The list
                // order is the order the helper receives the parameters in.
                var oSendData = this.cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, paramList);
                App.SerialPortHelper?.SendData(oSendData);
                App.TcpHelper?.SendDataSync(oSendData);
                App.TcpServerSendData(oSendData);
            }
        }

        /// <summary>
        /// Reads the wireless mode; the reply sets WirelessTB, which in turn updates the visible
        /// groups.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetReadWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The combo index is sent as the mode value, the same numbering the read reply puts
            // back into SelectedIndex.
            byte[] oSendData = this.cmd.GetWriteWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,(uint)this.WirelessTB.SelectedIndex);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetReadRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // As with the wireless mode, the RF433 combo index is the value written.
            byte[] oSendData = this.cmd.GetWriteRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,(uint)this.Rf433ParamCombo.SelectedIndex);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {

            // Sends only; the version reply fills both version text boxes.
            byte[] oSendData = this.cmd.GetReadVersionCmd(App.DeviceLocalAddress,App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            // Each of the handlers from here pairs a builder with the same three-channel send.
            // Replies are never awaited; they arrive later through OnDataReceive.
            byte[] oSendData = this.cmd.GetReadXRCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetQueryXRCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetRead5RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetV5RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetRead100RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetV100RCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetReadVFCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            // The same builder serves both buttons; only the boolean differs, true here and false
            // in Button_Click_13. The device's answer drives the enabling and disabling of the
            // offset controls.
            byte[] oSendData = this.cmd.GetOpenBCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,true);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetOpenBCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,false);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            // Lora commands are built from the local address only, unlike most commands here,
            // which also take DeviceTargetAddress.
            byte[] oSendData = this.cmd.GetReadLoraRParamCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }
        /// <summary>
        /// 写lora信道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            // The method gets its input from Util.tryParse, which takes the text box and a message
            // along with the ref target.
            double value1 = 0;
            var isNumric = Util.tryParse(this.xdLora, "信道请输入数字", ref value1);
            // Checked before isNumric, so 420.5 passes while 420.3 is rejected with this message.
            if(value1 % 0.5 != 0)
            {
                MessageBox.Show("信道只能是整数或者.5");
            }
            else if (isNumric && (value1 < 410 || value1 > 525))
            {
                MessageBox.Show("信道只能 410-525");
            }
            else if (isNumric )
            {
                // Maps the displayed value back to a channel number: (420.5 − 410) × 2 = 21. The
                // allowed range of 410 to 525 gives channels 0 to 230.
                byte[] oSendData = this.cmd.GetWriteLoraRCmd(App.DeviceLocalAddress, (uint)((value1 - 410) * 2));
                App.SerialPortHelper?.SendData(oSendData);
                App.TcpHelper?.SendDataSync(oSendData);
                App.TcpServerSendData(oSendData);
            }
        }

        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetReadLoraSParamCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            // The rate is written as the xlLora combo index, matching how the read reply sets it.
            byte[] oSendData = this.cmd.GetWriteLoraSCmd(App.DeviceLocalAddress,(uint)this.xlLora.SelectedIndex);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
            // Like the other Lora commands, this one is built from the local address only.
            byte[] oSendData = this.cmd.GetRCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetSCmd(App.DeviceLocalAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            byte[] oSendData = this.cmd.GetReadOffsetParamCmd(App.DeviceLocalAddress,App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(oSendData);
            App.TcpHelper?.SendDataSync(oSendData);
            App.TcpServerSendData(oSendData);
        }

        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            // Sends the offset in hundredths as hex. For example, 1.5 becomes 150 and then "0096",
            // because X4 pads to four digits. A negative value goes through Int64ToHexString
            // instead, so -1.5 becomes -150 and then "FF6A".
            var isNumric = double.TryParse(this.offsetVlaue.Text, out double value1);
            
            if (isNumric )
            {
                value1 = value1 * 100;
                // Convert.ToInt64 rounds to the nearest integer with ties to even, rather than
                // truncating.
                Int64 iHex = Convert.ToInt64(value1);
                string hexStr = iHex < 0 ? Int64ToHexString(iHex) : iHex.ToString("X4");
                byte[] oSendData = this.cmd.GetWriteOffsetParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, hexStr);
                App.SerialPortHelper?.SendData(oSendData);
                App.TcpHelper?.SendDataSync(oSendData);
                App.TcpServerSendData(oSendData);
            }
        }

        /// <summary>
        /// Builds a two's-complement hex string for the negated magnitude: take the absolute value,
        /// write it in binary padded to at least 16 digits, invert each digit and add 1. For -150:
        /// 150 is 0000000010010110, inverted it is 1111111101101001 (0xFF69), and adding 1 gives
        /// FF6A, which equals 65536 − 150. The sign is dropped first, so a positive argument gives
        /// the same result as its negative.
        /// </summary>
        public string Int64ToHexString(Int64 iNumber)
        {
            if (iNumber < 0)
            {
                iNumber = Math.Abs(iNumber);
            }
            var hexStr = "";
            string str = "";
            char[] c = null;
            // Magnitudes of 65536 or more give more than 16 binary digits, and the pattern then
            // widens with the value instead of staying 16 bits.
            c = Convert.ToString(iNumber, 2).Trim().PadLeft(16, '0').ToArray();
            foreach (char word in c)
            {
                // 48 is the UTF-16 code of '0', so zeros become 1 and ones become 0.
                if (Convert.ToInt64(word) == 48)
                {
                    hexStr = hexStr + "1";
                }
                else
                {
                    hexStr = hexStr + "0";
                }
            }
            // Adding 1 completes the complement. X adds no padding, so small results come out
            // short; for example, -65535 gives "1".
            var result = Convert.ToInt64(hexStr, 2)+1;
            str = result.ToString("X");
            return str;
        }

        /// <summary>
        /// Shows only the settings group for the selected mode: index 0 hides both groups, 1 shows
        /// RF433 and 2 shows Lora. Any other index, such as -1, leaves visibility unchanged.
        /// </summary>
        private void WirelessTB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.WirelessTB.SelectedIndex == 0)
            {
                this.Rf433Group.Visibility = Visibility.Collapsed;
                this.lora.Visibility = Visibility.Collapsed;
            }
            else if (this.WirelessTB.SelectedIndex == 1)
            {
                this.Rf433Group.Visibility = Visibility.Visible;
                this.lora.Visibility = Visibility.Collapsed;
            }else if (this.WirelessTB.SelectedIndex == 2)
            {
                this.lora.Visibility = Visibility.Visible;
                this.Rf433Group.Visibility = Visibility.Collapsed;
            } 
        }
    }
}
