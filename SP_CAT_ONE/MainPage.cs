/*
 * Runs a configuration page for a CAT-ONE device. Button handlers check the form input, build
 * request frames through the shared cmd helper and send them. Replies from the serial port, the
 * TCP client and the TCP server all go to ReceiveData. ReceiveData drops empty frames, logs and
 * skips frames that start with 0x24, runs the integrity check, and then picks one response handler
 * by the byte at index 6. The handlers decode the reply through cmd, log the outcome and, for read
 * commands, fill the form controls, in most cases through Dispatcher.BeginInvoke. Each send
 * handler first calls CommValidate, which requires at least one open link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;
using System.Timers;
using TestToolMain.PclCore;

namespace SP_CAT_ONE
{
    /// <summary>
    /// 主页面类
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Command helper shared by the whole page. It builds every outgoing frame, checks incoming
        /// frames, decodes reply payloads and supplies the product code, so requests and their
        /// replies are encoded and decoded by the same object.
        /// </summary>
        CommandHelper.SP_CAT_ONECmd cmd = new CommandHelper.SP_CAT_ONECmd();

        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the transfer mode choices when the page loads and preselects the first one.
        /// Because of this, the empty-selection check in WriteIP_Click only fires if the selection
        /// is cleared later.
        /// </summary>
        private void BasePage_Loaded(object sender, RoutedEventArgs e)
        {
            List<TransfersMode> modes = new List<TransfersMode>() 
            { 
                new TransfersMode() { Id=1, Mode="UDP" },
                new TransfersMode() { Id=2, Mode="TCP" }
            };
            cbTransfersMode.ItemsSource = modes;
            cbTransfersMode.SelectedIndex = 0;
        }

        /// <summary>
        /// 获取产品代号
        /// </summary>
        /// <returns></returns>
        public override byte GetProductCode()
        {
            // Narrows the helper's product code to one byte; the cast keeps only the low eight
            // bits of the value.
            return (byte)cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// TCP Client数据接收事件
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            // All three transport callbacks pass the raw bytes to ReceiveData, so a reply is
            // parsed the same way whichever link delivered it.
            ReceiveData(bytes);
        }

        /// <summary>
        /// 串口数据接收事件
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            ReceiveData(bytes);
        }

        /// <summary>
        /// TCP Server 数据接收事件
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="bytes"></param>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            // The sender endpoint is not used, so replies from any connected client are handled
            // alike.
            ReceiveData(bytes);
        }        

        #region 数据接收处理
        /// <summary>
        /// Single entry point for incoming frames. The order is: empty check, then the 0x24 prefix
        /// check, then the integrity check, then dispatch on the command byte. Each step returns
        /// early, so later steps only see frames that passed the earlier ones.
        /// </summary>
        private void ReceiveData(byte[] bytes)
        {
            // Guards the bytes[0] read below; an empty buffer is dropped without any log.
            if (bytes.Length == 0)
            {
                return;
            }
            // A frame whose first byte is 0x24 is not parsed as a command. It is logged as hex
            // together with its length, for example "(len:12)", and then dropped before the
            // integrity check.
            if (bytes[0] == 0x24)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, string.Format("{0} (len:{1})", TypeConvert.ToHexString2(bytes), bytes.Length));
                return;
            }
            var checkResult = cmd.CheckReceiceData(bytes);//数据完整性检查
            // The check result is a string dictionary, and only the exact text "true" counts as a
            // pass. On failure the helper's reason text is logged and nothing is dispatched.
            if (checkResult["DataCorrect"] != "true")//数据完整性检查未通过
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, checkResult["DataNotCorrectReason"]);
                return;
            }
            // The command identifier is read at index 6. This relies on CheckReceiceData having
            // accepted the frame, since a short frame would otherwise throw here.
            var CommandType = bytes[6];//从第七位字节获取命令标识
            switch (CommandType)
            {
                case 0x45:
                    HandleReadSlaveAddress(bytes);
                    break;
                case 0x46:
                    HandleSlaveWriteAddress(bytes);
                    break;
                case 0x54:
                    HandWriteIPCommnd(bytes);//  配置Ip 返回
                    break;
                case 0x56:
                    HandleSetInfoCommnd(bytes);
                    break;
                case 0x53:
                    HandReadStateCommnd(bytes);
                    break;
                // Command byte 0x70 answers both save-to-flash and factory reset, so both handlers
                // run. Each one looks at the first decoded value (1 for save, 2 for reset) and
                // only logs when that value is its own.
                case 0x70:
                    HandWriteFlashCommnd(bytes);//保存参数
                    HandWriteResetCommnd(bytes);//恢复出厂
                    break;
                case 0x47:
                    // Writing serial parameters is acknowledged inline: a zero status byte at
                    // index 10 logs success, and any other value is ignored without a message.
                    if (bytes[10] == 0x00)
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写串口参数成功");
                    }
                    break;
                case 0x48:
                    HandleReadSerialPortParam(bytes);
                    break;
                case 0x58:
                    HandleReadRestart(bytes);
                    break;
                case 0x73:
                    // Same inline acknowledgement as for 0x47: status byte 10 equal to zero means
                    // the timed restart setting was written.
                    if (bytes[10] == 0x00)
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写模块定时重启成功");
                    }
                    break;
                // Command bytes with no matching case are ignored silently.
                default:
                    break;
            }
        }
        #endregion

        #region 写IP和端口
        /// <summary>
        /// 写IP和端口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteIP_Click(object sender, RoutedEventArgs e)
        {
            // Any exception raised during validation or sending ends in the single catch-all
            // message below. No partial frame is sent, because the send happens last.
            try
            {
                #region 输入数据校验

                if (!CommValidate())
                {
                    return;
                }
                if (cbTransfersMode.SelectedIndex == -1)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请选择传输方式");
                    cbTransfersMode.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtIP.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请填写远程IP");
                    txtIP.Focus();
                    return;
                }
                // int.Parse runs before the TryParse further down. An empty or non-numeric port
                // therefore throws here and is reported by the catch block, not by the port
                // message box below.
                if (int.Parse(txtPort.Text) > 65535 || int.Parse(txtPort.Text) < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "远程端口号范围是0-65535");
                    txtPort.Focus();
                    return;
                }
                string[] ips = txtIP.Text.Split('.');
                if (ips.Length != 4)
                {
                    MessageBox.Show("IP地址不正确，请重新输入。");
                    return;
                }
                uint[] ipChar = new uint[ips.Length];
                for (int i = 0; i < ips.Length; i++)
                {
                    if (!uint.TryParse(ips[i], out ipChar[i]))
                    {
                        MessageBox.Show("IP地址每一位都是数值，且范围都是0-255，请重新输入。");
                        return;
                    }
                    // Each octet must not exceed 255; for example, 256 in any position rejects the
                    // whole address.
                    if (ipChar[i] < 0 || ipChar[i] > 255)
                    {
                        MessageBox.Show("IP地址每一位范围都是0-255，请重新输入。");
                        return;
                    }
                }
                uint port;
                if (!uint.TryParse(txtPort.Text, out port))
                {
                    MessageBox.Show("端口号不正确，请重新输入数值。");
                    txtPort.Focus();
                    return;
                }
                if (port < 0 || port > 65535)
                {
                    MessageBox.Show("端口号范围：0 - 65535，请重新输入数值。");
                    return;
                }
                #endregion   
                // The mode number is taken from the combo box's selected value as text. If that
                // text does not parse as an unsigned number, TryParse leaves transfersMode at 0.
                uint transfersMode = 0;
                uint.TryParse(cbTransfersMode.SelectedValue.ToString(), out transfersMode);
                // The builder receives target address, local address, mode, the four octets in
                // order and the port; App.SendData takes care of delivery.
                App.SendData(cmd.WriteIPCmd(App.DeviceTargetAddress, App.DeviceLocalAddress, transfersMode, ipChar[0], ipChar[1], ipChar[2], ipChar[3], port));

            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请检查IP和端口号是否正确。");
            }
        }
        /// <summary>
        /// 处理写IP和端口号命令回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandWriteIPCommnd(byte[] bytes)
        {
            try
            {
                // result[0] is the execution status taken from the reply: 0 logs success and any
                // other value logs failure. An empty list throws and is reported by the catch
                // block.
                List<int> result = cmd.HandWriteIPCmdResponse(bytes);//执行状态
                if (result[0] == 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写IP/端口号成功！" + TypeConvert.ToHexString2(bytes));
                }
                else
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写IP/端口号失败！" + TypeConvert.ToHexString2(bytes));
                }
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "处理写IP/端口号出错");
            }
        }
        #endregion

        #region 读Cat_one配置信息
        /// <summary>
        /// 读初始化信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadSetInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommValidate())
                {
                    return;
                }
                // The read request carries only the device addresses; the answer arrives later as
                // command 0x56 and is handled by HandleSetInfoCommnd.
                App.SendData(cmd.GetReadSetInfoCmd(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读当前信道出错");
            }
        }
        /// <summary>
        /// 处理读初始化信息回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleSetInfoCommnd(byte[] bytes)
        {
            // The helper is given these names and returns one byte field per name. The lambda
            // below reads each field back through keys[0] to keys[8], so the list order and the
            // control assignments must stay aligned.
            List<string> keys = new List<string>();
            keys.Add("CAT_ONE_Version_Key");
            keys.Add("Module_Version_Key");
            keys.Add("SIMICode_Key");
            keys.Add("Software_Version_Key");
            keys.Add("SignalStrength_Key");
            keys.Add("TransfersMode_Key");
            keys.Add("IPAddress_Key");
            keys.Add("Port_Key");
            keys.Add("CICCID_Key");
            // The result may be null, in which case no control is updated.
            Dictionary<string, byte[]> result = cmd.HandleReadSetInfoResponse(bytes, keys);
            if (result != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The version, SIM code and CICCID fields are shown as UTF-8 text decoded from
                    // the raw bytes.
                    txtbCAT_ONE_VERSION.Text = Encoding.UTF8.GetString(result[keys[0]].ToArray());
                    // Two-byte versions: each byte is turned into hex text and back into a number,
                    // then joined as V<first>.<second>. For example, bytes 0x01 and 0x02 give
                    // V1.2. The software version on the next lines is built the same way.
                    txtbModuleVersion.Text = "V" + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[1]].Skip(0).Take(1).ToArray()))
                        + "." + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[1]].Skip(1).Take(1).ToArray()));
                    txtbSIMEI.Text = Encoding.UTF8.GetString(result[keys[2]].ToArray());
                    txtbSoftwareVersion.Text = "V" + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[3]].Skip(0).Take(1).ToArray()))
                        + "." + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[3]].Skip(1).Take(1).ToArray()));
                    // The whole signal strength field is read as one number and shown with a
                    // percent sign.
                    txtbSignalStrength.Text = TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[4]].ToArray())) + "%";
                    // The returned mode number becomes the combo box's selected value, which
                    // selects the matching transfer mode item.
                    cbTransfersMode.SelectedValue = TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[5]].ToArray()));
                    // Each of the four IP bytes is converted separately and joined with dots. For
                    // example, bytes C0 A8 01 0A become 192.168.1.10.
                    txtIP.Text = TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[6]].Skip(0).Take(1).ToArray()))
                        + "." + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[6]].Skip(1).Take(1).ToArray()))
                        + "." + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[6]].Skip(2).Take(1).ToArray()))
                        + "." + TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[6]].Skip(3).Take(1).ToArray()));
                    // The port field is read as a single number across all of its bytes.
                    txtPort.Text = TypeConvert.HexToInt(TypeConvert.ToHexString(result[keys[7]].ToArray())).ToString();
                    txtbCICCID.Text = Encoding.UTF8.GetString(result[keys[8]].ToArray());
                    txtbCICCID_Describe.Text = "用于充值";
                }));
            }
            // These two log lines run whether or not decoding produced a result, so the hex dump
            // of every 0x56 reply is always recorded.
            App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "获取配置信息成功！");
            App.AddSystemLog(LogEntity.LogLevelEnum.Warn, TypeConvert.ToHexString2(bytes));
        }
        #endregion

        #region 读模块状态（已下载）
        /// <summary>
        /// 读模块状态按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadState_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommValidate())
                {
                    return;
                }
                // Requests the module state; the reply comes back as command 0x53.
                App.SendData(cmd.GetPeopleStateCmd(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读状态出错");
            }
        }
        /// <summary>
        /// 处理读模块状态命令回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandReadStateCommnd(byte[] bytes)
        {
            try
            {
                // The first decoded value is the module state code, and 0 to 4 each map to a state
                // label. Any other value leaves the previous text in place, but the success line
                // is still logged.
                List<int> result = cmd.HandleReadStateCmdResponse(bytes);//模块状态
                switch (result[0])
                {
                    case 0:
                        txtState.Text = "关机状态";
                        break;
                    case 1:
                        txtState.Text = "开机状态";
                        break;
                    case 2:
                        txtState.Text = "命令状态";
                        break;
                    case 3:
                        txtState.Text = "透传状态";
                        break;
                    case 4:
                        txtState.Text = "命令+透传状态";
                        break;
                }
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "获取状态成功！" + TypeConvert.ToHexString2(bytes));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "处理读状态出错");
            }
        }
        #endregion

        #region 写flash(已下载)
        /// <summary>
        /// 退出并保存（已下载）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteFlash_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommValidate())
                {
                    return;
                }
                // Asks the device to save its current parameters; the reply shares command byte
                // 0x70 with factory reset.
                App.SendData(cmd.WriteFlashCmd(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读状态出错");
            }
        }
        /// <summary>
        /// 处理写flash命令回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandWriteFlashCommnd(byte[] bytes)
        {
            try
            {
                // result[0] equal to 1 marks a save reply, and result[1] is its status, where zero
                // means saved. A reset reply (first value 2) passes through here without any log.
                List<int> result = cmd.HandleWriteFlashCmdResponse(bytes);
                if (result[0] == 1)
                {
                    if (result[1] == 0)
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "已经保存配置,系统即将重启,请稍后.......");
                    }
                    else
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "配置参数保存失败!");
                    }
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, TypeConvert.ToHexString2(bytes));
                }
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "处理参数保存到flash出错");
            }
        }
        #endregion

        #region 恢复出厂设置（已下载）
        /// <summary>
        /// 恢复出厂设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommValidate())
                {
                    return;
                }
                // Requests a factory reset; the reply is handled by HandWriteResetCommnd through
                // the shared 0x70 case.
                App.SendData(cmd.WriteResetCmd(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读状态出错");
            }
        }
        private void HandWriteResetCommnd(byte[] bytes)
        {
            try
            {
                // Only replies whose first value is 2 are treated as reset answers, with result[1]
                // as the status and zero meaning success. The hex dump is logged only for those
                // replies.
                List<int> result = cmd.HandleWriteResetCmdResponse(bytes);
                if (result[0] == 2)
                {
                    if (result[1] == 0)
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "恢复出厂设置成功！");
                    }
                    else
                    {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "恢复出厂设置失败！");
                    }
                    App.AddSystemLog(LogEntity.LogLevelEnum.Warn, TypeConvert.ToHexString2(bytes));
                }
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "处理恢复出厂设置出错");
            }
        }
        #endregion

        #region 通信校验(已下载）
        /// <summary>
        /// 通信校验
        /// </summary>
        /// <returns></returns>
        private bool CommValidate()
        {
            // Returns false only when there is no serial helper, no TCP client helper and no TCP
            // server session; any single open link is enough.
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }
            return true;
        }
        #endregion

        #region NTP时间同步请求（已下载）
        /// <summary>
        /// NTP时间同步请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NTPTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CommValidate())
                {
                    return;
                }
                // The NTP test frame is built without device addresses, unlike the other requests
                // on this page.
                App.SendData(cmd.WriteNTPTestCmd());
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读状态出错");
            }
        }
        #endregion

        #region 读设备从机地址
        /// <summary>
        /// 读设备从机地址按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadSlaveAddress_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            // Sends the read-address request; the reply arrives as command 0x45.
            App.SendData(cmd.GetReadSlaveAddressCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }
        /// <summary>
        /// 处理读从机地址命令回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadSlaveAddress(byte[] bytes)
        {
            // These key names tell the helper which dictionary entry holds each decoded address,
            // and the lambda reads them back under the same names.
            string localAddressKey = "localAddressKey";
            string targetAddressKey = "targetAddressKey";
            Dictionary<string, uint> result = cmd.HandleReadSlaveAddressResponse(bytes, localAddressKey, targetAddressKey);
            if (result != null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtLocalAdress.Text = result[localAddressKey].ToString();
                    txtTargetAdress.Text = result[targetAddressKey].ToString();
                }));
            }
            // The success message and hex dump are logged even when decoding returned null.
            App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读设备从机地址成功！" + TypeConvert.ToHexString2(bytes));
        }
        #endregion

        #region 写设备从机地址
        /// <summary>
        /// 写设备从机地址按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteSlaveAddress_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            // Both address fields must be non-blank before parsing; each failed check focuses the
            // box that failed.
            if (string.IsNullOrWhiteSpace(txtLocalAdress.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请填写本机地址");
                txtLocalAdress.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(txtTargetAdress.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请填写目的地址");
                txtTargetAdress.Focus();
                return;
            }
            int localValue;
            int targetValue;
            // Both fields must parse as int. Their values are then cast to uint, so a negative
            // entry such as -1 becomes 4294967295.
            if (!int.TryParse(txtLocalAdress.Text, out localValue) || !int.TryParse(txtTargetAdress.Text, out targetValue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "地址必须为数字");
                return;
            }
            uint localAddress = (uint)localValue;
            uint targetAddress = (uint)targetValue;
            List<uint> addressList = new List<uint>();
            addressList.Add(localAddress);
            addressList.Add(targetAddress);
            // The builder receives the page's current device addresses first and the newly entered
            // local and target addresses after them.
            byte[] sendBytes = cmd.GetWriteSlaveAddressCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, localAddress, targetAddress);

            // The frame is pushed to every link directly: the ?. operator skips a missing serial
            // helper or TCP client helper, and the server send is always called.
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }
        private void HandleSlaveWriteAddress(byte[] bytes)
        {
            // The helper reduces the 0x46 reply to a single pass or fail value, and the hex dump
            // is logged in both cases.
            bool result = cmd.HandleWriteSlaveAddressResponse(bytes);
            if (result)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写设备从机地址成功！" + TypeConvert.ToHexString2(bytes));
            }
            else
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "写设备从机地址失败！" + TypeConvert.ToHexString2(bytes));
            }
        }
        #endregion

        #region 读串口参数
        /// <summary>
        /// 读串口参数按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadSerialPort_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            // Requests the serial parameters; the reply arrives as command 0x48.
            App.SendData(cmd.GetReadSerialPortParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));

        }
        /// <summary>
        /// 处理读串口参数命令回应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandleReadSerialPortParam(byte[] bytes)
        {
            // k1, k2 and k3 receive baud rate, data bits and parity, in the same order that
            // WriteSerialPort_Click sends them.
            List<string> keyList = new List<string>() { "k1", "k2", "k3" };
            Dictionary<string, float> result = cmd.HandleReadSerialPortParamCmdResponse(bytes, keyList);
            if (result != null)
            {
                Action action = () =>
                {
                    // Each decoded float is turned into text and parsed as an int index. For
                    // example, 3 gives "3" and selects the fourth item, so each combo box's item
                    // order must match the device's numbering.
                    cbBaudRate.SelectedIndex = int.Parse(result["k1"].ToString());
                    cbDataBits.SelectedIndex = int.Parse(result["k2"].ToString());
                    cbParityCheck.SelectedIndex = int.Parse(result["k3"].ToString());
                };
                Dispatcher.BeginInvoke(action);
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读串口参数成功");
            }
            else
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读串口参数失败");
            }
        }
        #endregion

        #region 写串口参数
        /// <summary>
        /// 保存更改串口参数按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteSerialPort_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            if (cbBaudRate.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请选择串口波特率");
                cbBaudRate.Focus();
                return;
            }
            if (cbDataBits.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请选择串口数据位");
                cbDataBits.Focus();
                return;
            }
            if (cbParityCheck.SelectedIndex == -1)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请选择串口奇偶校验");
                cbParityCheck.Focus();
                return;
            }
            // The selected indexes themselves are sent as the parameter codes, so index 0 of each
            // combo box stands for code 0 on the device.
            uint baudRate = (uint)cbBaudRate.SelectedIndex;
            uint dataBits = (uint)cbDataBits.SelectedIndex;
            uint parity = (uint)cbParityCheck.SelectedIndex;
            List<uint> paramList = new List<uint>();
            paramList.Add(baudRate);
            paramList.Add(dataBits);
            paramList.Add(parity);
            byte[] sendBytes = cmd.GetWriteSerialPortParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, paramList);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            // Like the address write, this send goes to every available link instead of going
            // through App.SendData.
            App.TcpServerSendData(sendBytes);
        }
        #endregion


        #region 设备强制重启
        /// <summary>
        /// 读模块定时重启按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbReadRestart_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            // Requests the timed restart settings; the reply arrives as command 0x58.
            App.SendData(cmd.GetReadRestartCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void HandleReadRestart(byte[] bytes)
        {
            // k1 to k4 receive restart hour, restart minute, init hour and init minute, matching
            // the order of timeList in cbWriteRestart_Click.
            List<string> keyList = new List<string>() { "k1", "k2", "k3", "k4" };
            Dictionary<string, float> result = cmd.HandleReadRestartCmdResponse(bytes, keyList);
            if (result != null)
            {
                Action action = () =>
                {
                    // The floats are shown through ToString, so whole values such as 3 appear as
                    // "3".
                    txtRestartHour.Text = result["k1"].ToString();
                    txtRestartMin.Text = result["k2"].ToString();
                    txtInitHour.Text = result["k3"].ToString();
                    txtInitMin.Text = result["k4"].ToString();
                };
                Dispatcher.BeginInvoke(action);
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读模块定时重启成功");
            }
            else
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "读模块定时重启失败");
            }
        }

        /// <summary>
        /// 写模块定时重启按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbWriteRestart_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate())
            {
                return;
            }
            // The checks run in three passes: all four fields non-empty, then all four numeric,
            // then all four in range. Each failure focuses the offending box and stops before
            // anything is sent.
            if (string.IsNullOrEmpty(txtRestartHour.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请填写模块强制重启时间（小时）");
                txtRestartHour.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtRestartMin.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请填写模块强制重启时间（分钟）");
                txtRestartMin.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtInitHour.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "模块定时初始化时间（小时）");
                txtInitHour.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtInitMin.Text))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "模块定时初始化时间（分钟）");
                txtInitMin.Focus();
                return;
            }
            uint restartHour;
            if (!uint.TryParse(txtRestartHour.Text, out restartHour))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块强制重启时间（小时）为数字");
                txtRestartHour.Focus();
                return;
            }
            uint restartMin;
            if (!uint.TryParse(txtRestartMin.Text, out restartMin))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块强制重启时间（分钟）为数字");
                txtRestartMin.Focus();
                return;
            }
            uint initHour;
            if (!uint.TryParse(txtInitHour.Text, out initHour))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块定时初始化时间（小时）为数字");
                txtInitHour.Focus();
                return;
            }
            uint initMin;
            if (!uint.TryParse(txtInitMin.Text, out initMin))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块定时初始化时间（分钟）为数字");
                txtInitMin.Focus();
                return;
            }
            // The only bound checked is 255 per value. For example, 300 is rejected, while 99
            // hours or 99 minutes pass because no clock limits are applied here.
            if (restartHour > 255)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块强制重启时间（小时）数字范围为0-255");
                txtRestartHour.Focus();
                return;
            }
            if (restartMin > 255)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块强制重启时间（分钟）数字范围为0-255");
                txtRestartMin.Focus();
                return;
            }
            if (initHour > 255)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块定时初始化时间（小时）数字范围为0-255");
                txtInitHour.Focus();
                return;
            }
            if (initMin > 255)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, "请输入模块定时初始化时间（分钟）数字范围为0-255");
                txtInitMin.Focus();
                return;
            }
            // List order restart hour, restart minute, init hour, init minute is the order the
            // read handler expects back as k1 to k4.
            List<uint> timeList = new List<uint>();
            timeList.Add(restartHour);
            timeList.Add(restartMin);
            timeList.Add(initHour);
            timeList.Add(initMin);
            byte[] sendBytes = cmd.GetWriteRestartCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, timeList);
            // The acknowledgement comes back as command 0x73 and is checked inline in ReceiveData.
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }
        #endregion

    }
}
