/*
 * A WPF page that builds request frames for a device's warning-light parameters, communication
 * channel, wireless rate, version and slave address, and sends them over whichever serial or TCP
 * link App exposes. It also parses the replies into the bound MoData model. MoData.Sendway chooses
 * between two frame layouts: when true, replies are dispatched by bytes 1 to 3 and parsed with
 * isModbus true; when false, they are validated by CheckReceiceData and dispatched by byte 6.
 * Every button handler first calls CommValidate, and replies update MoData properties, which
 * notify the UI through INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using CommandHelper;
using TestToolMain;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Net;

namespace SP_LORAJD
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Sets up the page, binds it to its MoData instance and selects the default frame layout.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            //必须要有，不然可能会接收数据不全
            if (App.SerialPortHelper != null)
            {
                App.SerialPortHelper.BreakTime = 30;
            }
            // Bindings on this page resolve against mo, so the values the handlers read and write
            // (Equipment, Address, Hardware and the others) are shared with the UI through this
            // one instance.
            DataContext = mo;
            // Starts in the layout where replies are checked by CheckReceiceData and dispatched on
            // byte 6.
            mo.Sendway = false;
        }

        /// <summary>
        /// Command helper: builds every outgoing frame, validates and parses replies, and supplies
        /// the product and order codes.
        /// </summary>
        SP_LORAJDCmd cmd = new SP_LORAJDCmd();
        MoData mo = new MoData();
        private bool IsStart = true;//判断程序是否启动
        public ObservableCollection<string> Equipment { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Override of BasePage; the code comes from the command helper, as does the order code
        /// below.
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
        /// The serial, TCP client and TCP server callbacks all pass the raw bytes to OnDataReceive;
        /// the server endpoint is dropped, so replies from any session are treated alike.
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
        /// Dispatches one received frame using the Sendway value at arrival time, so Sendway must
        /// not change between sending a request and receiving its reply, or the reply is parsed
        /// with the wrong layout.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            if (mo.Sendway)
            {
                // Frames shorter than 7 bytes, and codes not listed below, are ignored without any
                // log entry.
                if (bytes.Count() >= 7)
                {
                    var cmd1 = bytes[1];
                    var SubCmd1 = bytes[3];
                    var SubCmd = bytes[2];
                    // bytes[1] == 0x10 marks a write acknowledgement identified by bytes[3]; any
                    // other value there means a read reply keyed on bytes[2].
                    if (cmd1 == 0x10)//写响应，写响应只回根据命令字判断
                    {
                        switch (SubCmd1)
                        {

                            case 0x00:
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写警灯状态指令成功");
                                break;
                            case 0x06:
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写通讯信道指令成功");

                                break;
                            case 0x07:
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写无线通讯速率指令成功");

                                break;
                            case 0x0A:
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写从机地址指令成功");

                                break;
                        }
                    }
                    else//读响应
                    {
                        // Example: a frame with bytes[1]=0x03 and bytes[2]=0x02 is a read reply
                        // and goes to HandAddressCommnd.
                        switch (SubCmd)
                        {
                            case 0x10:
                                HandCommnd(bytes, true);
                                break;
                            case 0x04:
                                HandVersionCommnd(bytes, true);
                                break;
                            case 0x02:
                                HandAddressCommnd(bytes, true);
                                break;
                        }
                    }
                }
            }
            else
            {
                // The helper reports validity as the string "true" under "DataCorrect"; any other
                // value sends its "DataNotCorrectReason" to the log below.
                var receiveDict = cmd.CheckReceiceData(bytes);

                if (receiveDict["DataCorrect"] == "true")
                {
                    // This local cmd is the function-code byte at offset 6, not the command
                    // helper; 0x47, 0x56 and 0x45 are read replies, the rest are write
                    // acknowledgements.
                    var cmd = bytes[6];
                    switch (cmd)
                    {
                        case 0x47:
                            HandCommnd(bytes, false);
                            break;
                        case 0x42:
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写警灯状态指令成功");
                            break;
                        case 0x43:
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写通讯信道指令成功");

                            break;
                        case 0x44:
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写无线通讯速率指令成功");

                            break;
                        case 0x56:
                            HandVersionCommnd(bytes, false);
                            break;
                        case 0x45:
                            HandAddressCommnd(bytes, false);
                            break;
                        case 0x46:
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写从机地址指令成功");

                            break;
                    }


                }
                else
                {
                    // Invalid frames are written to the serial-port log even when they arrived
                    // over TCP.
                    App.AddSerialPortLog(LogEntity.LogLevelEnum.Info, receiveDict["DataNotCorrectReason"]);
                }
            }
        }

        //资源管理-------------------------------------------------------------设备状态设置
        private void ReadCommnd_Click(object sender, RoutedEventArgs e)
        {
            // The reply comes back asynchronously through OnDataReceive and reaches HandCommnd.
            bool isPass = CommValidate();
            if (!isPass)
            {
                return;
            }
            // The frame layout follows the current Sendway; the matching reply layout is chosen
            // again when the reply arrives.
            App.SendData(cmd.GetReadEquipmentCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, mo.Sendway));
        }
        /// <summary>
        /// Clears the list before parsing, so when the parser returns null the list is left empty
        /// rather than holding old values; entries are appended in parser order.
        /// </summary>
        private void HandCommnd(byte[] bytes, bool isModbus)
        {
            if (mo.Equipment.Count != 0)
            {
                mo.Equipment.Clear();
            }
            var list = cmd.HandleReadEquipmentParamCmdResponse(bytes, isModbus);
            if (list == null) return;
            foreach (var item in list)
            {
                mo.Equipment.Add(item);
            }
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读设备警灯状态成功");

        }
        /// <summary>
        /// Checks the first 12 entries in a fixed order (red, green, blue, yellow and white
        /// brightness and frequency, then buzzer volume and frequency) and stops at the first empty
        /// one.
        /// </summary>
        private void WriteCommnd_Click(object sender, RoutedEventArgs e)
        {

            bool isPass = CommValidate();
            if (!isPass)
            {
                return;
            }

            if (mo.Equipment.Count() == 0)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写红灯亮度！");
                return;
            }
            // Entries are compared only to ""; a null entry passes here and is then rejected by
            // uint.TryParse below.
            if (mo.Equipment[0] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写红灯亮度！");
                return;
            }
            if (mo.Equipment[1] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写红灯频率！");
                return;
            }
            if (mo.Equipment[2] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写绿灯亮度！");
                return;
            }
            if (mo.Equipment[3] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写绿灯频率！");
                return;
            }
            if (mo.Equipment[4] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写蓝灯亮度！");
                return;
            }
            if (mo.Equipment[5] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写蓝灯频率！");
                return;
            }
            if (mo.Equipment[6] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写黄灯亮度！");
                return;
            }
            if (mo.Equipment[7] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写黄灯频率！");
                return;
            }
            if (mo.Equipment[8] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写白灯亮度！");
                return;
            }
            if (mo.Equipment[9] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写白灯频率！");
                return;
            }
            if (mo.Equipment[10] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写蜂鸣器声量！");
                return;
            }
            if (mo.Equipment[11] == "")
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写蜂鸣器频率！");
                return;
            }

            // All 12 entries must parse as uint; "-1" or "12.5" fails and aborts the write, so
            // nothing is sent. Values keep their index order in the frame.
            List<uint> ls = new List<uint>();
            for (int i = 0; i < 12; i++)
            {
                uint value;
                if (!uint.TryParse(mo.Equipment[i], out value))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "设备参数应是数字");
                    return;
                }
                ls.Add(value);

            }

            App.SendData(cmd.HandWriteEquipmentParamCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, ls, mo.Sendway));
        }
        /// <summary>
        /// Sends the channel typed in txtRoute. Non-numeric text makes int.Parse throw
        /// FormatException, which the catch turns into a log entry.
        /// </summary>
        private void WriteRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isPass = CommValidate();
                if (!isPass)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtRoute.Text))
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写通讯信道");
                    txtRoute.Focus();
                    return;
                }
                // The range is inclusive: "230" passes and "231" or "-1" is rejected.
                if (int.Parse(txtRoute.Text) > 230 || int.Parse(txtRoute.Text) < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "当前信道范围在00~230之间");
                    txtRoute.Focus();
                    return;
                }
                uint route = uint.Parse(txtRoute.Text);



                App.SendData(cmd.HandWriteRouteCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, route, mo.Sendway));

            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "信道范围应是数字");

            }

        }
        /// <summary>
        /// Sends the wireless rate from txtRate, accepting 0 to 17 inclusive; for example "18" is
        /// rejected before any frame is built.
        /// </summary>
        private void WriteRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isPass = CommValidate();
                if (!isPass)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtRate.Text))
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写从机无线通讯速率");
                    txtRate.Focus();
                    return;
                }
                if (int.Parse(txtRate.Text) > 17 || int.Parse(txtRate.Text) < 0)
                {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "从机无线通讯速率范围在00~17之间");

                    txtRate.Focus();
                    return;
                }
                uint route = uint.Parse(txtRate.Text);

                App.SendData(cmd.HandWriteRateCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, route, mo.Sendway));

            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "信道范围应是数字");

            }
        }
        //设置-------------------------------------------------------------------------版本号
        private void ReadVersions_Click(object sender, RoutedEventArgs e)
        {
            bool isPass = CommValidate();
            if (!isPass)
            {
                return;
            }
            App.SendData(cmd.GetReadVersionCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, mo.Sendway));
        }
        /// <summary>
        /// Takes index 0 of the parsed list as the hardware version and index 1 as the software
        /// version.
        /// </summary>
        private void HandVersionCommnd(byte[] bytes, bool isModbus)
        {
            var list = new List<string>();
            list = cmd.HandleReadVersionParamCmdResponse(bytes, isModbus);
            mo.Hardware = list[0];
            mo.Software = list[1];
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读版本号成功");
        }
        //------------------------------------------------------------读从机地址
        private void ReadAddress_Click(object sender, RoutedEventArgs e)
        {
            bool isPass = CommValidate();
            if (!isPass)
            {
                return;
            }
            App.SendData(cmd.GetReadAddressCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, mo.Sendway));
        }
        /// <summary>
        /// A null parse result leaves Address and Addressm unchanged; otherwise index 0 fills
        /// Address and index 1 fills Addressm.
        /// </summary>
        private void HandAddressCommnd(byte[] bytes, bool isModbus)
        {
            var list = new List<string>();
            list = cmd.HandleReadAddressParamCmdResponse(bytes, isModbus);
            if (list == null) return;
            mo.Address = list[0];
            mo.Addressm = list[1];
            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读从机地址成功");

        }

        /// <summary>
        /// Sends only Address, the same property a read fills, so after a read the value written
        /// back is the read value unless it has been edited. Addressm is not sent.
        /// </summary>
        private void WriteAddress_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isPass = CommValidate();
                if (!isPass)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(mo.Address))
                {

                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写讯鹏协议地址:");

                    return;
                }

                // uint.Parse throws on text such as "-5" or "abc", and the catch logs the message
                // below.
                uint route = uint.Parse(mo.Address);

                App.SendData(cmd.HandWriteAddressParamCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, route, mo.Sendway));
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "从机地址应是数字");

            }

        }
        //End-------------------------------------------------------------------------

        public bool CommValidate(string key = "")
        {
            // Passes when any one link is available: a serial helper, a TCP client helper, or a
            // TCP server with a session.
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }

            return true;
        }
    }



    /// <summary>
    /// View model bound to MainPage; every setter raises PropertyChanged with its own name, even
    /// when the value is unchanged.
    /// </summary>
    public class MoData : INotifyPropertyChanged
    {

        private string _hardware { get; set; }
        public string Hardware
        {
            get { return _hardware; }
            set { _hardware = value; OnPropertyChanged("Hardware"); }
        }
        private string _software { get; set; }
        public string Software
        {
            get { return _software; }
            set { _software = value; OnPropertyChanged("Software"); }
        }
        private string _address { get; set; }
        public string Address
        {
            get { return _address; }
            set { _address = value; OnPropertyChanged("Address"); }
        }
        private string _addressm { get; set; }
        public string Addressm
        {
            get { return _addressm; }
            set { _addressm = value; OnPropertyChanged("Addressm"); }
        }
        private bool _sendway { get; set; }

        public bool Sendway
        {
            get { return _sendway; }
            set { _sendway = value; OnPropertyChanged("Sendway"); }
        }
        /// <summary>
        /// HandCommnd changes this collection in place through Clear and Add, so the UI learns of
        /// those changes from the collection's own events; only replacing it through Equipment
        /// raises PropertyChanged.
        /// </summary>
        public ObservableCollection<string> _equinment { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> Equipment
        {
            get { return _equinment; }
            set { _equinment = value; OnPropertyChanged("Equipment"); }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
