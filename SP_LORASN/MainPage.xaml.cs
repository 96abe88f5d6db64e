/*
 * A device configuration page whose controls read and write a radio module's channel, air rate,
 * serial-port settings, factory reset, FLASH save, configuration mode and timed restart. Each
 * button handler first checks that a serial port, TCP client or TCP server session is available,
 * then has the shared command helper build a frame and sends it through App. Replies from serial,
 * TCP client and TCP server all go into one receive method. That method validates the frame,
 * dispatches on its order and sub-code bytes, and either fills the controls that the write
 * handlers later read back or logs a success or failure message. MoData is a change-notifying
 * model set as the page's DataContext.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace SP_LORASN
{
    /// <summary>
    /// Bindable model: each public setter stores the value and raises PropertyChanged with the
    /// public property name, so bindings on the DataContext refresh.
    /// </summary>
    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing values are private auto-properties. Only the public wrappers below raise
        /// change notifications.
        /// </summary>
        private int _State { get; set; }
        private uint _SaveFlag { get; set; }
        private double _TwinkON { get; set; }
        private double _TwinkOFF { get; set; }
        private string _Color { get; set; }
        /// <summary>
        /// These backing collections are public. Assigning them directly raises no PropertyChanged,
        /// whereas replacing a collection through Equipment or DeviceAddress does.
        /// </summary>
        public ObservableCollection<string> _equinment { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> _deviceAddress { get; set; } = new ObservableCollection<string>();
        #region
        public int State
        {
            get { return _State; }
            set
            {
                _State = value;
                // The string passed must match the public property name exactly, or bound controls
                // will not update.
                OnPropertyChanged("State");
            }
        }
        public uint SaveFlag
        {
            get { return _SaveFlag; }
            set
            {
                _SaveFlag = value;
                OnPropertyChanged("SaveFlag");
            }
        }
        public double TwinkON
        {
            get { return _TwinkON; }
            set
            {
                _TwinkON = value;
                OnPropertyChanged("TwinkON");
            }
        }
        public double TwinkOFF
        {
            get { return _TwinkOFF; }
            set
            {
                _TwinkOFF = value;
                OnPropertyChanged("TwinkOFF");
            }
        }
        public string Color
        {
            get { return _Color; }
            set
            {
                _Color = value;
                OnPropertyChanged("Color");
            }
        }
        public ObservableCollection<string> Equipment
        {
            get { return _equinment; }
            set
            {
                _equinment = value;
                OnPropertyChanged("Equipment");
            }
        }
        public ObservableCollection<string> DeviceAddress
        {
            get { return _deviceAddress; }
            set
            {
                _deviceAddress = value;
                OnPropertyChanged("DeviceAddress");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// If nothing has subscribed, the null-conditional call does nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }


    public partial class MainPage : BasePage
    {
        /// <summary>
        /// A single helper instance both builds every outgoing frame and parses every reply, and
        /// all handlers on the page share it.
        /// </summary>
        CommandHelper.SP_LORASNCmd cmd = new CommandHelper.SP_LORASNCmd();
        private MoData mo = new MoData();
        public ObservableCollection<string> Equipment { get; set; } = new ObservableCollection<string>();
        public MainPage()
        {
            InitializeComponent();
            // The page binds to mo, not to itself, so the page's own Equipment collection is not
            // what bindings see.
            this.DataContext = mo;
            // BreakTime is set only if a serial helper already exists when the page is
            // constructed. A port opened later does not get this value from here.
            if (App.SerialPortHelper != null) App.SerialPortHelper.BreakTime = 30;

        }

        /// <summary>
        /// The product and order codes come from the command helper's constants, so the base page
        /// identifies this device type through them.
        /// </summary>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        public override byte GetOrderCode()
        {
            return cmd.ORDER_CODE;
        }


        /// <summary>
        /// All three transports end in OnDataReceive. For the TCP server, the sender's endpoint is
        /// ignored.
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
        /// CheckReceiceData returns a dictionary whose "DataCorrect" entry is the string "true" for
        /// a valid frame. For an invalid frame, "DataNotCorrectReason" holds the explanation. The
        /// frame must be at least 11 bytes, because indices 6, 9 and 10 are read before any
        /// dispatch.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            Dictionary<string, string> dictionary = cmd.CheckReceiceData(bytes);

            if (dictionary["DataCorrect"] == "true")
            {
                var orderCode = bytes[6];
                var byte9 = bytes[9];
                var byte10 = bytes[10];
                // Byte 6 selects the reply family: 0x50 reads channel or rate, 0x70 acknowledges
                // writes, 0x48 reads and 0x47 acknowledges serial settings, 0x52 answers
                // configuration mode, and 0x53 and 0x73 answer the restart read and write. Any
                // other order code is dropped without a log.
                switch (orderCode)
                {
                    case 0x50:
                    case 0x70:
                    case 0x48:
                    case 0x47:
                    case 0x52:
                    case 0x53:
                    case 0x73:
                        if (orderCode == 0x50)
                        {
                            // Within 0x50, sub-code 0x3 carries the channel and 0x0D carries the
                            // rate. Other sub-codes are ignored.
                            switch (byte9)
                            {
                                case 0x3:
                                    HandReadRouteCommnd(bytes);
                                    break;
                                case 0x0D:
                                    HandReadRateCommnd(bytes);
                                    break;
                            }
                        }
                        else if (orderCode == 0x70)
                        {
                            switch (byte9)
                            {
                                case 0x3:
                                    // In acknowledgements, byte 10 is the status: 0x00 means
                                    // success and any other value means error.
                                    if (byte10 != 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改信道错误");
                                    }
                                    else
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改信道成功");
                                    break;
                                case 0x0D:
                                    if (byte10 != 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改速率错误");
                                    }
                                    else
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改速率成功");
                                    break;
                                case 0x02:
                                    if (byte10 != 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "恢复出厂设置错误");
                                    }
                                    else
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "恢复出厂设置成功");
                                    break;
                                case 0x01:
                                    if (byte10 != 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改FLASH错误");
                                    }
                                    else
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改FLASH成功");
                                    break;
                            }
                        }
                        else if (orderCode == 0x48)
                        {
                            switch (byte9)
                            {
                                case 0x00:
                                    // The serial parameters are parsed only when byte 8 is also
                                    // 0x04. Any other value is ignored silently.
                                    if (bytes[8] == 0x04)
                                    {
                                        HandReadSerialCommnd(bytes);
                                    }
                                    break;
                            }

                        }
                        else if (orderCode == 0x47)
                        {
                            switch (byte9)
                            {
                                case 0x00:
                                    if (byte10 != 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改串口数据错误");
                                    }
                                    else
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "修改串口数据成功");
                                    break;

                            }
                        }
                        else if (orderCode == 0x52)
                        {
                            switch (byte9)
                            {
                                case 0x00:
                                    if (bytes[10] == 0x00)
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "进入配置模式成功");
                                    }
                                    else
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "进入配置模式失败");
                                    }
                                    break;
                            }
                        }
                        else if (orderCode == 0x53)
                        {
                            // For 0x53 and 0x73, byte 9 itself is the status, not byte 10 as in
                            // the other families.
                            if (byte9 == 0x00)
                            {
                                // The success message is logged even if DealReadRestart found
                                // nothing to parse and left the fields unchanged.
                                DealReadRestart(bytes);
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读模块定时重启数据成功");
                            }
                            else
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读模块定时重启数据失败");
                            }
                        }
                        else if (orderCode == 0x73)
                        {
                            if (byte9 == 0x00)
                            {

                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写模块定时重启命令成功");
                            }
                            else
                            {
                                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写模块定时重启命令失败");

                            }
                        }
                        break;

                }
            }
            else
            {
                // Rejected frames go to the serial-port log, not the system log.
                App.AddSerialPortLog(LogEntity.LogLevelEnum.INFO, dictionary["DataNotCorrectReason"]);
            }
        }


        /// <summary>
        /// The first four bytes returned map in order to restart hour, restart minute, init hour
        /// and init minute. int.Parse(byte.ToString()) yields the decimal text, so a byte of 0x17
        /// shows as "23". A null result leaves all four boxes as they were.
        /// </summary>
        private void DealReadRestart(byte[] bytes)
        {
            byte[] dictionary = cmd.HandleReadRestartParamCmdResponse(bytes);
            if (dictionary != null)
            {
                ReHour.Text = int.Parse(dictionary[0].ToString()).ToString();
                ReMinute.Text = int.Parse(dictionary[1].ToString()).ToString();
                InitHour.Text = int.Parse(dictionary[2].ToString()).ToString();
                InitMinute.Text = int.Parse(dictionary[3].ToString()).ToString();
            }
        }


        /// <summary>
        /// Read handlers all follow one pattern: check a transport is available, build the frame
        /// with the local and target addresses, and send. Any exception becomes a log line.
        /// </summary>
        private void ReadRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                App.SendData(cmd.GetRouteParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获读当前信道出错");
            }
        }

        private void HandReadRouteCommnd(byte[] bytes)
        {
            // The channel text goes into txtRoute even when it is null or empty. Only the
            // frequency label is skipped in that case.
            string str = cmd.HandleReadRouteParamCmdResponse(bytes);
            txtRoute.Text = str;
            if (str != null && str != "")
            {
                lblroute.Text = ((Convert.ToDouble(str)) * (Convert.ToDouble(lblFH.Text)) + 410).ToString("F2");
            }
            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获取当前信道成功");

        }
        private void WriteRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtRoute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请填写当前信道");
                    txtRoute.Focus();
                    return;
                }
                // Values from -1 to 230 pass this check. -1 then fails uint.Parse and lands in the
                // catch, so only 0 to 230 are sent. Non-numeric text throws here and reaches the
                // same catch.
                if (int.Parse(txtRoute.Text) > 230 || int.Parse(txtRoute.Text) < -1)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "当前信道范围在00~230之间");
                    txtRoute.Focus();
                    return;
                }
                uint route = uint.Parse(txtRoute.Text);
                // Despite its name, this call builds the outgoing write frame.
                byte[] sendBytes = cmd.HandWriteRouteCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, route);
                App.SendData(sendBytes);
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "信道范围应是数字");
            }
        }

        private void ReadRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }

                App.SendData(cmd.GetRateParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获取速率出错");
            }
        }

        private void HandReadRateCommnd(byte[] bytes)
        {
            string str = cmd.HandleReadRateParamCmdResponse(bytes);
            // The device's rate value is used directly as the combo-box index, and WriteRate sends
            // SelectedIndex back. The item order of txtRate must therefore match the device's rate
            // codes. A non-numeric or out-of-range value throws.
            txtRate.SelectedIndex = int.Parse(str);
            App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获取速率成功");
        }
        private void HandReadSerialCommnd(byte[] bytes)
        {
            try
            {
                // The three returned values become combo indices for baud rate, data bits and
                // parity, in that order. A short list or an invalid index is caught and logged as
                // a read error.
                List<int> list = cmd.HandleReadSerialParamCmdResponse(bytes);
                cbBaudRate.SelectedIndex = list[0];
                cbDataPosition.SelectedIndex = list[1];
                cbOdd_evenCheck.SelectedIndex = list[2];
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读取串口数据成功");
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读取串口数据异常");
            }
        }

        private void WriteRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                if (txtRate.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择速率");
                    txtRate.Focus();
                    return;
                }
                // SelectedIndex is known to be non-negative here, so this simply converts the
                // index to uint as the rate code.
                uint Rate = uint.Parse(txtRate.SelectedIndex.ToString());
                byte[] sendBytes = cmd.HandWriteRateCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, Rate);
                App.SendData(sendBytes);
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "速率应是数字");
            }
        }

        /// <summary>
        /// Sends the same frame that Restart_Serial sends. The device's 0x70/0x02 reply reports the
        /// outcome.
        /// </summary>
        private void WriteReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                App.SendData(cmd.HandWriteResetCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "恢复出厂设置出错");
            }
        }

        /// <summary>
        /// The FLASH save frame is sent without a try/catch, unlike the other handlers, so
        /// exceptions propagate to the caller.
        /// </summary>
        private void SetFlash_Click(object sender, RoutedEventArgs e)
        {
            bool res = CommValidate();
            if (!res)
            {
                return;
            }
            App.SendData(cmd.WriteFlashParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }
        /// <summary>
        /// The check passes if any one of the following is available: a serial helper, a TCP client
        /// helper, or a TCP server session. The key parameter is not consulted.
        /// </summary>
        public bool CommValidate(string key = "")
        {
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }
            return true;
        }

        private void ReadLuroRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                // This builder receives the target address first and the local address second, the
                // reverse of most other builders on this page.
                App.SendData(cmd.GetReadSerialParamCmd(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获取串口参数失败!");
            }
        }

        /// <summary>
        /// All three selections must be made before sending. Each index is sent as-is as a code,
        /// matching how HandReadSerialCommnd maps a read reply back onto the same combos.
        /// </summary>
        private void WriteLuroRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }

                if (cbBaudRate.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择波特率");
                    cbBaudRate.Focus();
                    return;
                }
                if (cbDataPosition.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择数据位");
                    cbDataPosition.Focus();
                    return;
                }
                if (cbOdd_evenCheck.SelectedIndex < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请选择奇偶校验");
                    cbOdd_evenCheck.Focus();
                    return;
                }
                uint baudrate = uint.Parse(cbBaudRate.SelectedIndex.ToString());
                uint datap = uint.Parse(cbDataPosition.SelectedIndex.ToString());
                uint odd = uint.Parse(cbOdd_evenCheck.SelectedIndex.ToString());

                byte[] sendBytes = cmd.HandWriteSerialRateCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, baudrate, datap, odd);
                App.SendData(sendBytes);
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, ex.Message);
            }
        }

        private void Restart_Serial(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                App.SendData(cmd.HandWriteResetCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "恢复出厂设置出错");
            }
        }
        /// <summary>
        /// Requests configuration mode, with target address first. The device answers with order
        /// code 0x52.
        /// </summary>
        private void Collocate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                App.SendData(cmd.GoCollocate(App.DeviceTargetAddress, App.DeviceLocalAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "获取串口参数失败!");
            }
        }


        /// <summary>
        /// Returns only whether the text parses as an int. The parsed value is discarded.
        /// </summary>
        public bool strToInt(string str)
        {
            int a = 0;
            return int.TryParse(str, out a);
        }


        private void ReadCmd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The reply arrives as order code 0x53 and is shown through DealReadRestart.
                App.SendData(cmd.HandReadRestartCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "读模块定时重启命令");
            }
        }

        private void WriteCmd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool res = CommValidate();
                if (!res)
                {
                    return;
                }
                // The four checks stop at the first field that is not an int and focus it. No hour
                // or minute range is checked.
                if (!strToInt(ReHour.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请输入有效数字");
                    ReHour.Focus();
                    return;
                }

                if (!strToInt(ReMinute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请输入有效数字");
                    ReMinute.Focus();
                    return;
                }
                if (!strToInt(InitHour.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请输入有效数字");
                    InitHour.Focus();
                    return;
                }
                if (!strToInt(InitMinute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "请输入有效数字");
                    InitMinute.Focus();
                    return;
                }
                // A negative number passes strToInt but fails uint.Parse here. It then ends in the
                // catch and nothing is sent.
                App.SendData(cmd.
                    HandWriteRestartCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress,
                    uint.Parse(ReHour.Text), uint.Parse(ReMinute.Text), uint.Parse(InitHour.Text), uint.Parse(InitMinute.Text)));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.INFO, "写模块定时重启命令");
            }
        }
    }
}
