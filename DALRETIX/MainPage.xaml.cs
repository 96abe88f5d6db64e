/*
 * Provides a page that lets a user read and change settings on a radio module over whichever link
 * is open: a serial port, a TCP client, or a TCP server session. Each button handler follows the
 * same steps. It checks that a link exists, checks its own input fields, builds a request frame
 * with the shared DALRETIXCmd instance, and passes the frame to App.SendData. Replies from all
 * three links go to one dispatcher. The dispatcher validates the frame, picks a handler by the
 * response type byte, and either fills the page's controls or only logs a success message. Several
 * controls are used both for input and for output, so a reply can overwrite values the user typed
 * for the next write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TestToolMain;
using CommandHelper;
using System.Collections.ObjectModel;
using System.Net;
using SP_ANWG_LORA100A;

namespace DALRETIX
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : TestToolMain.BasePage
    {
        public ObservableCollection<string> Equipment { get; set; }= new ObservableCollection<string>();

        /// <summary>
        /// Single command helper that both builds every outgoing request and parses every incoming
        /// reply, so the page's send and receive paths share its rules for frame layout.
        /// </summary>
        private DALRETIXCmd cmd = new DALRETIXCmd();

        /// <summary>
        /// Becomes the page's DataContext, so bindings in the XAML resolve against this object
        /// rather than against the page itself.
        /// </summary>
        private MoData mo = new MoData();

        /// <summary>
        /// Runs at construction, which means the serial port break time is set only if a serial
        /// link already exists at that moment.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            this.DataContext = mo;
            if (App.SerialPortHelper != null)
                App.SerialPortHelper.BreakTime = 30;//防止mac读取被断开
        }

        /// <summary>
        /// Returns the product code the command helper holds, so the base page and the frame
        /// builders agree on the same value.
        /// </summary>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// Returns the order code from the same command helper that builds the frames.
        /// </summary>
        public override byte GetOrderCode()
        {
            return cmd.ORDER_CODE;
        }

        /// <summary>
        /// All three receive overrides pass their bytes to one method, so a reply is handled the
        /// same way whether it came from the serial port, the TCP client or the TCP server. For the
        /// server link, the remote endpoint is not used.
        /// </summary>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);

        }

        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            OnDataReceive(bytes);
        }
        /// <summary>
        /// Dispatches one received frame. The frame is handled only if the command helper reports
        /// it as correct and byte 6 is 0x50 or 0x70. Byte 9 then selects the handler. Read replies
        /// go to Hand* methods that update the UI, and write acknowledgements only add a success
        /// log entry. A correct frame with any other byte 6, or an unlisted byte 9, is silently
        /// ignored.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            // CheckReceiceData returns a string dictionary rather than a bool. "DataCorrect" holds
            // "true" on success, and "DataNotCorrectReason" is read only on the failure branch.
            Dictionary<string, string> result = cmd.CheckReceiceData(bytes, null);
            if (result["DataCorrect"] == "true")
            {
                // These indexes are read only after the frame has passed validation. A frame
                // shorter than ten bytes that still passed would throw here.
                byte msg = bytes[6];
                byte respType = bytes[9];
                // Only these two message values are dispatched, and every other value drops the
                // frame without any log entry.
                if (msg == 0x50 || msg == 0x70)
                {
                    switch (respType)
                    {
                        case 0x01://读取模块信息
                            HandModuleCommnd(bytes);
                            break;
                        case 0x02://写波特率成功
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写波特率成功");
                            break;
                        case 0x03://读取射频参数
                            HandRFCommnd(bytes);
                            break;
                        case 0x04://写射频参数
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写射频参数成功");
                            break;
                        case 0x05://读发射功率
                            HandEIRPCommnd(bytes);
                            break;
                        case 0x06://写发射功率
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写发射功率成功");
                            break;
                        case 0x07://修改路由信道
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "无线信道设置成功");
                            break;
                        case 0x08://读收发状态
                            HandtSRStateCommnd(bytes);
                            break;
                        case 0x09://读收发缓冲数据的长度
                            HandtSRLengthCommnd(bytes);
                            break;
                        case 0x0A://读取接收缓冲数据
                            HandtRDataCommnd(bytes);
                            break;
                        case 0x0B://数据发送
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "缓冲区数据发送成功");
                            break;
                        case 0x0C://查询跳频
                            HandFrequencyCommnd(bytes);
                            break;
                        case 0x0D://跳频设置
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "跳频设置成功");
                            break;
                        case 0x0E://读取中心频点
                            HandCenterFrequencyCommnd(bytes);
                            break;
                        case 0x0F://修改中心频点
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "中心频点修改成功");
                            break;
                        case 0x10://控制指示灯
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "指示灯状态修改成功");
                            break;
                        case 0x11://控制设备模式
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改设备模式修改成功");
                            break;
                        case 0x12://查询MAC
                            HandGetMacCommnd(bytes);
                            break;
                        case 0x13://修改MAC
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改MAC地址成功");
                            break;
                        case 0x14://写FLASH
                            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改FLASH成功");
                            break;
                    }
                }
            }
            else
            {
                // Rejected frames are logged to the serial port log, not the system log, whichever
                // link delivered them.
                App.AddSerialPortLog(LogEntity.LogLevelEnum.INFO, result["DataNotCorrectReason"]);
            }
        }

        /// <summary>
        /// 读模块参数(FF FD F4 00 01 11 50 01 01 65 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadCommnd_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            // Every button handler first calls CommValidate and sends nothing when no link is
            // available. Each request is addressed with the application-wide local and target
            // device addresses.
            App.SendData((cmd.GetReadModuleCmd(App.DeviceLocalAddress,App.DeviceTargetAddress)));
        }

        private void HandModuleCommnd(byte[] bytes)
        {
            var msgContent = cmd.HandleReadModuleParamCmdResponse(bytes);
            // Each character of the returned string becomes one part of a dotted version. For
            // example, "102" is shown as "1.0.2".
            tb_Csversion.Text = String.Join(".", msgContent[0].ToArray());
            tb_Softwareversion.Text = String.Join(".", msgContent[1].ToArray());
            // The device's numeric codes are used directly as combo box indexes. The same combo
            // boxes are read back by WriteLamp_Click and WriteDeviece_Click, so the order of their
            // items must match the device codes. A value outside the item range throws.
            cb_Instructionstate.SelectedIndex = Int32.Parse(msgContent[2]);
            cb_Devicemode.SelectedIndex = Int32.Parse(msgContent[3]);

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读模块信息成功");
        }
        
        /// <summary>
        /// 写波特率(FF FD F4 00 01 11 50 01 02 00FF 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteBaud_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            if (cbColorSelect.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择波特率");
                cbColorSelect.Focus();
                return;
            }
            // The selected position itself is sent as the baud code, so reordering the combo box
            // items changes which code is sent.
            uint baud = (uint)cbColorSelect.SelectedIndex;

            App.SendData(cmd.WriteBaudCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,baud));
        }

        /// <summary>
        /// 读射频参数(FF FD F4 00 01 11 50 01 03 0000 0000 0000 0000 0000 0000 162C 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetRFParam_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetRFParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandRFCommnd(byte[] bytes)
        {
            // Fills the same six text boxes that WriteRFParam_Click reads. A read followed by a
            // write therefore sends back the device's current values unless the user edits them.
            var msgContent = cmd.HandleReadRFParamCmdResponse(bytes);
            tb_SPSP.Text = msgContent[0];
            tb_Bandwidth.Text = msgContent[1];
            tb_Encode.Text = msgContent[2];
            tb_Guide.Text = msgContent[3];
            tb_Explicit.Text = msgContent[4];
            tb_Load.Text = msgContent[5];

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读射频参数成功");
        }

        /// <summary>
        /// 写射频参数(FF FD F4 00 01 11 50 01 04 0000 0000 0000 0000 0000 0000 162C 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteRFParam_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ret = CommValidate();
                if (!ret)
                {
                    return;
                }

                // The fields are checked in send order, and the first empty one gets focus, so the
                // user is stopped at one missing field at a time.
                if (string.IsNullOrWhiteSpace(tb_SPSP.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写扩频因子");
                    tb_SPSP.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_Bandwidth.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写带宽");
                    tb_Bandwidth.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_Encode.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写编码率");
                    tb_Encode.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_Guide.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写引导码");
                    tb_Guide.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_Explicit.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写显式报头");
                    tb_Explicit.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_Load.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写负载CRC");
                    tb_Load.Focus();
                    return;
                }

                // uint.Parse throws on letters, decimals and negative numbers such as "-3". Any
                // such exception, and any thrown while building or sending the frame, lands in the
                // catch below.
                uint spsp = uint.Parse(tb_SPSP.Text);
                uint bandwidth = uint.Parse(tb_Bandwidth.Text);
                uint encode = uint.Parse(tb_Encode.Text);
                uint guide = uint.Parse(tb_Guide.Text);
                uint ecplicit = uint.Parse(tb_Explicit.Text);
                uint load = uint.Parse(tb_Load.Text);
                App.SendData((cmd.WriteRFCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, spsp, bandwidth, encode, guide, ecplicit, load)));
            }
            catch (Exception)
            {
                // Every exception in the try block, not only parse errors, produces this "must be
                // numeric" message.
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "填写范围应是数字");
            }
        }

        /// <summary>
        /// 读取发射功率(FF FD F4 00 01 11 50 01 05 00000000 152E 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetEIRP_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetEIRPParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandEIRPCommnd(byte[] bytes)
        {
            // Fills the two boxes that WriteEIRP_Click later parses, so a read gives ready values
            // for a write.
            var msgContent = cmd.HandleReadEIRPParamCmdResponse(bytes);
            tb_EIRP.Text = msgContent[0];
            tb_ILIM.Text = msgContent[1];

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读发射功率成功");
        }

        /// <summary>
        /// 写发射功率(FF FD F4 00 01 11 50 01 06 00000000 152E 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteEIRP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ret = CommValidate();
                if (!ret)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(tb_EIRP.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写发射功率");
                    tb_EIRP.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tb_ILIM.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写PA电流限制");
                    tb_ILIM.Focus();
                    return;
                }

                // Parsed in the same order as the checks above. A non-numeric or negative value in
                // either box goes to the catch and sends nothing.
                uint eirp = uint.Parse(tb_EIRP.Text);
                uint ilim = uint.Parse(tb_ILIM.Text);
                App.SendData((cmd.WriteEIRPCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, eirp, ilim)));

            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "填写范围应是数字");
            }
        }

        /// <summary>
        /// 路由/无线信道(FF FD F4 00 01 11 50 01 07 00 172F 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ret = CommValidate();
                if (!ret)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(txtRoute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写当前信道范围");
                    txtRoute.Focus();
                    return;
                }
                // int.Parse runs before uint.Parse, so this check sees negative input. Values of
                // 255 and above are rejected here. "-1" passes this check but then fails
                // uint.Parse and reaches the catch, so the values actually sent are 0 through 254.
                if(int.Parse(txtRoute.Text)>=0xFF||int.Parse(txtRoute.Text)< -1)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "当前信道范围在00~255之间");
                    txtRoute.Focus();
                    return;
                }
                uint sr_route = uint.Parse(txtRoute.Text);

                // Despite its name, HandWriteRouteCmdResponse is used here to build the outgoing
                // request frame.
                App.SendData((cmd.HandWriteRouteCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, sr_route)));

            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "信道范围应是数字");
            }
        }

        /// <summary>
        /// 读收发状态(FF FD F4 00 01 11 50 01 08 00000000 1532 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetSRState_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetSRStateParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        /// <summary>
        /// st  0：接收/发送完成；其他：正在接收/发送
        /// rt  0：接收未超时；其他：接收超时
        /// dp  0：校验成功；其他：校验失败
        /// np  0：无效；其他：有效
        /// cs  0：未完成；其他：完成
        /// fs  0：未改变信道；其他：改变信道
        /// </summary>
        private void HandtSRStateCommnd(byte[] bytes)
        {
            // Fills the RSSI, SNR and channel boxes from the first four entries. The fifth entry
            // is a string of flag characters that is decoded below.
            var msgContent = cmd.HandleReadSRStateParamCmdResponse(bytes);
            tb_Hsr.Text = msgContent[0];
            tb_Essi.Text = msgContent[1];
            tb_Electricrssi.Text = msgContent[2];
            tb_Route.Text = msgContent[3];

            // Each flag is read as one character, where '0' means the first state and any other
            // character means the second. The string needs at least six characters, or indexing
            // throws. For example, "010000" shows a receive timeout, and every other flag shows
            // its '0' state.
            char[] resultStr = msgContent[4].ToArray();
            tb_RF.Text = resultStr[0] == '0' ? "接收/发送完成" : "正在接收/发送";
            tb_OT.Text = resultStr[1] == '0' ? "接收未超时" : "接收超时";
            tb_DP.Text = resultStr[2] == '0' ? "校验成功" : "校验失败";
            tb_NP.Text = resultStr[3] == '0' ? "无效" : "有效";
            tb_CS.Text = resultStr[4] == '0' ? "未完成" : "完成";
            tb_FS.Text = resultStr[5] == '0' ? "未改变信道" : "改变信道";

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读收发状态成功");
        }

        /// <summary>
        /// 读发送/接收缓冲区剩余长度(FF FD F4 00 01 11 50 01 09 00 0000 00 1536 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetRFLength_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetSRLENGTHParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandtSRLengthCommnd(byte[] bytes)
        {
            // The first entry is the receive buffer length and the second is the send buffer
            // length, which is the reverse of the button's name order.
            var msgContent = cmd.HandleReadSRLengthParamCmdResponse(bytes);
            tb_Receivelength.Text = msgContent[0];
            tb_Sendlength.Text = msgContent[1];

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读接收/发送缓冲区剩余长度成功");
        }

        /// <summary>
        /// 接收数据(FF FD F4 00 01 11 50 01 0A 00000000 00000019 162F 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetRLength_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_datalength.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写data长度");
                tb_datalength.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_timelength.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写接收超时时间");
                tb_timelength.Focus();
                return;
            }
            // The timeout is typed in seconds and sent in tenths, so it has to fit one byte after
            // being multiplied by 10. For example, 25.5 gives 255, which is allowed here. The same
            // text box is also used by GetSLength_Click, which uses a stricter bound.
            if (double.Parse(tb_timelength.Text) * 10 > 255 || double.Parse(tb_timelength.Text) * 10 < -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "接收超时范围在0~25.5之间");
                tb_timelength.Focus();
                return;
            }
            // Lengths from 0 to 100 get through. "-1" passes this int check, but uint.Parse below
            // then throws.
            if(int.Parse(tb_datalength.Text)>100||int.Parse(tb_datalength.Text)< -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "data长度范围在0~100之间");
                tb_datalength.Focus();
                return;
            }
            uint length = uint.Parse(tb_datalength.Text);

            // Math.Round uses round-half-to-even. For example, 0.25 s becomes 2.5 and rounds to 2
            // tenths, and 1.26 s becomes 12.6 and rounds to 13.
            uint time_out =(uint)Math.Round(double.Parse(tb_timelength.Text) * 10);

            App.SendData((cmd.GetRLENGTHParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, length, time_out)));

        }
        /// <summary>
        /// Shows the data read from the module's receive buffer in tb_data. That box is also where
        /// GetSLength_Click takes the data to send, so a read replaces whatever the user had typed
        /// to send.
        /// </summary>
        private void HandtRDataCommnd(byte[] bytes)
        {
            var msgContent = cmd.HandleReadRLengthParamCmdResponse(bytes);
            // A null result means an empty buffer. The box is cleared so no earlier data stays on
            // screen.
            if (msgContent == null)
            {
                tb_data.Text = "";
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "缓冲区数据为空");
                return;
            }
            tb_data.Text = msgContent.ToString();

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读取接收缓冲区数据成功");
        }

        /// <summary>
        /// 发送数据(FF FD F4 00 01 11 50 01 0B 00000000 0000001
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetSLength_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_data.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写data数据");
                tb_data.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_timelength.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写接收超时时间");
                tb_timelength.Focus();
                return;
            }
            // Here the bound is >= 255, so 25.5 s is rejected and the largest accepted timeout is
            // 25.4 s, which is 254 tenths.
            if (double.Parse(tb_timelength.Text) * 10 >= 255 || double.Parse(tb_timelength.Text) * 10 < -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "接收超时范围在0~25.5之间");
                tb_timelength.Focus();
                return;
            }
            uint time_out =(uint)Math.Round(double.Parse(tb_timelength.Text) * 10);
            string data = tb_data.Text;
            // The data is passed as the raw text from tb_data. How it is encoded into the frame is
            // decided by GetSdataParamCmd.
            App.SendData((cmd.GetSdataParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, data, time_out)));
        }
        /// <summary>
        /// 查询跳频设置(FF FD F4 00 01 11  50  01 0C 00000000 1538 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetFrequency_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetFrequentParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandFrequencyCommnd(byte[] bytes)
        {
            // The reply is shown as text in tb_frequency, and SetFrequency_Click parses the same
            // box with int.Parse, so a read value can be written back unchanged.
            var msgContent = cmd.HandleReadFrequentParamCmdResponse(bytes);
            tb_frequency.Text = msgContent.ToString();

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "查询跳频设置成功");
        }

        /// <summary>
        /// 跳频次数(FF FD F4 00 01 11 50 01 0D 00000000 1539 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetFrequency_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tb_frequency.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写指定频点");
                tb_frequency.Focus();
                return;
            }

            // The value is parsed as a signed int and sent without a range check here. Any limits
            // are applied inside WriteFrequentParamCmd.
            int num = int.Parse(tb_frequency.Text);

            App.SendData((cmd.WriteFrequentParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, num)));

        }

        /// <summary>
        /// 查询中心频点(FF FD F4 00 01 11 50 01 0E 00000000 152A 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCenterFrequency_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetCenterFrequentParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandCenterFrequencyCommnd(byte[] bytes)
        {
            // The reply goes into tb_centerfrequency, the same box SetCenterFrequency_Click reads,
            // so the read and write actions use one field.
            var msgContent = cmd.HandleReadCenterFrequentParamCmdResponse(bytes);
            tb_centerfrequency.Text = msgContent.ToString();

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "查询中心频点成功");
        }

        /// <summary>
        /// 修改中心频点(FF FD F4 00 01 11 50 01 0F 00000001 152B 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetCenterFrequency_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tb_centerfrequency.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写中心频点");
                tb_centerfrequency.Focus();
                return;
            }

            // Like the hop setting, the center frequency is parsed as a signed int and sent
            // without a range check in this method.
            int num = int.Parse(tb_centerfrequency.Text);

            App.SendData((cmd.WriteCenterFrequentParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, num)));
        }

        /// <summary>
        /// 控制指示灯(FF FD F4 00 01 11 50 01 10 00 182D 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteLamp_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            if (cb_Instructionstate.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择指示灯状态");
                cb_Instructionstate.Focus();
                return;
            }
            // The selected position is sent as the indicator state code. This matches
            // HandModuleCommnd, which sets this combo box's index from the device.
            uint num = (uint)cb_Instructionstate.SelectedIndex;

            App.SendData((cmd.WriteLampCmd( App.DeviceLocalAddress, App.DeviceTargetAddress, num)));
        }

        /// <summary>
        /// 控制设备模式(FF FD F4 00 01 11 50 01 11 01 182E 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteDeviece_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            if (cb_Devicemode.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择设备模式");
                cb_Devicemode.Focus();
                return;
            }
            // The selected position is sent as the device mode code, which is the same index
            // HandModuleCommnd sets when module info is read.
            uint num = (uint)cb_Devicemode.SelectedIndex;

            App.SendData((cmd.WriteDeviceCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, num)));
        }

        /// <summary>
        /// 查询MAC(FF FD F4 00 01 11 50 01 12 012E 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetMac_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }
            App.SendData((cmd.GetMacParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));
        }

        private void HandGetMacCommnd(byte[] bytes)
        {
            // The reply is expected as 12 characters of hex digits. They are split into six pairs,
            // one pair per box, so fewer than 12 characters throws.
            List<char> char_mac = cmd.HandleReadMacParamCmdResponse(bytes);

            // For example, the characters '0' and 'A' become "0A" in the first box.
            tb_one.Text = char_mac[0].ToString()+ char_mac[1].ToString();
            tb_two.Text = char_mac[2].ToString() + char_mac[3].ToString();
            tb_three.Text = char_mac[4].ToString() + char_mac[5].ToString();
            tb_four.Text = char_mac[6].ToString() + char_mac[7].ToString();
            tb_five.Text = char_mac[8].ToString() + char_mac[9].ToString();
            tb_six.Text = char_mac[10].ToString() + char_mac[11].ToString();

            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "查询MAC地址成功");
        }

        /// <summary>
        /// 修改MAC(FF FD F4 00 01 11 50 01 13 01020304050607082E 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetMac_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tb_one.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_one.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(tb_two.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_two.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_three.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_three.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_four.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_four.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_five.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_five.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(tb_six.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写完整的MAC地址");
                tb_six.Focus();
                return;
            }

            // The six boxes are joined in order as typed. Two characters per box gives the
            // 12-character string that HandGetMacCommnd splits apart.
            string data = tb_one.Text+tb_two.Text+tb_three.Text+tb_four.Text+tb_five.Text+tb_six.Text;

            App.SendData((cmd.WriteMacParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,data)));
        }

        /// <summary>
        /// 写FLASH(FF FD F4 00 01 11 50 01 14 01752A 16)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetFlash_Click(object sender, RoutedEventArgs e)
        {
            var ret = CommValidate();
            if (!ret)
            {
                return;
            }

            // Takes no input and carries only the addresses. The device acknowledges it with
            // response type 0x14.
            App.SendData((cmd.WriteFlashParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress)));

        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="key">要判断的key，留空则是全控件验证</param>
        /// <returns></returns>
        public bool CommValidate(string key = "")
        {            
            // Fails only when all three links are missing. Any one of the serial port, the TCP
            // client or a TCP server session is enough to send.
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }
            return true;
        }
    }
}
