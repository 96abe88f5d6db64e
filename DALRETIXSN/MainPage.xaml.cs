/*
 * Lets an operator read and change settings of a device, and of the pass-through modules behind
 * it, over a serial port, a TCP client or a TCP server session. Each button handler first calls
 * CommValidate. It then asks the shared DALRETIXSNCmd instance to build a frame addressed to
 * App.DeviceLocalAddress and sends it with App.SendData. Replies arrive later through any of the
 * three transport overrides, which all feed OnDataReceive. OnDataReceive validates the frame and
 * dispatches on its command byte, either to a handler that fills controls or to a log line that
 * reports a write acknowledgement. Requests and replies are not paired, so a reply updates
 * whatever fields its command byte names. MoData is the page's DataContext and raises change
 * notifications for its properties.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TestTool.SerialPortHelper;
using TestToolMain;
using DALRETIXSN;
using CommandHelper;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace DALRETIXSN
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// One command object serves every request and reply on this page and also supplies the
        /// product and order codes that the base page queries.
        /// </summary>
        DALRETIXSNCmd cmd = new DALRETIXSNCmd();
        //主实体层
        public ObservableCollection<string> Equipment { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// View model that the XAML bindings resolve against, because it is assigned as DataContext
        /// in the constructor; the page's own Equipment collection is not part of that context.
        /// </summary>
        MoData mo = new MoData();
        /// <summary>
        /// 初始化
        /// 实例构造函数
        /// </summary>
        public MainPage()
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, so the controls created from XAML exist before
            // bindings pick up the data context.
            this.DataContext = mo;
            // BreakTime is set to 30 only when a serial helper already exists when the page is
            // built; a helper created later is not touched by this constructor.
            if (App.SerialPortHelper != null)
                App.SerialPortHelper.BreakTime = 30;
        }

        /// <summary>
        /// 重写GetProductCode方法。
        /// </summary>
        /// <returns>返回出厂序列号</returns>
        public override byte GetProductCode()
        {

            // PRODUCT_CODE is narrowed with an explicit byte cast to match the base class
            // signature, whereas ORDER_CODE below is returned without a cast.
            return (byte)cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// 重写GetOrderCode方法。
        /// </summary>
        /// <returns>返回订货序列号</returns>
        public override byte GetOrderCode()
        {
            return cmd.ORDER_CODE;
        }
        #region 数据接收
        /// <summary>
        /// 重写串口类数据接收处理方法。
        /// </summary>
        /// <param name="bytes">接收到的数据</param>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // The serial, TCP client and TCP server overrides all forward the raw bytes to the
            // same parser, so a reply is handled the same way whichever channel delivered it.
            OnDataReceive(bytes);
        }

        /// <summary>
        /// 重写Tcp Client数据接收处理方法。
        /// </summary>
        /// <param name="bytes">接收到的数据</param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// 重写TCP Server数据接收处理方法。
        /// </summary>
        /// <param name="endPoint">远程终结点信息</param>
        /// <param name="bytes">接收到的数据</param>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            // The remote endpoint is dropped, so replies from different TCP server sessions cannot
            // be told apart here.
            OnDataReceive(bytes);
        }
        /// <summary>
        /// 主要思路为：先校验DI9与DI1。DI9校验成功后，再通过DI1分类进行数据解析
        /// </summary>
        /// <param name="bytes">接收到的数据</param>
        private void OnDataReceive(byte[] bytes)
        {
            // Only frames that the command object marks with DataCorrect equal to "true" are
            // processed; any other frame is dropped without a log entry.
            var info = cmd.CheckReceiceData(bytes);
            if (info["DataCorrect"] == "true")  //接收数据正确
            {
                // Byte 2 holds the reply's command code. Byte 3 is read here as the status of a
                // write acknowledgement, while the read handlers parse the whole frame again
                // themselves.
                byte data1 = bytes[2];
                byte data5 = bytes[3];
                // For example, a valid frame whose byte 2 is 0x49 is routed to the rate handler,
                // and one whose byte 2 is 0x43 only produces a log line.
                switch (data1)
                {
                    case 0x42: //读取信道响应
                        HandReadRouteCommnd(bytes);
                        break;
                    case 0x49: //读取速率响应
                        HandReadRateCommnd(bytes);
                        break;
                    case 0x56: //读取版本响应
                        HandReadVersionCommnd(bytes);
                        break;
                    case 0x45: //读取从机地址响应
                        HandReadSlaveAddressCommnd(bytes);
                        break;
                    case 0x48: //读取串口参数响应
                        HandReadSerialCommnd(bytes);
                        break;
                    case 0x4B: //读取开关量参数响应
                        HandReadModuleCommnd(bytes);
                        break;
                    #region
                    // For each write acknowledgement, status 0x00 logs success and any other value
                    // logs an error; both are logged at Info level.
                    case 0x43: //修改信道响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改信道成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改信道错误");
                        break;
                    case 0x44: //修改速率响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改速率成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改速率错误");
                        break;
                    case 0x46: //修改从机地址响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改从机地址成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改从机地址错误");
                        break;
                    case 0x47: //修改串口参数响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改串口参数成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "修改串口参数错误");
                        break;
                    case 0x4C: //设置开关量参数响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "设置指定透传模块的开关量参数成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "设置指定透传模块的开关量参数错误");
                        break;
                    case 0x4A: //恢复出厂设置响应
                        if (data5 == 0x00)
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "恢复出厂设置成功");
                        }
                        else
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "恢复出厂设置错误");
                        break;
                    #endregion
                    // Command codes not listed above are ignored.
                    default:
                        break;
                }
            }
        }
        #endregion
        #region 信道
        private void ReadRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The reply to this channel query comes back asynchronously with command code 0x42
                // and is shown by HandReadRouteCommnd; any exception from building or sending the
                // frame is caught and logged.
                App.SendData(cmd.GetRouteParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {

                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获读当前信道出错");
            }
        }
        /// <summary>
        /// 处理“读取通讯参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadRouteCommnd(byte[] bytes)
        {
            // The channel is written back into txtRoute as text, so pressing the write button
            // afterwards sends the same channel again.
            var info = cmd.HandleReadRouteParamCmdResponse(bytes);
            txtRoute.Text = info;
            if (info != null && info != "")
            {
              // The label shows channel × the number in lblFH + 410, with two decimals; for
              // channel 20 and lblFH "0.5" it shows 20 × 0.5 + 410 = 420.00. This handler has no
              // try/catch, so a non-numeric lblFH makes Double.Parse throw into the caller of
              // OnDataReceive.
              lblroute.Text  = (Double.Parse(info) * Double.Parse(lblFH.Text) + 410).ToString("F2");

            }
            // The success entry is logged even when the reply gave an empty channel and the label
            // was left unchanged.
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取当前信道成功");
        }
        private void WriteRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The empty check runs first so that a blank field gets its own message instead of
                // the generic parse-error message from the catch block.
                if (String.IsNullOrWhiteSpace(txtRoute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写当前信道");
                    txtRoute.Focus();
                    return;
                }
                // The accepted range is 0 to 230 inclusive: "231" is rejected with the range
                // message, while "abc" makes int.Parse throw and reaches the catch block.
                if (int.Parse(txtRoute.Text) > 230 || int.Parse(txtRoute.Text) < 0 )
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "当前信道范围在00~230之间");
                    txtRoute.Focus();
                    return;
                }
                // The range check has already passed at this point, so the value fits 0–230 before
                // it is handed to the write command.
                uint value = uint.Parse(txtRoute.Text);
                //发送串口数据
                App.SendData(cmd.HandWriteRouteCmdResponse(App.DeviceLocalAddress, value));
            }
            catch (Exception)
            {
                // Every exception in this handler, including one thrown while sending, ends in
                // this numeric-format message.
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "信道范围应是数字");

            }
        }
        #endregion
        #region 速率
        /// <summary>
        /// 按下“读取参数”按钮
        /// </summary>
        /// <param name="sender">触发事件的对象。</param>
        /// <param name="e">与事件关联的数据。</param>
        private void ReadRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The rate reply arrives with command code 0x49 and is handled by
                // HandReadRateCommnd.
                App.SendData(cmd.GetRateParamCmd(App.DeviceLocalAddress));

            }
            catch (Exception)
            {

                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取速率出错");
            }
        }
        /// <summary>
        /// 处理“读取通讯参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadRateCommnd(byte[] bytes)
        {
            var info = cmd.HandleReadRateParamCmdResponse(bytes);
            // The parsed rate code is used directly as the combo box position, so the order of the
            // items in txtRate must match the device's rate codes. A non-integer string throws out
            // of this handler, which has no try/catch.
            txtRate.SelectedIndex = int.Parse(info);
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取速率成功");
        }

        private void WriteRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // SelectedIndex is -1 when nothing is chosen; that case is reported and the combo
                // box is focused instead of a frame being sent.
                if (txtRate.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择速率");
                    txtRate.Focus();
                    return;
                }
                // The combo box position itself is the rate code that is sent: the third item
                // sends 2. The round trip through a string yields the same integer.
                uint value = uint.Parse(txtRate.SelectedIndex.ToString());
                //发送串口数据
                App.SendData(cmd.HandWriteRateCmdResponse(App.DeviceLocalAddress, value));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "速率应是数字");

            }

        }
        #endregion
        #region  从机版本号
        /// <summary>
        /// Despite its name, this handler only sends a version query; the reply, with command code
        /// 0x56, is shown by HandReadVersionCommnd.
        /// </summary>
        private void WriteVersion_Click(object sender, RoutedEventArgs e)
        {
            try

            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                
                //发送串口数据
                App.SendData(cmd.GetVersionParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取从机版本出错");
 
            }

        }
        
        /// <summary>
        /// 处理“读取通讯参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadVersionCommnd(byte[] bytes)
        {
            var info = cmd.HandleReadVersionParamCmdResponse(bytes);
            //硬件版本号
            txthardware.Text = info[0] + "." + info[1];
            txtsoftware.Text = info[2] + "." + info[3];
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取从机版本成功");
        }
        #endregion
        #region 从机地址-ModbusRTU地址
        private void ReadSlaveaddress_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                //发送串口数据
                App.SendData(cmd.GetSlaveAddressParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取从机版本出错");
            }
        }

        /// <summary>
        /// 处理“读取通讯参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadSlaveAddressCommnd(byte[] bytes)
        {
            var info = cmd.HandleReadSlaveAddressParamCmdResponse(bytes);
            // Entry 0 is the slave address and entry 1 is the Modbus address; each goes into its
            // own text box.
            txtslaveaddress.Text = info[0];
            txtslavemodbus.Text = info[1];
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取从机地址成功");
        }

        private void WriteSlaveaddress_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // Only txtslaveaddress is checked and sent; the Modbus address box is not part of
                // this write.
                if (String.IsNullOrWhiteSpace(txtslaveaddress.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写从机地址");
                    txtslaveaddress.Focus();
                    return;
                }

                // There is no range check here, unlike the channel write. Negative or non-numeric
                // text makes uint.Parse throw and reaches the catch block, which logs the
                // numeric-format message.
                uint value = uint.Parse(txtslaveaddress.Text);
                //发送串口数据
                App.SendData(cmd.WriteSlaveAddressCmdResponse(App.DeviceLocalAddress, value));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "从机地址范围应是数字");

            }

        }
        #endregion

        #region 串口参数
        private void ReadSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                //发送串口数据
                App.SendData(cmd.GetSerialParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获读串口参数出错");
            }
        }

        /// <summary>
        /// 处理“读取通讯参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadSerialCommnd(byte[] bytes)
        {
            var info = cmd.HandleReadSerialParamCmdResponse(bytes);
            // The three entries are combo box positions for baud rate, data bits and parity, in
            // that order, so each combo box's item order must match the device's codes.
            txtbaud.SelectedIndex = info[0];
            txtbit.SelectedIndex = info[1];
            txtodd.SelectedIndex = info[2];
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "获取串口参数成功");
        }

        private void WriteSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The three selections are checked in order, and the first combo box left
                // unselected receives focus and stops the send.
                if (txtbaud.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择波特率");
                    txtbaud.Focus();
                    return;
                }
                if (txtbit.SelectedIndex < 0)
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择数据位");
                    txtbit.Focus();
                    return;
                }
                if (txtodd.SelectedIndex < 0)
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择奇偶校验");
                    txtodd.Focus();
                    return;
                }
                // Positions are collected in the order baud, data bits, parity and narrowed to
                // bytes for the frame; positions 3, 0, 1 become the bytes {3, 0, 1}.
                List<uint> value = new List<uint>();
                value.Add(uint.Parse(txtbaud.SelectedIndex.ToString()));
                value.Add(uint.Parse(txtbit.SelectedIndex.ToString()));
                value.Add(uint.Parse(txtodd.SelectedIndex.ToString()));
                //发送串口数据
                App.SendData(cmd.WriteSerialCmdResponse(App.DeviceLocalAddress, value.ConvertAll(x => (byte)x).ToArray()));
            }
            catch (Exception)

            {

                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "串口参数修改错误");
            }
        }
        #endregion
        #region 恢复出厂设置
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The reset command is sent as soon as a connection exists, with no confirmation
                // step; the device's acknowledgement arrives with command code 0x4A and is only
                // logged.
                App.SendData(cmd.ResetParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "恢复出厂设置出错");
  
            }



        }
        #endregion
        #region 读取指定透传模块的开关量参数
        private void ReadModule_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                //发送串口数据
                App.SendData(cmd.GetModuleParamCmd(App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取指定透传模块的开关量参数出错");
            }
        }

        /// <summary>
        /// 处理“读取指定透传模块的开关量参数”响应命令。
        /// </summary>
        /// <param name="bytes">响应的数据包</param>
        private void HandReadModuleCommnd(byte[] bytes)
        {
            // Entries 0 to 5 describe the inputs and entries 7 to 11 the outputs; entry 6 is not
            // displayed.
            var info = cmd.HandleReadModuleParamCmdResponse(bytes);
            //0=输入检测设备1=输出设备
            txtmodule.Text = info[0] == 0?"输入检测设备": "输出设备";
            //0=低电平有效，1=高电平有效，其他=功能无效
            txtdianinto.Text = info[1] == 0 ?"低电平有效":  info[1] == 1 ? "高电平有效":"功能无效";
            //0=无效信号，1=有效信号，其他=功能无效
            txtsigninto1.Text = info[2] == 0 ? "无效信号" : info[2] == 1 ? "(--有效信号--)" : "功能无效";
            // Inputs 1 to 4 use entries 2 to 5 and the same mapping: 0 is an invalid signal, 1 a
            // valid signal, and any other value means the function is disabled.
            txtsigninto2.Text = info[3] == 0 ? "无效信号" : info[3] == 1 ? "(--有效信号--)" : "功能无效";
            txtsigninto3.Text = info[4] == 0 ? "无效信号" : info[4] == 1 ? "(--有效信号--)" : "功能无效";
            txtsigninto4.Text = info[5] == 0 ? "无效信号" : info[5] == 1 ? "(--有效信号--)" : "功能无效";
            //0=低电平有效，1=高电平有效，其他=功能无效
            txtdianout.Text = info[7] == 0 ? "低电平有效" : info[7] == 1 ? "高电平有效" : "功能无效";
            //0=无效信号，1=有效信号，其他=功能无效
            txtsignout1.Text = info[8] == 0 ? "无效信号" : info[8] == 1 ? "(--有效信号--)" : "功能无效";
            txtsignout2.Text = info[9] == 0 ? "无效信号" : info[9] == 1 ? "(--有效信号--)" : "功能无效";
            txtsignout3.Text = info[10] == 0 ? "无效信号" : info[10] == 1 ? "(--有效信号--)" : "功能无效";
            txtsignout4.Text = info[11] == 0 ? "无效信号" : info[11] == 1 ? "(--有效信号--)" : "功能无效";
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读取指定透传模块的开关量参数成功");
        }

        /// <summary>
        /// This handler sends the four switch control-module selections; the other write handlers
        /// use "Write" in their names.
        /// </summary>
        private void ReadControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var res = CommValidate();
                if (!res)
                {
                    return;
                }
                // Each of the four switch selections must be made, checked from switch 1 to switch
                // 4, and the first missing one receives focus.
                if (txtcontrol1.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择开关1的控制透传模块");
                    txtcontrol1.Focus();
                    return;
                }
                if (txtcontrol2.SelectedIndex < 0)
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择开关2的控制透传模块");
                    txtcontrol2.Focus();
                    return;
                }
                if (txtcontrol3.SelectedIndex < 0)
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择开关3的控制透传模块");
                    txtcontrol3.Focus();
                    return;
                }
                if (txtcontrol4.SelectedIndex < 0)
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择开关4的控制透传模块");
                    txtcontrol4.Focus();
                    return;
                }
                // The positions are passed as a List<uint> in switch order 1 to 4, unlike the
                // serial write, which converts its values to a byte array first.
                List<uint> value = new List<uint>();
                value.Add(uint.Parse(txtcontrol1.SelectedIndex.ToString()));
                value.Add(uint.Parse(txtcontrol2.SelectedIndex.ToString()));
                value.Add(uint.Parse(txtcontrol3.SelectedIndex.ToString()));
                value.Add(uint.Parse(txtcontrol4.SelectedIndex.ToString()));
                //发送串口数据
                App.SendData(cmd.HandWriteControlCmdResponse(App.DeviceLocalAddress, value));
            }
            catch (Exception)
            {
                // This handler logs the same error text as the serial parameter write.
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "串口参数修改错误");
            }

        }

        #endregion
        /// <summary>
        /// Returns true as soon as any one channel is available: a serial helper, a TCP client
        /// helper, or a TCP server with a session. It checks only that these objects exist, not the
        /// state of the link, and logs one message when none is present.
        /// </summary>
        public bool CommValidate(string key = "")
        {
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Bindable state for the page; each wrapper setter raises PropertyChanged with its own
    /// property name so bound controls refresh.
    /// </summary>
    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing collections are public auto-properties, so replacing one directly does not
        /// notify bindings, whereas assigning through Equipment or DeviceAddress does.
        /// </summary>
        public ObservableCollection<string> _equinment { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> _deviceAddress { get; set; } = new ObservableCollection<string>();
        //测量模式
        int _State { get; set; }
        /// <summary>
        /// The setter raises a notification on every assignment, including one that stores the same
        /// value again; the other wrappers below behave the same way.
        /// </summary>
        public int State
        {
            get { return _State; }
            set
            {
                _State = value;
                OnPropertyChanged("State");
            }
        }
        //保存参数标志
        uint _SaveFlag { get; set; }
        public uint SaveFlag
        {
            get { return _SaveFlag; }
            set
            {
                _SaveFlag = value;
                OnPropertyChanged("SaveFlag");
            }
        }

        double _TwinkON { get; set; }
        public double TwinkON
        {
            get { return _TwinkON; }
            set
            {
                _TwinkON = value;
                OnPropertyChanged("TwinkON");
            }
        }
        double _TwinkOFF { get; set; }
        public double TwinkOFF
        {
            get { return _TwinkOFF; }
            set
            {
                _TwinkOFF = value;
                OnPropertyChanged("TwinkOFF");
            }
        }
        //色彩设置
        string _Color { get; set; }
        public string Color
        {
            get { return _Color; }
            set
            {
                _Color = value;
                OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Exposes _equinment; replacing the whole collection raises Equipment, while item changes
        /// are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> Equipment
        {
            get
            {
                return _equinment;
            }
            set
            {
                _equinment = value;
                OnPropertyChanged("Equipment");
            }
        }
        /// <summary>
        /// Exposes _deviceAddress with the same notification behaviour as Equipment.
        /// </summary>
        public ObservableCollection<string> DeviceAddress
        {
            get
            {
                return _deviceAddress;
            }
            set
            {
                _deviceAddress = value;
                OnPropertyChanged("DeviceAddress");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing is subscribed; the event is
            // raised on whichever thread calls the setter.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
