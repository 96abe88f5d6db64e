/*
 * Runs a test page for a gateway device. Button and ellipse handlers check their input, build
 * frames through the shared command helper and send them. Every reply from the serial port, TCP
 * client or TCP server goes to one dispatcher that switches on the command byte at index 6.
 * Replies update the collections on the object bound as DataContext, the status fill, the
 * WriteRoute button state and the system log. A start/end button pair shares the IsStart flag with
 * a background thread, which keeps writing lamp states over a range of addresses until the flag is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TestToolMain;
using static TestToolMain.LogEntity;
using SP_BP375YRWRP;

namespace SP_ANWG_LORA100A
{
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Single command helper shared by every handler: it builds each outgoing frame and
        /// validates and parses each reply, and the two code overrides below report its
        /// PRODUCT_CODE and ORDER_CODE.
        /// </summary>
        private CommandHelper.SP_ANWG_LORA100ACmd cmd = new CommandHelper.SP_ANWG_LORA100ACmd();
        private MoData mo = new MoData();

        /// <summary>
        /// Page-level collection that starts empty; the read-equipment reply handler fills the
        /// Equipment collection of the DataContext object, not this property.
        /// </summary>
        public ObservableCollection<string> Equipment
        {
            get;
            set;
        } = new ObservableCollection<string>();

        public MainPage()
        {
            InitializeComponent();
            // The reply handlers below clear and refill the Equipment and DeviceAddress
            // collections of this same object, so bindings against the DataContext read what those
            // handlers write.
            base.DataContext = mo;
            // Set only when a serial helper already exists at construction time; this constructor
            // does nothing for a port opened later.
            if (App.SerialPortHelper != null)
            {
                App.SerialPortHelper.BreakTime = 30;
            }
        }

        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        public override byte GetOrderCode()
        {
            return cmd.ORDER_CODE;
        }

        /// <summary>
        /// All three transport callbacks pass the raw frame to the same dispatcher; the TCP
        /// server's remote endpoint is not passed on, so replies are not told apart by sender.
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

        private void OnDataReceive(byte[] bytes)
        {
            // The helper returns its verdict as strings: the frame is handled only when
            // DataCorrect is exactly "true", otherwise its DataNotCorrectReason text goes to the
            // serial-port log.
            Dictionary<string, string> res = cmd.CheckReceiceData(bytes);
            if (res["DataCorrect"] == "true")
            {
                // Byte 6 of a validated frame is the command code; codes not listed in the switch
                // are dropped without any log entry.
                byte cmnd = bytes[6];
                switch (cmnd)
                {
                    case 0x56:
                        {
                            HandCommnd(bytes);
                            break;
                        }
                    case 0x50:
                        {
                            HandDeviceAddress(bytes);
                            break;
                        }
                    case 0x21:
                        {
                            App.AddSystemLog((LogLevelEnum.Success), "联机成功");
                            break;
                        }
                    case 0x4F:
                        {
                            HandStateCmd(bytes);
                            break;
                        }
                    case 0x70:
                        // Byte 9 holds the result of a configuration command: 0x01 multi-port
                        // address write done, 0x02 configuration mode entered, 0x07 current
                        // wireless setting changed, 0x03 configuration mode left; any other value
                        // is logged as a failed operation.
                        if (bytes[9] == 0x01)
                        {
                            App.AddSystemLog(LogLevelEnum.Success, "多个串口地址配置成功");
                        }
                        else if (bytes[9] == 0x02)
                        {
                            // WriteRoute is enabled by the enter reply and disabled by the exit
                            // reply, so the channel write is offered only while the device has
                            // reported configuration mode.
                            WriteRoute.IsEnabled = true;
                            App.AddSystemLog(LogLevelEnum.Success, "进入配置模式");
                        }
                        else if (bytes[9] == 0x07)
                        {
                            App.AddSystemLog(LogLevelEnum.Success, "修改当前无线配置成功");
                        }
                        else if (bytes[9] == 0x03)
                        {
                            WriteRoute.IsEnabled = false;
                            App.AddSystemLog(LogLevelEnum.Success, "退出配置模式");
                        }
                        else
                        {
                            App.AddSystemLog(LogLevelEnum.Success, "操作失败");
                        }
                        break;
                    case 0x6F://写状态指令回应
                        // For a write-state reply, byte 9 equal to 254 means the gateway got no
                        // answer from the lamp at the address in byte 4; any other value is logged
                        // as a successful write, e.g. bytes[4]=7 with bytes[9]=0 logs address 7 as
                        // written.
                        if (bytes[9] == 254)
                        {
                            App.AddSystemLog(LogLevelEnum.Success, $"网关没收到地址{bytes[4]}警灯返回");
                            Log.AppLog($"网关没收到地址{bytes[4]}警灯返回");
                        }
                        else
                        {
                            App.AddSystemLog(LogLevelEnum.Success, $"地址{bytes[4]}写状态成功");
                            Log.AppLog($"地址{bytes[4]}写状态成功");
                        }
                        break;
                }
            }
            else
            {
                App.AddSerialPortLog(LogLevelEnum.Success, res["DataNotCorrectReason"]);
            }
        }
        /// <summary>
        /// 读设备信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadCommnd_Click(object sender, RoutedEventArgs e)
        {
            // CommValidate has already logged the reason when it returns false, so the handler
            // just stops without sending.
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            // Replies that arrive with command 0x56 are handled by HandCommnd.
            App.SendData(
                cmd.GetReadEquipmentCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void HandCommnd(Byte[] bytes)
        {
            // The list is cleared before refilling so it shows only the latest reply; the Count
            // check just skips clearing a list that is already empty.
            if (mo.Equipment.Count != 0)
            {
                mo.Equipment.Clear();
            }
            // Each string the helper's parser returns becomes one entry, in the parser's order.
            cmd.HandleReadEquipmentParamCmdResponse(bytes).ForEach(item =>
            {
                mo.Equipment.Add(item);
            });
            App.AddSystemLog(LogLevelEnum.Success, "读设备信息指令成功");
        }
        /// <summary>
        /// 联机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Online_Click(object sender, RoutedEventArgs e)
        {
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            // A reply with command 0x21 only writes a connection-success log entry; no page state
            // changes.
            App.SendData(
                cmd.GetReadOnLineCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }
        /// <summary>
        /// 读状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ReadState_Click(object sender, RoutedEventArgs e)
        {
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            App.SendData(
                cmd.GetReadStateCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }
        /// <summary>
        /// 读状态指令响应
        /// </summary>
        /// <param name="bytes"></param>
        private void HandStateCmd(Byte[] bytes)
        {
            // HandStateCmdResponse returns a state code: 0 to 4 and 0xFF are lamp states painted
            // red, green, yellow, white, blue and grey, and -1, -2 and -3 are logged as lamp off,
            // no reply via the gateway and unknown state; any other value changes nothing and logs
            // nothing.
            int data = cmd.HandStateCmdResponse(bytes);
            switch (data)
            {
                case 0:
                    el.Fill = Brushes.Red;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                case 1:
                    el.Fill = Brushes.Green;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                case 2:
                    el.Fill = Brushes.Yellow;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                case 3:
                    el.Fill = Brushes.White;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                case 4:
                    el.Fill = Brushes.Blue;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                // 0xFF arrives as the int 255, distinct from the negative codes, so it takes this
                // success branch even though its fill matches the error cases below.
                case 0xFF:
                    el.Fill = Brushes.Gray;
                    App.AddSystemLog(LogLevelEnum.Success, "读状态指令成功");
                    break;
                case -1:
                    el.Fill = Brushes.Black;
                    App.AddSystemLog(LogLevelEnum.Success, "警灯处于关闭状态");
                    break;
                case -2:
                    el.Fill = Brushes.Gray;
                    App.AddSystemLog(LogLevelEnum.Success, "网关没收到警灯返回");
                    break;
                case -3:
                    el.Fill = Brushes.Gray;
                    App.AddSystemLog(LogLevelEnum.Success, "警灯状态未知");
                    break;
            }
        }
        /// <summary>
        /// 写状态指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ellipse_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            // Clicks from anything other than an Ellipse are ignored.
            if (!(sender is Ellipse el))
            {
                return;
            }
            // The ellipse name selects the state byte: el1 to el5 give 0x00 to 0x04 and el6 gives
            // 0xFF, the same codes HandStateCmd paints; an unrecognised name keeps the default
            // 0x00, e.g. clicking el4 sends 0x03.
            uint state = 0x00;
            switch (el.Name)
            {
                case "el1":
                    state = 0x00;
                    break;
                case "el2":
                    state = 0x01;
                    break;
                case "el3":
                    state = 0x02;
                    break;
                case "el4":
                    state = 0x03;
                    break;
                case "el5":
                    state = 0x04;
                    break;
                case "el6":
                    state = 0xFF;
                    break;
            }
            // Replies with command 0x6F, handled in OnDataReceive, report for each address whether
            // this write reached the lamp.
            App.SendData(cmd.HandWriteStateCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, state));
        }
        /// <summary>
        /// 自动写状态指令开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_WriteState_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first failure, focusing the box at fault: both
            // address bounds present and numeric, end not below start, an interval present and
            // numeric, and a colour chosen.
            if (string.IsNullOrEmpty(txtLocalAddressTbStart.Text))
            {
                App.AddSystemLog(LogLevelEnum.Success, "请填写本地地址起始位置");
                txtLocalAddressTbStart.Focus();
            }
            else if (string.IsNullOrEmpty(txtLocalAddressTbEnd.Text))
            {
                App.AddSystemLog(LogLevelEnum.Success, "请填写本地地址结束位置");
                txtLocalAddressTbEnd.Focus();
            }
            else if (!int.TryParse(txtLocalAddressTbEnd.Text, out int endCheck) || !int.TryParse(txtLocalAddressTbStart.Text, out int startCheck))
            {
                App.AddSystemLog(LogLevelEnum.Success, "本地地址请输入数字");
                txtLocalAddressTbEnd.Focus();
            }
            else if (endCheck < startCheck)
            {
                App.AddSystemLog(LogLevelEnum.Success, "本地地址起始位置大于本地地址结束位置");
                txtLocalAddressTbEnd.Focus();
            }
            else if (string.IsNullOrEmpty(txtintervaTime.Text))
            {
                App.AddSystemLog(LogLevelEnum.Success, "请填写间隔时间（毫秒）");
                txtintervaTime.Focus();
            }
            else if (!int.TryParse(txtintervaTime.Text, out _))
            {
                App.AddSystemLog(LogLevelEnum.Success, "间隔时间请输入数字");
                txtintervaTime.Focus();
            }
            else if (cbColorSelect.SelectedIndex <= -1)
            {
                App.AddSystemLog(LogLevelEnum.Success, "请选择颜色");
                cbColorSelect.Focus();
            }
            else
            {
                // Combo index 0 queues all six codes in the order 0x01, 0x02, 0x00, 0x03, 0x04,
                // 0xFF; an index n from 1 to 6 queues only colorList[n-1], e.g. index 3 sends just
                // 0x00.
                List<uint> colorList = new List<uint>() { 0x01, 0x02, 0x00, 0x03, 0x04, 0xff };
                List<uint> stateList = new List<uint>();
                switch (cbColorSelect.SelectedIndex)
                {
                    case 0:
                        colorList.ForEach(code =>
                        {
                            stateList.Add(code);
                        });
                        break;
                    case 1:
                        stateList.Add(colorList[0]);
                        break;
                    case 2:
                        stateList.Add(colorList[1]);
                        break;
                    case 3:
                        stateList.Add(colorList[2]);
                        break;
                    case 4:
                        stateList.Add(colorList[3]);
                        break;
                    case 5:
                        stateList.Add(colorList[4]);
                        break;
                    case 6:
                        stateList.Add(colorList[5]);
                        break;
                }
                //起始地址
                int StartAddressnum = int.Parse(txtLocalAddressTbStart.Text);
                //结束地址
                int endAddressnum = int.Parse(txtLocalAddressTbEnd.Text);
                //间隔时间
                int intervaTimenum = int.Parse(txtintervaTime.Text);
                // The int.Parse calls above cannot fail, because the same texts already passed
                // int.TryParse in the checks.
                App.AddSystemLog(LogLevelEnum.Success, "自动发送开始");
                // IsStart must be true before the thread starts, because the worker's while loop
                // exits at once if it reads false; disabling the start button keeps a second
                // worker from sharing the flag until the end button enables it again.
                IsStart = true;
                Btn_WriteState.IsEnabled = false;
                Automatic(stateList, StartAddressnum, endAddressnum, intervaTimenum);
            }
        }
        /// <summary>
        /// 自动写状态指令结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_WriteEnd_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag does not interrupt the worker: it sees the change only after its
            // current send and Thread.Sleep finish, so the end message can come up to one interval
            // later.
            IsStart = false;
            Btn_WriteState.IsEnabled = true;
            App.AddSystemLog(LogLevelEnum.Success, $"结束命令已执行，等待指令发送完毕");
            Log.AppLog("结束命令已执行，等待指令发送完毕");
        }

        /// <summary>
        /// Written by the start and end handlers and read by the worker thread after every send;
        /// the worker keeps sending only while it is true.
        /// </summary>
        private bool IsStart = true;

        /// <summary>
        /// Each pass takes the states in stateList order and, for each state, every address from
        /// StartAddress to endAddress inclusive, then starts over while IsStart is true. For states
        /// {0x01, 0x02}, addresses 3 to 4 and 100 ms, it sends 3/0x01, 4/0x01, 3/0x02, 4/0x02 at
        /// 100 ms spacing, then repeats.
        /// </summary>
        public void Automatic(List<uint> stateList, int StartAddress, int endAddress, int intervaTime)
        {
            Thread thread = new Thread(() =>
            {
                while (IsStart)
                {
                    foreach (var item in stateList)
                    {
                        for (int i = StartAddress; i <= endAddress; i++)
                        {
                            // The loop address i is passed as the first argument, where the manual
                            // handlers pass App.DeviceLocalAddress. The frame is sent on each
                            // transport directly rather than through App.SendData, and ?. skips a
                            // serial helper or TCP client that does not exist.
                            App.SerialPortHelper?.SendData(cmd.HandWriteStateCmdResponse(uint.Parse(i.ToString()), App.DeviceTargetAddress, item));
                            App.TcpHelper?.SendDataSync(cmd.HandWriteStateCmdResponse(uint.Parse(i.ToString()), App.DeviceTargetAddress, item));
                            App.TcpServerSendData(cmd.HandWriteStateCmdResponse(uint.Parse(i.ToString()), App.DeviceTargetAddress, item));
                            App.AddSystemLog(LogLevelEnum.Success, $"地址{i}发送状态");
                            Log.AppLog($"地址{i}发送状态");
                            // The sleep follows the sends, so the first frame goes out at once and
                            // the stop check below runs only after a full interval.
                            Thread.Sleep(intervaTime);
                            if (IsStart == false)
                            {
                                break;
                            }
                        }
                        // Carries the inner break out of the state loop; the while condition then
                        // sees the cleared flag and the thread ends.
                        if (IsStart == false)
                        {
                            break;
                        }
                    }
                }
                App.AddSystemLog(LogLevelEnum.Success, $"自动发送结束");
                Log.AppLog("自动发送结束");
            });
            // A background thread does not keep the process alive, so closing the application does
            // not wait for an unfinished send loop.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// 读设备地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadDevice_Click(object sender, RoutedEventArgs e)
        {
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            // Replies with command 0x50 go to HandDeviceAddress, which replaces the DeviceAddress
            // collection of the DataContext object.
            App.SendData(
                cmd.GetReadDeviceAddressCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void HandDeviceAddress(Byte[] bytes)
        {
            // Cleared first so only the addresses from the latest reply remain; an empty
            // collection skips the clear.
            if (mo.DeviceAddress.Count != 0)
            {
                mo.DeviceAddress.Clear();
            }
            cmd.HandleReadDeviceAddressCmdResponse(bytes).ForEach(item =>
            {
                mo.DeviceAddress.Add(item);
            });
            App.AddSystemLog(LogLevelEnum.Success, "读设备地址指令成功");
        }

        /// <summary>
        /// 多个串口写地址指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteDevice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var valResult = CommValidate();
                if (valResult == false)
                {
                    return;
                }
                // The six boxes are three start/end pairs, one pair per serial port; any blank box
                // stops the send with a message naming the missing bound.
                if (string.IsNullOrWhiteSpace(SerialAddress1.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址1起始位置");
                    SerialAddress1.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(SerialAddress2.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址1终止位置");
                    SerialAddress2.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(SerialAddress3.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址2起始位置");
                    SerialAddress3.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(SerialAddress4.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址2终止位置");
                    SerialAddress4.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(SerialAddress5.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址3起始位置");
                    SerialAddress5.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(SerialAddress6.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写串口地址3终止位置");
                    SerialAddress6.Focus();
                    return;
                }
                // uint.Parse throws for text that is not a number, is negative or is too large;
                // the catch below turns any such case into a message box, and nothing is sent.
                uint serialAdd1 = uint.Parse(SerialAddress1.Text);
                uint serialAdd2 = uint.Parse(SerialAddress2.Text);
                uint serialAdd3 = uint.Parse(SerialAddress3.Text);
                uint serialAdd4 = uint.Parse(SerialAddress4.Text);
                uint serialAdd5 = uint.Parse(SerialAddress5.Text);
                uint serialAdd6 = uint.Parse(SerialAddress6.Text);
                // All six values go into one frame in box order; a 0x70 reply with byte 9 equal to
                // 0x01 is logged as the multi-port address write succeeding.
                App.SendData(cmd.HandWriteDeviceAddressCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, serialAdd1, serialAdd2, serialAdd3, serialAdd4, serialAdd5, serialAdd6));
            }
            catch (Exception)
            {
                MessageBox.Show("串口位置有误");
            }
        }
        /// <summary>
        /// 单串口写地址指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteSingleDevice_Click(object sender, RoutedEventArgs e)
        {
            var valResult = CommValidate();
            if (valResult == false)
            {
                return;
            }
            if (cbSelectDevice.SelectedIndex <= -1)
            {
                App.AddSystemLog(LogLevelEnum.Success, "请选择发送串口");
                cbSelectDevice.Focus();
            }
            else
            {
                // The combo's displayed text, not its selected index, is parsed as the port value.
                uint serialAdd = uint.Parse(cbSelectDevice.Text);
                App.SendData(cmd.HandWriteSingleDeviceAddressCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, serialAdd));
            }
        }

        private void WriteRoute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var valResult = CommValidate();
                if (valResult == false)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtRoute.Text))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "请填写当前信道范围");
                    txtRoute.Focus();
                    return;
                }
                // Accepts only 1 through 229, so 0 and 230 are both rejected (e.g. 229 is sent,
                // 230 logs the range message); text that is not a number throws in int.Parse and
                // the catch logs that the channel must be a number.
                if (!(int.Parse(txtRoute.Text) < 230 && int.Parse(txtRoute.Text) > 0))
                {
                    App.AddSystemLog(LogLevelEnum.Success, "当前信道范围在00~230之间");
                    txtRoute.Focus();
                    return;
                }
                // This parse cannot fail, since the text is already known to be a number from 1 to
                // 229.
                uint route = uint.Parse(txtRoute.Text);
                App.SendData(cmd.HandWriteRouteCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress, route));
            }
            catch (Exception)
            {
                App.AddSystemLog(LogLevelEnum.Success, "信道范围应是数字");
            }
        }

        private void WriteOverDevice_Click(object sender, RoutedEventArgs e)
        {
            // This handler calls neither CommValidate nor App.SendData: it builds the frame three
            // times and sends it on each transport, with ?. skipping a serial helper or TCP client
            // that does not exist.
            App.SerialPortHelper?.SendData(cmd.HandWriteOverDeviceAddressCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
            App.TcpHelper?.SendDataSync(cmd.HandWriteOverDeviceAddressCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
            App.TcpServerSendData(cmd.HandWriteOverDeviceAddressCmdResponse(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        /// <summary>
        /// Returns true as soon as one transport is available, meaning a non-null serial helper, a
        /// non-null TCP client, or a TCP server with a session; otherwise it logs the reason and
        /// returns false. The key argument does not affect the result.
        /// </summary>
        public bool CommValidate(string key = "")
        {
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(LogLevelEnum.Success, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }
            return true;
        }
    }
}
