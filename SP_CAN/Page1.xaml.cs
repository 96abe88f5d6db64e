/*
 * Drives a WPF page that configures and queries a CAN device over whichever serial, TCP client or
 * TCP server link the host application has open. The constructor fills the option combo boxes,
 * resets the arrays of the MoData object set as DataContext and starts background threads, one of
 * which repaints output indicator colors about every 200 ms. Button handlers build frames through
 * SP_CANCmd and pass them to SendData. Replies come in through the three receive overrides, which
 * all hand them to ReceiveByte; it checks each frame and dispatches on its command byte, for
 * example pushing a read CAN state reply back into the combo boxes. Clearing IsOutputState on
 * unload or hide ends the repaint loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Threading;
using System.Windows.Media;
using System.Windows.Shapes;
using CommandHelper;
using TestToolMain;

namespace SP_CAN
{
    /// <summary>
    /// Page1.xaml 的交互逻辑
    /// </summary>
    public partial class Page1 : TestToolMain.BasePage
    {
        /// <summary>
        /// Builds every outgoing frame and checks every incoming one; its PRODUCT_CODE is also what
        /// GetProductCode reports to the base page.
        /// </summary>
        SP_CANCmd cmd = new SP_CANCmd();

        /// <summary>
        /// Fixed at 1 and passed as the card argument of the read-test request sent when a port
        /// ellipse is clicked.
        /// </summary>
        uint Cardxh = 1;
        bool IsReadInputState = false;
        bool IsReadOutputState = false;
        bool IsReadCountValues = false;
        /// <summary>
        /// Keeps OutputStateThread looping; Page_Unloaded and OnPageHide set it to false, and the
        /// loop exits at its next check.
        /// </summary>
        bool IsOutputState = true;

        MoData mo = new MoData();
        List<WuxianVersion> WuxianVersionList = new List<WuxianVersion>();
        List<EqupmentFlagClass> EqupmentFlagList = new List<EqupmentFlagClass>();
        List<EqupmentVersionClass> EqupmentVersionList = new List<EqupmentVersionClass>();

        /// <summary>
        /// Index into mo.PortArray that ReadTestThread clears after its delay.
        /// </summary>
        int TestXh = 0;



        public Page1()
        {
            InitializeComponent();
            this.DataContext = mo;

            // In each option list below, xh equals the item's position, so a combo box's selected
            // index and its item's xh agree; DisposeReturnState sets indexes from reply bytes and
            // writeState_Click reads the values back.
            List<WuxianXin> lstBPS = new System.Collections.Generic.List<WuxianXin>();
            lstBPS.Add(new WuxianXin() { xh = 0, xhName = "1000(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 1, xhName = "750(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 2, xhName = "500(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 3, xhName = "250(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 4, xhName = "125(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 5, xhName = "64(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 6, xhName = "32(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 7, xhName = "16(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 8, xhName = "8(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 9, xhName = "4(kbps)" });
            lstBPS.Add(new WuxianXin() { xh = 10, xhName = "2(kbps)" });
            this.bpsCom.ItemsSource = lstBPS;
            this.bpsCom.SelectedValue = 0;


            List<WuxianXin> lstTransfer = new System.Collections.Generic.List<WuxianXin>();
            lstTransfer.Add(new WuxianXin() { xh = 0, xhName = "透传模式" });
            lstTransfer.Add(new WuxianXin() { xh = 1, xhName = "讯鹏协议" });
            lstTransfer.Add(new WuxianXin() { xh = 2, xhName = "MODBUS-RTU" });
            this.transferCom.ItemsSource = lstTransfer;
            this.transferCom.SelectedValue = 0;

            // Stop bits 1 and 2 sit at positions 0 and 1, and data bits 8 and 9 likewise; the
            // frames carry the counts themselves, which is why receiving subtracts 1 or 8 and
            // sending adds them back.
            List<WuxianXin> lstStopBit = new System.Collections.Generic.List<WuxianXin>();
            lstStopBit.Add(new WuxianXin() { xh = 0, xhName = "1个停止位" });
            lstStopBit.Add(new WuxianXin() { xh = 1, xhName = "2个停止位" });
            this.stopBitCom.ItemsSource = lstStopBit;
            this.stopBitCom.SelectedValue = 0;

            List<WuxianXin> lstDataBit = new System.Collections.Generic.List<WuxianXin>();
            lstDataBit.Add(new WuxianXin() { xh = 0, xhName = "8个数据位" });
            lstDataBit.Add(new WuxianXin() { xh = 1, xhName = "9个数据位" });
            this.dataBitCom.ItemsSource = lstDataBit;
            this.dataBitCom.SelectedValue = 0;

            List<WuxianXin> lstParityBit = new System.Collections.Generic.List<WuxianXin>();
            lstParityBit.Add(new WuxianXin() { xh = 0, xhName = "无校验" });
            lstParityBit.Add(new WuxianXin() { xh = 1, xhName = "奇校验" });
            lstParityBit.Add(new WuxianXin() { xh = 2, xhName = "偶校验" });
            this.parityBitCom.ItemsSource = lstParityBit;
            this.parityBitCom.SelectedValue = 0;

            List<WuxianXin> lstBaudRate = new System.Collections.Generic.List<WuxianXin>();
            lstBaudRate.Add(new WuxianXin() { xh = 0, xhName = "2400(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 1, xhName = "4800(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 2, xhName = "9600(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 3, xhName = "14400(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 4, xhName = "19200(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 5, xhName = "28800(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 6, xhName = "38400(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 7, xhName = "57600(kbps)" });
            lstBaudRate.Add(new WuxianXin() { xh = 8, xhName = "115200(kbps)" });
            this.baudRateCom.ItemsSource = lstBaudRate;
            this.baudRateCom.SelectedValue = 0;

            List<WuxianXin> lstAddressState = new System.Collections.Generic.List<WuxianXin>();
            lstAddressState.Add(new WuxianXin() { xh = 0, xhName = "监听所有地址数据" });
            lstAddressState.Add(new WuxianXin() { xh = 1, xhName = "本机作为设备地址，目的作为发送地址" });
            lstAddressState.Add(new WuxianXin() { xh = 2, xhName = "提取协议地址作为设备地址和发送地址" });
            this.addressStateCom.ItemsSource = lstAddressState;
            this.addressStateCom.SelectedValue = 0;



            // When an array is null the null-conditional Count() makes the bound null, and
            // comparing i with null is false, so the loop does not run.
            for (int i = 0; i < mo.InputStateArray?.Count(); i++)
            {
                StateModel temp = new StateModel();
                temp.State = -1;
                mo.InputStateArray[i] = temp;
            }

            // Output slots start at State -1, which OutputStateThread paints #cccccc until a state
            // of 0, 1 or 2 is stored; both blink times default to 0.10.
            for (int i = 0; i < mo.OutputStateArray?.Count(); i++)
            {
                StateModel temp = new StateModel();
                temp.State = -1;
                temp.TwinkOFF = 0.10;
                temp.TwinkON = 0.10;
                mo.OutputStateArray[i] = temp;
            }

            for (int i = 0; i < mo.CountArray?.Count(); i++)
            {
                CountModel temp = new CountModel();
                temp.Values = 0;
                temp.ParamStepValues = 1;
                temp.ParamDelayValues = 0.01;
                temp.ParamCloseValues = 0.01;
                mo.CountArray[i] = temp;
            }



            for (int i = 0; i < mo.PortArray.Count(); i++)
            {
                PortModel temp = new PortModel();
                temp.State = false;
                mo.PortArray[i] = temp;
            }


         
           

            // Both threads are background threads, so they do not keep the process alive once the
            // application's foreground threads end.
            Thread thread2 = new Thread(new ThreadStart(OutputStateThread));
            thread2.IsBackground = true;
            thread2.Start();


            Thread thread3 = new Thread(new ThreadStart(PortThread));
            thread3.IsBackground = true;
            thread3.Start();

           
        }

        private void PortThread()
        {
        }

        /// <summary>
        /// Repaints each output indicator's Color from its State about every 200 ms: 1 gives green,
        /// 0 black, values other than 0, 1 and 2 grey, and 2 alternates between green and
        /// Transparent on each pass, so a blinking output is lit for about 200 ms and dark for
        /// about 200 ms.
        /// </summary>
        private void OutputStateThread()
        {
            while (IsOutputState)
            {


                for (int i = 0; i < mo.OutputStateArray.Count(); i++)
                {
                    int temp = mo.OutputStateArray[i].State;
                    if (temp == 1)
                    {
                        mo.OutputStateArray[i].Color = "green";
                    }
                    else if (temp == 0)
                    {
                        mo.OutputStateArray[i].Color = "black";
                    }
                    else if (temp == 2)
                    {
                        // The blink reads the Color left by the previous pass, so a slot entering
                        // state 2 from black turns green first, and one entering from green goes
                        // Transparent first.
                        if (mo.OutputStateArray[i].Color == "green")
                        {
                            mo.OutputStateArray[i].Color = "Transparent";
                        }
                        else
                        {
                            mo.OutputStateArray[i].Color = "green";
                        }

                    }
                    else
                    {
                        mo.OutputStateArray[i].Color = "#cccccc";
                    }
                }
                Thread.Sleep(200);

            }

        }



        /// <summary>
        /// 只有打开了页面  才会响应
        /// </summary>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // All three transport callbacks share ReceiveByte, so a reply is handled the same way
            // whichever link delivered it.
            ReceiveByte(bytes);


        }
        /// <summary>
        /// 只有打开了页面  才会响应
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);


        }
        /// <summary>
        /// 只有打开了页面  才会响应
        /// </summary>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            // The sender's endpoint is dropped; only the payload is examined.
            ReceiveByte(bytes);

        }

        private void ReceiveByte(byte[] bytes)
        {
            // The checker reports through string entries: the frame is dispatched only when
            // DataCorrect is exactly "true", otherwise DataNotCorrectReason is logged.
            Dictionary<string, string> Result = cmd.CheckReceiceData(bytes);
            if (Result["DataCorrect"] == "true")
            {
                // Byte 6 of a frame that passed the check selects which command the reply answers;
                // only the read-state and version replies carry data the page uses.
                byte productCode = bytes[6];
                switch (productCode)
                {
                    case 0x41://读地址
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读地址成功");
                        break;
                    case 0x61://写地址
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写地址成功");
                        break;
                    case 0x50://读CAN状态
                        DisposeReturnState(bytes);
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "读CAN状态成功");
                        break;
                    case 0x70://写CAN状态
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写CAN状态成功");
                        break;
                    case 0x52://重启设备
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "重启设备成功");
                        break;
                    case 0x56://查询版本号
                        // The version reply must be exactly 13 bytes; bytes 10 and 11 become four
                        // hex digits that are then read as a decimal number, e.g. 0x01 0x05 gives
                        // "0105", then 105, then "V1.5". A byte holding a hex digit A to F makes
                        // int.Parse throw.
                        if (bytes.Length == 13)
                        {
                            string hardwareVersion = ByteToHexString(bytes.Skip(10).Take(2).ToArray());
                            this.hardwareVersion.Text = "当前版本V" + (int.Parse(hardwareVersion) / 100).ToString() + "." + (int.Parse(hardwareVersion) % 100).ToString();
                        }
                        // The success message is logged even when the length test fails and the
                        // version label is left unchanged.
                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "查询版本号成功");
                        break;

                    default:

                        TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未找到相关产品");
                        break;

                }


            }
            else
            { //串口数据日志
                // Rejected frames go to the serial-port log with the checker's reason; those
                // starting with 0x2A or 0x3A stop there, while any other bytes are also decoded as
                // GB2312 text into the system log.
                TestToolMain.App.AddSerialPortLog(LogEntity.LogLevelEnum.Info, Result["DataNotCorrectReason"]);
                if (bytes[0] == 0x2A || bytes[0] == 0x3A)
                {   //串口数据日志

                }
                else
                {//系统日志
                    TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, System.Text.Encoding.GetEncoding("gb2312").GetString(bytes));
                }
            }
        }



        /// <summary>
        /// Sends the same frame on every link that exists: the serial port if set, the TCP client
        /// if set, and always through TcpServerSendData.
        /// </summary>
        public void SendData(byte[] redata)
        {
            if (TestToolMain.App.SerialPortHelper != null)
            {
                TestToolMain.App.SerialPortHelper.SendData(redata);
            }
            if (TestToolMain.App.TcpHelper != null)
            {
                TestToolMain.App.TcpHelper.SendDataSync(redata);
            }
            TestToolMain.App.TcpServerSendData(redata);
        }

        /// <summary>
        /// Port1, Port2 and Port3 clear PortArray entries 0 to 2 and request tests 1 to 3; an
        /// ellipse with any other name clears nothing and requests test 0. DeviceLocalAddress and
        /// Cardxh are passed to the request builder.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!CommValidate()) { return; };

            Ellipse ellipse = sender as Ellipse;
            if (ellipse != null)
            {
                uint TestID = 0;

                switch (ellipse.Name)
                {
                    case "Port1":
                        mo.PortArray[0].State = false;
                        TestID = 1;
                        break;
                    case "Port2":
                        mo.PortArray[1].State = false;
                        TestID = 2;
                        break;
                    case "Port3":
                        mo.PortArray[2].State = false;
                        TestID = 3;
                        break;

                    default:
                        break;
                }

                byte[] redata = cmd.GetReadTestCmd(TestToolMain.App.DeviceLocalAddress, Cardxh, TestID);
                this.SendData(redata);

            }
        }

        /// <summary>
        /// Blocks its thread for 5 seconds, then clears the PortArray entry at TestXh.
        /// </summary>
        private void  ReadTestThread()
        {
            Thread.Sleep(5000);
            mo.PortArray[TestXh].State = false;
        }

        /// <summary>
        /// Clearing IsOutputState here lets OutputStateThread finish within one 200 ms pass once
        /// the page leaves the visual tree.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            IsReadInputState = false;
            IsReadOutputState = false;
            IsOutputState = false;
        }





        /// <summary>
        /// 通信验证
        /// </summary>
        /// <returns>通信是否可用</returns>
        public bool CommValidate(string key = "", bool isYzCK = true)
        {
            // Returns false only when there is no serial port, no TCP client and no TCP server
            // session at once; any one of them is enough. With isYzCK false the check is skipped
            // and the result is true.
            if (isYzCK)
            {
                if (TestToolMain.App.SerialPortHelper == null && TestToolMain.App.TcpHelper == null && !TestToolMain.App.IsTcpServerHasSession())
                {
                    TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未打开串口或TCP或未选择TCP连接!");
                    return false;
                }
            }
            return true;
        }



        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// 当这个页面被隐藏时的事件
        /// </summary>
        public override void OnPageHide()
        {
            // Besides the flags cleared on unload, this also clears IsReadCountValues; clearing
            // IsOutputState ends OutputStateThread.
            IsReadInputState = false;
            IsReadOutputState = false;
            IsReadCountValues = false;
            IsOutputState = false;
        }

        private void readState_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate()) { return; };
            // The request takes DeviceTargetAddress then DeviceLocalAddress; its reply returns
            // through ReceiveByte as command 0x50 and is applied by DisposeReturnState.
            byte[] redata = cmd.GetReadCANStateCmd(TestToolMain.App.DeviceTargetAddress, TestToolMain.App.DeviceLocalAddress);
            this.SendData(redata);
        }

        /// <summary>
        /// 处理返回的CAN状态
        /// </summary>
        /// <param name="data">返回的数据</param>
        public void DisposeReturnState(byte[] data)
        {

            // Only an 18-byte frame is used; bytes 10 to 16 hold seven settings in combo box
            // order. Stop and data bits arrive as counts, so 1 or 2 stop bits become index 0 or 1,
            // and a data-bit byte of 9 selects index 1.
            if (data.Length != 18) return;
            byte[] tempByte = data.Skip(10).Take(7).ToArray();
            this.bpsCom.SelectedIndex = tempByte[0];
            this.transferCom.SelectedIndex = tempByte[1];
            this.stopBitCom.SelectedIndex = (tempByte[2] - 1);
            this.dataBitCom.SelectedIndex = (tempByte[3] - 8);
            this.parityBitCom.SelectedIndex = tempByte[4];
            this.baudRateCom.SelectedIndex = tempByte[5];
            this.addressStateCom.SelectedIndex = tempByte[6];
        }

        private void writeState_Click(object sender, RoutedEventArgs e)
        {
            // Each setting is read from its selected item's value; stop and data bits get +1 and
            // +8 to turn positions into counts, undoing DisposeReturnState's subtraction. A combo
            // box with no selection makes SelectedValue.ToString throw.
            byte[] redata = cmd.GetWriteCANStateCmd(TestToolMain.App.DeviceTargetAddress, TestToolMain.App.DeviceLocalAddress, uint.Parse(this.bpsCom.SelectedValue.ToString()), uint.Parse(this.transferCom.SelectedValue.ToString()), uint.Parse(this.stopBitCom.SelectedValue.ToString()) + 1, uint.Parse(this.dataBitCom.SelectedValue.ToString()) + 8, uint.Parse(this.parityBitCom.SelectedValue.ToString()), uint.Parse(this.baudRateCom.SelectedValue.ToString()), uint.Parse(this.addressStateCom.SelectedValue.ToString()));
            this.SendData(redata);
        }

        private void restartDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate()) { return; };
            // The success message is logged right after sending, without waiting for a reply; a
            // reply with command 0x52 logs its own message in ReceiveByte.
            byte[] redata = cmd.GetRestartDeviceCmd(TestToolMain.App.DeviceTargetAddress, TestToolMain.App.DeviceLocalAddress);
            this.SendData(redata);
            TestToolMain.App.AddSystemLog(LogEntity.LogLevelEnum.Info, "设备重启成功");
        }

        private void selectVersion_Click(object sender, RoutedEventArgs e)
        {
            if (!CommValidate()) { return; };
            // The answer arrives as command 0x56 and updates the hardwareVersion label in
            // ReceiveByte.
            byte[] redata = cmd.GetSelectVersionCmd(TestToolMain.App.DeviceTargetAddress, TestToolMain.App.DeviceLocalAddress);
            this.SendData(redata);
        }

        /// <summary>
        /// byte[]数组转16进制字符串
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns>16进制字符串</returns>
        public String ByteToHexString(byte[] data)
        {
            // Null yields an empty string; otherwise each byte becomes two uppercase hex digits,
            // e.g. {0x01, 0xAB} gives "01AB".
            if (data == null)
                return "";

            String hexStr = "";

            foreach (byte b in data)
            {
                hexStr += b.ToString("X2");
            }
            return hexStr;
        }
    }

}
