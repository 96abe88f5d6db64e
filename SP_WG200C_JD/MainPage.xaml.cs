/*
 * Drives a device-configuration page. Each button checks that a serial port, TCP client or TCP
 * server session exists, builds a request frame through the SOLLEVEX_JD_Cmd helper from the page's
 * controls, and sends it on every open link via SendData. Replies from all three transports arrive
 * in ReceiveByte, which validates the frame with the same helper. It then dispatches on byte 6,
 * and for some codes on byte 9, to handlers that decode the payload and write values back into the
 * controls, or that only log the result. The constructor fills every combo box with WuxianXin or
 * WuxianVersion items whose xh numbers are the values exchanged with the device, while
 * radio-button handlers keep switch and mode flags in uint fields that the write buttons send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommandHelper;
using SOLLEVEX;
using TestToolMain;
using static TestToolMain.LogEntity;

namespace SP_WG200C_JD
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Builds every outgoing frame and parses replies; the same instance also validates
        /// received frames in ReceiveByte, so reads and writes share one frame format.
        /// </summary>
        private SOLLEVEX_JD_Cmd cmd = new SOLLEVEX_JD_Cmd();
        /// <summary>
        /// Bound as the page DataContext; its PortArray slots are filled with new PortModel objects
        /// in the constructor.
        /// </summary>
        private MoData mo = new MoData();
        /// <summary>
        /// Three frequency bands built in the constructor, each holding eight channel entries;
        /// cbRFVersion_SelectionChanged looks bands up here by xh.
        /// </summary>
        private List<WuxianVersion> WuxianVersionList = new List<WuxianVersion>();

        /// <summary>
        /// 1 when the RFSwitchOpen radio button was last checked, otherwise 0; sent as the switch
        /// value by btnWriteRF_Click.
        /// </summary>
        private uint RFSwitchValues = 0;
        /// <summary>
        /// Lora switch and mode flags, each 0 or 1, set by the Lora radio-button handlers and sent
        /// together by btnWriteLoraModel_Click.
        /// </summary>
        private uint LoraSwitchValue = 0;
        private uint LoraModelValue = 0;
        public MainPage()
        {
            InitializeComponent();
            this.DataContext = mo;
            // Every PortArray slot gets its own PortModel starting in the off state, so no slot is
            // left null.
            for (int i = 0; i < mo.PortArray.Count(); i++)
            {
                PortModel portModel = new PortModel();
                portModel.State = false;
                mo.PortArray[i] = portModel;
            }

            double initHZ = 427.50; //初始频率

            for (int i = 0; i < 3; i++)
            {
                WuxianVersion version = new WuxianVersion();
                // Band numbers start at 1, so xh 2 is the middle band, while the channel entries
                // inside a band start at 0.
                version.xh = i + 1;
                // Bands are 3.5 MHz wide with a 0.5 MHz gap: i=0 starts at 427.5, i=1 at
                // 427.5+3.5+0.5=431.5, i=2 at 435.5, giving the names 427.5M-431M, 431.5M-435M and
                // 435.5M-439M.
                double cHZ = initHZ + (i * 3.5 + i * 0.5);
                version.xhName = cHZ + "M-" + (initHZ + (((i + 1) * 3.5) + (i * 0.5))) + "M";
                version.WuxianXinList = new List<WuxianXin>();
                //默认间隔500khz
                for (int y = 0; y <= 7; y++)
                {
                    var wuxianxin = new WuxianXin();
                    wuxianxin.xh = y;
                    // Eight channels per band, xh 0 to 7, each 0.5 MHz above the last: in the
                    // first band (0) is 427.5MHz and (7) is 431MHz, the band's upper edge.
                    wuxianxin.xhName = "(" + y + ")" + (cHZ + (y * 0.5)) + "MHz";
                    version.WuxianXinList.Add(wuxianxin);
                }

                WuxianVersionList.Add(version);
            }
            cbRFVersion.ItemsSource = WuxianVersionList;
            // 2 is the xh of the middle band, 431.5M-435M; the channel box gets its items from the
            // chosen band in cbRFVersion_SelectionChanged.
            cbRFVersion.SelectedValue = 2;

            // RF功率下拉框设置
            string[] array = { "0", "1", "2", "3", "4", "5", "6", "7" };
            // Power levels are plain strings, so reads and writes use SelectedItem and the text
            // itself rather than SelectedValue.
            cbRFPower.ItemsSource = array;
            cbRFPower.SelectedItem = "0";


            // The option lists below pair the number exchanged with the device (xh) with its
            // label; each default is set through SelectedValue using the xh of the wanted entry.
            List<WuxianXin> ProtocolList = new List<WuxianXin>();
            ProtocolList.Add(new WuxianXin() { xh = 0, xhName = "透传+TORMEBEX" });
            ProtocolList.Add(new WuxianXin() { xh = 1, xhName = "JSON" });
            this.cbProtocol.ItemsSource = ProtocolList;
            this.cbProtocol.SelectedValue = 0;//默认选中第一个

            List<WuxianXin> CommInterfaceList = new List<WuxianXin>();
            CommInterfaceList.Add(new WuxianXin() { xh = 0, xhName = "RS485" });
            CommInterfaceList.Add(new WuxianXin() { xh = 1, xhName = "RF433" });
            CommInterfaceList.Add(new WuxianXin() { xh = 2, xhName = "Lora" });
            this.cbCommInterface.ItemsSource = CommInterfaceList;
            this.cbCommInterface.SelectedValue = 0;//默认选中第一个

            List<WuxianXin> CommMothedList = new List<WuxianXin>();
            CommMothedList.Add(new WuxianXin() { xh = 0, xhName = "主动轮询" });
            CommMothedList.Add(new WuxianXin() { xh = 1, xhName = "被动接收" });
            this.cbCommMothed.ItemsSource = CommMothedList;
            this.cbCommMothed.SelectedValue = 0;//默认选中第一个

            // Baud rates are sent as the index 0 to 7, not as the rate itself, so xh 3 stands for
            // 9600.
            List<WuxianXin> Baud_RateList = new List<WuxianXin>();
            Baud_RateList.Add(new WuxianXin() { xh = 0, xhName = "1200" });
            Baud_RateList.Add(new WuxianXin() { xh = 1, xhName = "2400" });
            Baud_RateList.Add(new WuxianXin() { xh = 2, xhName = "4800" });
            Baud_RateList.Add(new WuxianXin() { xh = 3, xhName = "9600" });
            Baud_RateList.Add(new WuxianXin() { xh = 4, xhName = "19200" });
            Baud_RateList.Add(new WuxianXin() { xh = 5, xhName = "38400" });
            Baud_RateList.Add(new WuxianXin() { xh = 6, xhName = "57600" });
            Baud_RateList.Add(new WuxianXin() { xh = 7, xhName = "115200" });
            this.cbBaudRate.ItemsSource = Baud_RateList;
            this.cbBaudRate.SelectedValue = 3;//默认选中9600

            List<WuxianXin> Check_digitList = new List<WuxianXin>();
            Check_digitList.Add(new WuxianXin() { xh = 0, xhName = "无校验" });
            Check_digitList.Add(new WuxianXin() { xh = 1, xhName = "奇校验" });
            Check_digitList.Add(new WuxianXin() { xh = 2, xhName = "偶校验" });
            this.cbCheckDigit.ItemsSource = Check_digitList;
            this.cbCheckDigit.SelectedValue = 0;//默认选中第一个

            // Data-bit and stop-bit entries use the bit count itself as xh, so the defaults 8 and
            // 1 below are counts, not indexes.
            List<WuxianXin> Data_BitsList = new List<WuxianXin>();
            Data_BitsList.Add(new WuxianXin() { xh = 8, xhName = "8" });
            Data_BitsList.Add(new WuxianXin() { xh = 9, xhName = "9" });
            this.cbDataBits.ItemsSource = Data_BitsList;
            this.cbDataBits.SelectedValue = 8;//默认选中第一个

            List<WuxianXin> Stop_BitsList = new List<WuxianXin>();
            Stop_BitsList.Add(new WuxianXin() { xh = 1, xhName = "1" });
            Stop_BitsList.Add(new WuxianXin() { xh = 2, xhName = "2" });
            this.cbStopBits.ItemsSource = Stop_BitsList;
            this.cbStopBits.SelectedValue = 1;//默认选中第一个

            //Lora速率下拉框设置
            List<WuxianXin> loraRateList = new List<WuxianXin>();
            // The device takes the rate index 0 to 17; the bps figure is only part of the label. A
            // rate read writes the returned index straight into loraRate.SelectedValue.
            loraRateList.Add(new WuxianXin() { xh = 0, xhName = "0    (13671.88bps)" });
            loraRateList.Add(new WuxianXin() { xh = 1, xhName = "1    (6835.94bps)" });
            loraRateList.Add(new WuxianXin() { xh = 2, xhName = "2    (3417.97bps)" });
            loraRateList.Add(new WuxianXin() { xh = 3, xhName = "3    (2441.41bps)" });
            loraRateList.Add(new WuxianXin() { xh = 4, xhName = "4    (1708.98bps)" });
            loraRateList.Add(new WuxianXin() { xh = 5, xhName = "5    (1220.7bps)" });
            loraRateList.Add(new WuxianXin() { xh = 6, xhName = "6    (854.49bps)" });
            loraRateList.Add(new WuxianXin() { xh = 7, xhName = "7    (732.42bps)" });
            loraRateList.Add(new WuxianXin() { xh = 8, xhName = "8    (610.35bps)" });
            loraRateList.Add(new WuxianXin() { xh = 9, xhName = "9    (366.21bps)" });
            loraRateList.Add(new WuxianXin() { xh = 10, xhName = "10  (305.18bps)" });
            loraRateList.Add(new WuxianXin() { xh = 11, xhName = "11  (213.28bps)" });
            loraRateList.Add(new WuxianXin() { xh = 12, xhName = "12  (183.11bps)" });
            loraRateList.Add(new WuxianXin() { xh = 13, xhName = "13  (152.59bps)" });
            loraRateList.Add(new WuxianXin() { xh = 14, xhName = "14  (91.55bps)" });
            loraRateList.Add(new WuxianXin() { xh = 15, xhName = "15  (45.78bps)" });
            loraRateList.Add(new WuxianXin() { xh = 16, xhName = "16  (38.09bps)" });
            loraRateList.Add(new WuxianXin() { xh = 17, xhName = "17  (11.43bps)" });
            this.loraRate.ItemsSource = loraRateList;
            this.loraRate.SelectedValue = 0;//默认选中第一个

            // One shared list backs all five polling-type boxes; each starts at xh 0, which gives
            // btnWriteEsdDevice_Click a value to read.
            List<WuxianXin> PollingTypeList = new List<WuxianXin> { new WuxianXin() { xh = 0, xhName = "不轮询" }, new WuxianXin() { xh = 1, xhName = "轮询" } };
            this.cbPollingType1.ItemsSource = this.cbPollingType2.ItemsSource = this.cbPollingType3.ItemsSource = this.cbPollingType4.ItemsSource = this.cbPollingType5.ItemsSource = PollingTypeList;
            //默认选中第一个
            this.cbPollingType1.SelectedValue = this.cbPollingType2.SelectedValue = this.cbPollingType3.SelectedValue = this.cbPollingType4.SelectedValue = this.cbPollingType5.SelectedValue = 0; 
        }

        /// <summary>
        /// 串口接收数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // Serial, TCP client and TCP server data all go through the same ReceiveByte, so a
            // reply is handled the same way whichever link it came on.
            ReceiveByte(bytes);
        }

        /// <summary>
        /// TCP收到数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// TCP服务端收到数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            // The sender's endpoint is not used; the bytes are handled as if they came from the
            // single configured device.
            ReceiveByte(bytes);
        }
        /// <summary>
        /// Writes the frame to every transport. The serial port and TCP client are used only when
        /// their helper objects exist, and the TCP server call is always made, so with several
        /// links open the same request goes out on each.
        /// </summary>
        public void SendData(byte[] redata)
        {
            App.SerialPortHelper?.SendData(redata);
            App.TcpHelper?.SendDataSync(redata);
            App.TcpServerSendData(redata);
        }
        /// <summary>
        /// Entry point for every reply. CheckReceiceData validates the frame and reports through
        /// the keys DataCorrect and DataNotCorrectReason. Valid frames are routed by byte 6, and
        /// some codes are split further by byte 9, with byte 10 as a status where 0 is logged as
        /// success and byte 11 carrying a value.
        /// </summary>
        private void ReceiveByte(byte[] bytes)
        {
            Dictionary<string, string> CheckResult = cmd.CheckReceiceData(bytes);
            // The comparison is with the string "true"; any other text takes the invalid-frame
            // branch.
            if (CheckResult["DataCorrect"] == "true")
            {
                // Byte 6 selects the branch; codes not listed fall to the default case and are
                // only logged.
                byte productCode = bytes[6];
                switch (productCode)
                {
                    case 0x4C: // 读Lora模式
                        HandleReadLoraModel(bytes);
                        break;
                    case 0x6C: // 写Lora模式
                        App.AddSystemLog(LogLevelEnum.Info, "写Lora模式成功");
                        break;
                    case 0x4A: // 读静电设备参数
                        HandleReadEsdParam(bytes);
                        break;
                    case 0x6A: // 写静电设备参数
                        App.AddSystemLog(LogLevelEnum.Info, "写静电设备参数成功");
                        break;
                    case 0x50: // 读RF参数
                        // HandleReadRFParam acts only when byte 9 is 7 or 8, so the Lora checks
                        // that follow on the same frame cannot overlap with it.
                        HandleReadRFParam(bytes);
                        // Lora rate replies (byte 9 = 13) and Lora channel replies (byte 9 = 3)
                        // are recognised only when byte 5 is also 0x0C.
                        if (bytes[5] == 0x0c)
                        {
                            if (bytes[9] == 13)
                            {
                                if (bytes[10] == 0)
                                {
                                    App.AddSystemLog(LogLevelEnum.Info, "读Lora传输速率成功");
                                    // Byte 11 is the rate index and is written straight into the
                                    // loraRate selection; a non-zero status in byte 10 leaves both
                                    // the box and the log unchanged.
                                    loraRate.SelectedValue = bytes[11];

                                }
                            }
                            if (bytes[9] == 3)
                            {
                                HandleReadLoraChannelParam(bytes);

                            }
                        }
                        break;
                    case 0x70: // 写RF参数
                        // Byte 9 tells an RF write (7) from a mount-parameter write (8); only the
                        // log line differs between them.
                        if (bytes[9] == 7)
                            App.AddSystemLog(LogLevelEnum.Info, "写RF参数成功");
                        else if (bytes[9] == 8)
                            App.AddSystemLog(LogLevelEnum.Info, "写挂载设备管理参数成功");
                        // With byte 5 at 0x0C, byte 9 names the acknowledged Lora operation: 13 is
                        // rate, 3 is channel, 1 is save and 2 is factory restore, each with byte
                        // 10 as the error code (for example, byte 10 = 5 logs 错误码5).
                        if (bytes[5] == 0x0c)
                        {
                            if (bytes[9] == 13)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Info, "写Lora速率指令成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Info, $"写Lora速率失败,错误码{bytes[10]}!");
                            }

                            if (bytes[9] == 3)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Info, "写Lora信道指令成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Info, $"写Lora信道失败,错误码{bytes[10]}!");
                            }
                            if (bytes[9] == 1)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Info, "保存参数成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Info, $"保存参数失败,错误码{bytes[10]}!");
                            }

                            if (bytes[9] == 2)
                            {
                                if (bytes[10] == 0)
                                    App.AddSystemLog(LogLevelEnum.Info, "恢复出厂设置成功");
                                else
                                    App.AddSystemLog(LogLevelEnum.Info, $"恢复出厂设置失败,错误码{bytes[10]}!");
                            }
                        }
                        break;
                    // Only logged here; the mount fields are filled from code 0x50 replies whose
                    // byte 9 is 8, in HandleReadRFParam.
                    case 0x41: // 读挂载设备参数
                        App.AddSystemLog(LogLevelEnum.Info, "读地址成功");
                        break;
                    case 0x61: // 写挂载设备参数
                        App.AddSystemLog(LogLevelEnum.Info, "写地址成功");
                        break;
                    // Any other valid code is logged as unknown and otherwise ignored.
                    default:
                        App.AddSystemLog(LogLevelEnum.Info, "未找到相关产品");
                        break;
                }
            }
            else
            {
                // Invalid frames log their reason on the serial-port log; those whose first byte
                // is neither 0x2A nor 0x3A are also shown as GB2312 text in the system log.
                App.AddSerialPortLog(LogLevelEnum.Info, CheckResult["DataNotCorrectReason"]);
                if (bytes[0] != 0x2A && bytes[0] != 0x3A)
                {
                    App.AddSystemLog(LogLevelEnum.Info, Encoding.GetEncoding("gb2312").GetString(bytes));
                }
            }
        }

        #region 挂载设备处理事件
        /// <summary>
        /// Sends only the read request for mount parameters; the reply is applied later, when
        /// ReceiveByte routes it.
        /// </summary>
        private void btnReadMount_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
                return;

            byte[] redata = cmd.GetReadMountCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);

        }

        /// <summary>
        /// Checks the link and then the three numeric text boxes in order, stopping at the first
        /// invalid one with focus placed on it. It then builds a MountParam from the boxes and the
        /// combo selections.
        /// </summary>
        private void btnWriteMount_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
                return;

            if (!cmd.StrIsFloat(tbCycleTime.Text.Trim()))
            {
                MessageBox.Show("上传周期时间必须为数字!"); tbCycleTime.Focus(); return;
            }

            if (!cmd.StrIsFloat(tbPollDelay.Text.Trim()))
            {
                MessageBox.Show("轮询延时必须为数字!"); tbPollDelay.Focus(); return;
            }

            if (!cmd.StrIsFloat(tbPollReceive.Text.Trim()))
            {
                MessageBox.Show("接收超时必须为数字!"); tbPollReceive.Focus(); return;
            }

            MountParam mountParam = new MountParam();
            // Combo values are the selected xh numbers converted through their text; for example,
            // a baud rate of 9600 is sent as 3.
            mountParam.Protocol = cmd.StrToUints(cbProtocol.SelectedValue?.ToString());
            mountParam.CycleTime = cmd.StrToFloat(tbCycleTime.Text.Trim());
            mountParam.CommInterface = cmd.StrToUints(cbCommInterface.SelectedValue?.ToString());
            mountParam.CommMothed = cmd.StrToUints(cbCommMothed.SelectedValue?.ToString());
            mountParam.PollDelay = cmd.StrToFloat(tbPollDelay.Text.Trim());
            mountParam.PollReceive = cmd.StrToFloat(tbPollReceive.Text.Trim());
            mountParam.BaudRate = cmd.StrToUints(cbBaudRate.SelectedValue?.ToString());
            mountParam.CheckDigit = cmd.StrToUints(cbCheckDigit.SelectedValue?.ToString());
            mountParam.DataBits = cmd.StrToUints(cbDataBits.SelectedValue?.ToString());
            mountParam.StopBits = cmd.StrToUints(cbStopBits.SelectedValue?.ToString());

            // The second argument is the constant 1, where the other requests pass
            // App.DeviceTargetAddress.
            byte[] redata = cmd.GetWriteMountCmd(App.DeviceLocalAddress, 1, mountParam);
            SendData(redata);
        }

        /// <summary>
        /// Returns false and logs only when there is no serial helper, no TCP client helper and no
        /// TCP server session; passing isYzCK = false skips the check and always returns true.
        /// </summary>
        public bool CommValidate(string key = "", bool isYzCK = true)
        {
            if (isYzCK)
            {
                if (App.SerialPortHelper == null && App.TcpHelper == null && App.IsTcpServerHasSession() == false)
                {
                    App.AddSystemLog(LogLevelEnum.Info, "未打开串口或TCP或未选择TCP连接!");
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Reports the product code held by the command helper, overriding BasePage.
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
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        #region RF参数设置处理事件
        private void btnReadRF_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
                return;

            byte[] redata = cmd.GetReadRFParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// Sends the current RFSwitchValues with the channel xh (0 to 7) and the power text
        /// converted to a number. The switch value is whatever the last radio-button event or RF
        /// read left in the field.
        /// </summary>
        private void btnWriteRF_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
                return;

            uint Channel = cmd.StrToUints(cbRFChannel.SelectedValue?.ToString());
            uint Power = cmd.StrToUints(cbRFPower.SelectedItem?.ToString());

            byte[] redata = cmd.GetWriteRFParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, RFSwitchValues, Channel, Power);
            SendData(redata);
        }

        /// <summary>
        /// Decodes the payload according to byte 9: 7 gives a comma-separated switch,channel,power
        /// string and 8 gives a MountParam. A null result from the helper changes and logs nothing.
        /// </summary>
        private void HandleReadRFParam(byte[] redata)
        {
            int cmd1 = redata[9];
            if (cmd1 == 7)
            {
                // The key only names the entry in the dictionary the helper returns; the same
                // string is used to read that entry back.
                string RFParamKey = "RFParamKey";
                Dictionary<string, string> result = cmd.HandleReadRFParamCmdResponse(redata, RFParamKey);
                if (result != null)
                {
                    string temResult = result[RFParamKey];
                    string[] RFParamValuesArray = temResult.Split(',');
                    // At least three fields are needed; for example, "1,5,3" checks RFSwitchOpen,
                    // selects channel 5 and power 3. Dispatcher.Invoke runs these control changes
                    // on the page's UI thread and waits for them to finish.
                    if (RFParamValuesArray?.Count() >= 3)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Any first field other than "1" counts as switched off.
                            if (RFParamValuesArray[0] == "1")
                                RFSwitchOpen.IsChecked = true;
                            else
                                RFSwitchClose.IsChecked = true;

                            cbRFChannel.SelectedValue = RFParamValuesArray[1];
                            cbRFPower.SelectedItem = RFParamValuesArray[2];
                        }));
                        // Logged after Invoke returns, so the controls already show the new
                        // values.
                        App.AddSystemLog(LogLevelEnum.Info, "读RF参数成功");
                    }
                }
            }
            else if (cmd1 == 8)
            {
                string MountParamKey = "MountParamKey";
                Dictionary<string, MountParam> result = cmd.HandleReadMountCmdResponse(redata, MountParamKey);
                if (result != null)
                {
                    // All ten mount fields are written from the decoded MountParam, using the same
                    // xh numbering that the write path sends.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        MountParam mountParam = result[MountParamKey];
                        cbProtocol.SelectedValue = mountParam.Protocol;
                        tbCycleTime.Text = mountParam.CycleTime.ToString();
                        cbCommInterface.SelectedValue = mountParam.CommInterface;
                        cbCommMothed.SelectedValue = mountParam.CommMothed;
                        tbPollDelay.Text = mountParam.PollDelay.ToString();
                        tbPollReceive.Text = mountParam.PollReceive.ToString();
                        cbBaudRate.SelectedValue = mountParam.BaudRate;
                        cbCheckDigit.SelectedValue = mountParam.CheckDigit;
                        cbDataBits.SelectedValue = mountParam.DataBits;
                        cbStopBits.SelectedValue = mountParam.StopBits;
                    }));
                    App.AddSystemLog(LogLevelEnum.Info, "读挂载设备成功");
                }
            }
        }

        /// <summary>
        /// Only RFSwitchOpen gives 1; any other radio button routed here gives 0. Setting IsChecked
        /// in HandleReadRFParam raises Checked, which keeps this field in line with a read when the
        /// buttons use this handler.
        /// </summary>
        private void RadioButtonRF_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton cb = sender as RadioButton;
            if (cb == null) return;
            if (cb.Name == "RFSwitchOpen")
            {
                RFSwitchValues = 1;
            }
            else
            {
                RFSwitchValues = 0;
            }
        }

        /// <summary>
        /// Replaces the channel list with the chosen band's eight entries and selects xh 7, the
        /// band's top channel (for example, 435 MHz for the middle band).
        /// </summary>
        private void cbRFVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when the selection is cleared, because the cast below needs an item.
            if (cbRFVersion.SelectedItem == null)
            {
                return;
            }

            WuxianVersion wuxianVersion = (WuxianVersion)cbRFVersion.SelectedItem;
            var xh = wuxianVersion.xh;
            // Find looks the band up by its xh among the three built in the constructor.
            cbRFChannel.ItemsSource = WuxianVersionList.Find(item => item.xh == xh).WuxianXinList;

            //默认设置频率为最高
            cbRFChannel.SelectedValue = 7;
        }
        #endregion

        #region 静电设备处理事件
        /// <summary>
        /// Confirms a link, then checks that each of the ten polling-address boxes parses as an
        /// int. It goes start then end for each device in order and stops at the first failure with
        /// a message naming that device.
        /// </summary>
        public bool ValidateEsdDevice()
        {
            var comValidate = CommValidate();
            if (comValidate == false)
                return false;

            int i1 = 0; // JD01轮询开始地址

            if (!int.TryParse(tbChildrenStartAddress1.Text, out i1))
            {
                MessageBox.Show("请输入静电仪JD01有效的子设备轮询开始地址!");
                return false;
            }

            int i2 = 0; // JD01轮询结束地址

            if (!int.TryParse(tbChildrenEndAddress1.Text, out i2))
            {
                MessageBox.Show("请输入静电仪JD01有效的子设备轮询结束地址!");
                return false;
            }

            int i3 = 0; // JD02轮询开始地址

            if (!int.TryParse(tbChildrenStartAddress2.Text, out i3))
            {
                MessageBox.Show("请输入静电仪JD02有效的子设备轮询开始地址!");
                return false;
            }

            int i4 = 0; // JD02轮询结束地址

            if (!int.TryParse(tbChildrenEndAddress2.Text, out i4))
            {
                MessageBox.Show("请输入静电仪JD02有效的子设备轮询结束地址!");
                return false;
            }

            int i5 = 0; // JD04轮询开始地址

            if (!int.TryParse(tbChildrenStartAddress3.Text, out i5))
            {
                MessageBox.Show("请输入静电仪JD04有效的子设备轮询开始地址!");
                return false;
            }

            int i6 = 0; // JD04轮询结束地址

            if (!int.TryParse(tbChildrenEndAddress3.Text, out i6))
            {
                MessageBox.Show("请输入静电仪JD04有效的子设备轮询结束地址!");
                return false;
            }

            int i7 = 0; // SB_JD01轮询开始地址

            if (!int.TryParse(tbChildrenStartAddress4.Text, out i7))
            {
                MessageBox.Show("请输入设备接地监控仪SB_JD01有效的子设备轮询开始地址!");
                return false;
            }

            int i8 = 0; // SB_JD01轮询结束地址

            if (!int.TryParse(tbChildrenEndAddress4.Text, out i8))
            {
                MessageBox.Show("请输入设备接地监控仪SB_JD01有效的子设备轮询结束地址!");
                return false;
            }

            int i9 = 0; // 温湿度轮询开始地址

            if (!int.TryParse(tbChildrenStartAddress5.Text, out i9))
            {
                MessageBox.Show("请输入温湿度有效的子设备轮询开始地址!");
                return false;
            }

            int i10 = 0; // 温湿度轮询结束地址

            if (!int.TryParse(tbChildrenEndAddress5.Text, out i10))
            {
                MessageBox.Show("请输入温湿度有效的子设备轮询结束地址!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reading needs only a link, so the address boxes are not validated here.
        /// </summary>
        private void btnReadEsdDevice_Click(object sender, RoutedEventArgs e)
        {
            var validEsdDevice = CommValidate();
            if (!validEsdDevice)
                return;
            byte[] redata = cmd.GetReadEsdDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }

        /// <summary>
        /// Writes five EsdDeviceParam entries in a fixed order, group 1 to 5. HandleReadEsdParam
        /// reads the reply back by the same indexes 0 to 4, so both must change together.
        /// </summary>
        private void btnWriteEsdDevice_Click(object sender, RoutedEventArgs e)
        {
            var validEsdDevice = ValidateEsdDevice();
            if (!validEsdDevice)
                return;
            List<EsdDeviceParam> esdListParam = new List<EsdDeviceParam>();
            var EsdParam1 = new EsdDeviceParam();
            // Polling type is xh 0 or 1; the addresses are the text already checked as ints by
            // ValidateEsdDevice.
            EsdParam1.PollingType = cmd.StrToUints(cbPollingType1.SelectedValue.ToString());
            EsdParam1.PollingStartAddress = cmd.StrToUints(tbChildrenStartAddress1.Text);
            EsdParam1.PollingEndAddress = cmd.StrToUints(tbChildrenEndAddress1.Text);
            esdListParam.Add(EsdParam1);

            var EsdParam2 = new EsdDeviceParam();
            EsdParam2.PollingType = cmd.StrToUints(cbPollingType2.SelectedValue.ToString());
            EsdParam2.PollingStartAddress = cmd.StrToUints(tbChildrenStartAddress2.Text);
            EsdParam2.PollingEndAddress = cmd.StrToUints(tbChildrenEndAddress2.Text);
            esdListParam.Add(EsdParam2);

            var EsdParam3 = new EsdDeviceParam();
            EsdParam3.PollingType = cmd.StrToUints(cbPollingType3.SelectedValue.ToString());
            EsdParam3.PollingStartAddress = cmd.StrToUints(tbChildrenStartAddress3.Text);
            EsdParam3.PollingEndAddress = cmd.StrToUints(tbChildrenEndAddress3.Text);
            esdListParam.Add(EsdParam3);

            var EsdParam4 = new EsdDeviceParam();
            EsdParam4.PollingType = cmd.StrToUints(cbPollingType4.SelectedValue.ToString());
            EsdParam4.PollingStartAddress = cmd.StrToUints(tbChildrenStartAddress4.Text);
            EsdParam4.PollingEndAddress = cmd.StrToUints(tbChildrenEndAddress4.Text);
            esdListParam.Add(EsdParam4);

            var EsdParam5 = new EsdDeviceParam();
            EsdParam5.PollingType = cmd.StrToUints(cbPollingType5.SelectedValue.ToString());
            EsdParam5.PollingStartAddress = cmd.StrToUints(tbChildrenStartAddress5.Text);
            EsdParam5.PollingEndAddress = cmd.StrToUints(tbChildrenEndAddress5.Text);
            esdListParam.Add(EsdParam5);

            byte[] redata = cmd.GetWriteEsdDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, esdListParam);
            SendData(redata);
        }
        /// <summary>
        /// Fills the five groups from the decoded list by index, so the list must hold at least
        /// five entries. A null result leaves every field and the log unchanged.
        /// </summary>
        private void HandleReadEsdParam(byte[] redata)
        {
            string EsdDeviceParamKey = "EsdDeviceParamKey";
            Dictionary<string, List<EsdDeviceParam>> result = cmd.HandleReadEsdDeviceParamCmdResponse(redata, EsdDeviceParamKey);
            if (result != null)
            {
                List<EsdDeviceParam> esdDeviceParams = result[EsdDeviceParamKey];
                cbPollingType1.SelectedValue = esdDeviceParams[0].PollingType;
                tbChildrenStartAddress1.Text = esdDeviceParams[0].PollingStartAddress.ToString();
                tbChildrenEndAddress1.Text = esdDeviceParams[0].PollingEndAddress.ToString();

                cbPollingType2.SelectedValue = esdDeviceParams[1].PollingType;
                tbChildrenStartAddress2.Text = esdDeviceParams[1].PollingStartAddress.ToString();
                tbChildrenEndAddress2.Text = esdDeviceParams[1].PollingEndAddress.ToString();

                cbPollingType3.SelectedValue = esdDeviceParams[2].PollingType;
                tbChildrenStartAddress3.Text = esdDeviceParams[2].PollingStartAddress.ToString();
                tbChildrenEndAddress3.Text = esdDeviceParams[2].PollingEndAddress.ToString();

                cbPollingType4.SelectedValue = esdDeviceParams[3].PollingType;
                tbChildrenStartAddress4.Text = esdDeviceParams[3].PollingStartAddress.ToString();
                tbChildrenEndAddress4.Text = esdDeviceParams[3].PollingEndAddress.ToString();

                cbPollingType5.SelectedValue = esdDeviceParams[4].PollingType;
                tbChildrenStartAddress5.Text = esdDeviceParams[4].PollingStartAddress.ToString();
                tbChildrenEndAddress5.Text = esdDeviceParams[4].PollingEndAddress.ToString();
                App.AddSystemLog(LogLevelEnum.Info, "读静电设备参数成功");
            }
        }
        #endregion


        /// <summary>
        /// LoraSwitchOpen gives 1 and any other button routed here gives 0; the value stays in
        /// LoraSwitchValue until btnWriteLoraModel_Click sends it.
        /// </summary>
        private void RadioButtonLoraSwitch_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton cb = sender as RadioButton;
            if (cb == null) return;
            if (cb.Name == "LoraSwitchOpen")
            {
                LoraSwitchValue = 1;
            }
            else
            {
                LoraSwitchValue = 0;
            }
        }
        /// <summary>
        /// LoraInstruction gives 1 and any other button gives 0, matching how HandleReadLoraModel
        /// reads the second field back.
        /// </summary>
        private void RadioButtonLoraModel_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton cb = sender as RadioButton;
            if (cb == null) return;
            if (cb.Name == "LoraInstruction")
            {
                LoraModelValue = 1;
            }
            else
            {
                LoraModelValue = 0;
            }
        }
        /// <summary>
        /// Sends the Lora mode read; the reply is applied by HandleReadLoraModel when it arrives as
        /// code 0x4C.
        /// </summary>
        private void btnReadLoraModel_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false) return;

            byte[] redata = cmd.GetReadLoraModelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }

        private void btnWriteLoraModel_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false) return;

            // Sends whatever the two fields hold; they are 0 until a matching radio button is
            // checked or a read checks one.
            byte[] redata = cmd.GetWriteLoraModelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, LoraSwitchValue, LoraModelValue);
            SendData(redata);
        }
        /// <summary>
        /// Expects a comma-separated switch,mode string with at least two fields; for example,
        /// "1,0" checks LoraSwitchOpen and LoraThrough. Any value other than "1" selects the off or
        /// pass-through button.
        /// </summary>
        private void HandleReadLoraModel(byte[] redata)
        {
            string LoraModelKey = "LoraModelKey";
            Dictionary<string, string> result = cmd.HandleReadLoraModelCmdResponse(redata, LoraModelKey);
            if (result != null)
            {
                string temResult = result[LoraModelKey];
                string[] LoraModelValuesArray = temResult.Split(',');
                if (LoraModelValuesArray?.Count() >= 2)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (LoraModelValuesArray[0] == "1")
                            LoraSwitchOpen.IsChecked = true;
                        else
                            LoraSwitchClose.IsChecked = true;

                        if (LoraModelValuesArray[1] == "1")
                            LoraInstruction.IsChecked = true;
                        else
                            LoraThrough.IsChecked = true;
                    }));
                    App.AddSystemLog(LogLevelEnum.Info, "读Lora模式成功");
                }
            }
        }

        /// <summary>
        /// Requests the Lora channel; the reply is applied by HandleReadLoraChannelParam when it
        /// arrives as code 0x50 with byte 5 at 0x0C and byte 9 at 3.
        /// </summary>
        private void btnReadloraInformat_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
            {
                return;
            }
            byte[] redata = cmd.GetReadLoraChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }

        /// <summary>
        /// Needs at least 13 bytes so that bytes 10 and 11 exist. The text box shows byte 11 halved
        /// plus 410 using integer division, so both 40 and 41 give 430, and it is set even when
        /// byte 10 reports an error.
        /// </summary>
        private void HandleReadLoraChannelParam(byte[] redata)
        {
            if (redata.Length >= 13)
            {
                if (redata[10] == 0)
                {
                    App.AddSystemLog(LogLevelEnum.Info, $"读lora信道成功!");
                }
                else
                {
                    App.AddSystemLog(LogLevelEnum.Info, $"读lora信道失败,错误码{redata[10]}!");
                }
                this.InformationTxt.Text = ((redata[11] / 2) + 410).ToString() ;
            }
        }
        /// <summary>
        /// Turns the entered value back into the channel byte as (value - 410) * 2, so 430 becomes
        /// 40; the largest accepted entry is 525, which gives 230, while 526 gives 232 and is
        /// refused.
        /// </summary>
        private void btnWriteloraInformat_Click(object sender, RoutedEventArgs e)
        {
            int temp;
            if (!int.TryParse(this.InformationTxt.Text,out temp))
            {
                MessageBox.Show("请输入正确格式的Lora信道值!"); return ;
            }

            uint inform = (uint)((temp - 410) * 2);
            if (inform > 230 || inform < 0)
            {
                MessageBox.Show("Lora信道值范围为（0-230）!"); return;
            }
            byte[] redata = cmd.GetWriteLoraChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, inform);
            SendData(redata);
        }
        /// <summary>
        /// Previews the channel byte next to the text box; for example, 430 shows (信道值:40), and
        /// empty or non-numeric text shows 0. The null check covers events raised while the page is
        /// still being built.
        /// </summary>
        private void InformationTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox InformationTxt = (TextBox)sender;
            if(this.ComputedInformation != null)
            {
                int informationValue;
                if (string.IsNullOrEmpty(InformationTxt.Text) || !int.TryParse(InformationTxt.Text, out informationValue))
                    this.ComputedInformation.Text = "0";
                else
                    this.ComputedInformation.Text = string.Format("(信道值:{0})", (informationValue - 410) *2);
            }
        }
        /// <summary>
        /// Sends the rate read; the index comes back under code 0x50 with byte 9 at 13 and is
        /// selected in loraRate.
        /// </summary>
        private void btnReadloraRate_Click(object sender, RoutedEventArgs e)
        {
            var comValidate = CommValidate();
            if (comValidate == false)
            {
                return;
            }
            byte[] redata = cmd.GetReadLoraRateCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// Sends the selected rate index, 0 to 17, parsed from the selection's text.
        /// </summary>
        private void btnWriteloraRate_Click(object sender, RoutedEventArgs e)
        {
            uint rate = uint.Parse(this.loraRate.SelectedValue.ToString());
            byte[] redata = cmd.GetWriteLoraRateCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, rate);
            SendData(redata);
        }
        /// <summary>
        /// Factory-restore and save requests carry no values; their acknowledgements are logged in
        /// ReceiveByte under byte 9 values 2 and 1.
        /// </summary>
        private void btnWriteloraRecover_Click(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetWriteRecoverLoraDataCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }

        private void btnWriteloraData_Click(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetWriteSaveLoraDataCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(redata);
        }
        /// <summary>
        /// Shows the RF433 group for Rbt433 and the Lora group for any other button; Hidden keeps
        /// the layout space of the group it hides. The RFGroup check skips calls raised before the
        /// page's elements have all been created.
        /// </summary>
        private void RadioButtonData_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton cb = sender as RadioButton;
            if (cb == null) return;
            if (RFGroup == null) return;
            if (cb.Name == "Rbt433")
            {
                RFGroup.Visibility = Visibility.Visible;
                LoraGroup.Visibility = Visibility.Hidden;
            }
            else
            {
                RFGroup.Visibility = Visibility.Hidden;
                LoraGroup.Visibility = Visibility.Visible;
            }
        }
    }
}
