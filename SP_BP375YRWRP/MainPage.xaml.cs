/*
 * A WPF page that reads and writes a device's status over whichever serial or TCP link the host
 * application has open. It supports either the checksum protocol (ProtocolCoding 1) or the
 * register protocol (ProtocolCoding 2). Button handlers build frames with the shared command
 * instance and send them through SendData. Every receive callback goes to ReceiveByte, which
 * parses by the current ProtocolCoding and updates the status ComboBox or the address boxes
 * through the Dispatcher. Until a protocol is chosen, ProtocolCoding is 0, so Read and Write send
 * nothing and replies are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using CommandHelper;
using TestToolMain;
using LogLevelEnum = TestToolMain.LogEntity.LogLevelEnum;
namespace SP_BP375YRWRP
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// This one instance both builds outgoing frames and parses replies, so the send and
        /// receive paths share it.
        /// </summary>
        CommandHelper.SPBP375YRWRPCmd cmd = new CommandHelper.SPBP375YRWRPCmd();

        private MoData mo = new MoData();
        public MainPage()
        {
            InitializeComponent();
            // Setting mo as the DataContext lets XAML bindings reach ProtocolCoding and M_Address.
            this.DataContext = mo;
        }

        private void ProtocolChecked1(object sender, RoutedEventArgs e)
        {
            mo.ProtocolCoding = 1;

        }

        private void ProtocolChecked2(object sender, RoutedEventArgs e)
        {
            mo.ProtocolCoding = 2;

        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        public bool CommValidate()
        {
            // Passes when any one channel is available: an open serial port, a TCP client, or a
            // TCP server with a session. Otherwise it logs a warning and the caller aborts.
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.WARN, "未打开串口或TCP或未选择TCP连接!");
                return false;
            }

            return true;
        }

        //读取
        private void Read_Click(object sender, RoutedEventArgs e)
        {
            var CommIsValid = CommValidate();
            if (CommIsValid == false)
            {
                return;
            }
            byte[] cmd1 = null;
            uint m_Address = 0x01;
            // TryParse writes 0 on failure, so an empty or invalid address sends to 0 rather than
            // the 0x01 initializer. Values above 255 are cut to a byte, e.g. 300 becomes 44.
            uint.TryParse(mo.M_Address, out m_Address);
            switch (mo.ProtocolCoding)
            {
                case 1:

                    // Protocol 1 addresses App.DeviceLocalAddress rather than the typed slave
                    // address.
                    cmd1 = this.cmd.GetReadStatusCmd(App.DeviceLocalAddress);
                    SendData(cmd1);
                    break;
                case 2:

                    cmd1 = this.cmd.GetReadStateCmd(m_Address);
                    SendData(cmd1);
                    break;
                default:
                    break;
            }
        }
        private void Write_Click(object sender, RoutedEventArgs e)//写入
        {
            var CommIsValid = CommValidate();
            if (CommIsValid == false)
            {
                return;
            }
            byte[] cmd1 = null;
            // The ComboBox index is sent as the status value, and -1 means nothing is selected.
            int selectedIndex = CBStatus.SelectedIndex;
            if (selectedIndex < 0)
            {
                MessageBox.Show("请选择状态");
                return;
            }
            
            uint m_Address = 0x01;
            uint.TryParse(mo.M_Address, out m_Address);

            switch (mo.ProtocolCoding)
            {
                case 1:
                    
                    cmd1 = this.cmd.GetWriteStatusCmd(App.DeviceLocalAddress, Convert.ToUInt32(selectedIndex));
                    SendData(cmd1);
                    break;
                case 2:
                    
                    cmd1 = this.cmd.GetWriteStateCmd(m_Address, Convert.ToUInt32(selectedIndex));
                    SendData(cmd1);
                    break;
                default:
                    break;
            }
        }

        private void ReadAddressBtn_M_Click(object sender, RoutedEventArgs e)
        {
            var CommIsValid = CommValidate();
            if (CommIsValid == false)
            {
                return;
            }

            // A fixed frame with FF FF in the address bytes and 0x5A at index 3. ReceiveByte
            // recognises the reply by 0x5A at index 2.
            string cmdStr = "3A FF FF 5A 58 0A";
            List<byte> data = cmd.HexStringToByte(cmdStr).ToList();
            byte[] cmd1 = data.ToArray();
            SendData(cmd1);
        }
        private void WriteAddressBtn_M_Click(object sender, RoutedEventArgs e)
        {
            var CommIsValid = CommValidate();
            if (CommIsValid == false)
            {
                return;
            }

            uint localaddress = 0x0000;
            var result = uint.TryParse(LocalAddressTb_M.Text, out localaddress);
            if (result == false)
            {
                MessageBox.Show("请输入正确的本机地址");
                return;
            }
            uint targetaddress = 0x0000;
            result = uint.TryParse(TargetAddressTb_M.Text, out targetaddress);
            if (result == false)
            {
                MessageBox.Show("请输入正确的目的地址");
                return;
            }

            // The target address goes to index 5, the local address to index 6, and the sum of
            // indexes 1–6 to index 7. In the template FF+FF+7A+02+01+02 = 0x27D, and the byte cast
            // keeps 0x7D.
            byte[] cmd1 = cmd.HexStringToByte("3A FF FF 7A 02 01 02 7D 0A");
            cmd1[5] = (byte)targetaddress;
            cmd1[6] = (byte)localaddress;
            cmd1[7] = (byte)cmd.CalcSum(cmd1.Skip(1).Take(6).ToArray());

            // Taking the full count copies the whole frame unchanged.
            byte[] sendData = cmd1.Take(cmd1.Count()).ToArray();
            SendData(sendData);
        }
        #region 响应数据
        /// <summary>
        /// Serial, TCP client and TCP server data all go to ReceiveByte. The server endpoint is not
        /// used, so replies are not told apart by source.
        /// </summary>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// TCP客户端的数据响应，即TCPClient
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// TCP服务端的数据响应，即TCPServer
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="bytes"></param>
        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// 接受数据的方法
        /// </summary>
        /// <param name="bytes"></param>
        private void ReceiveByte(byte[] bytes)
        {
            switch (mo.ProtocolCoding)
            {
                case 1:
                    
                    // No expected code is passed, so any frame that passes the checks is accepted
                    // and then dispatched on its code at index 2. Unknown codes are dropped
                    // silently.
                    var verifyResult = cmd.CheckReceiceData(bytes);
                    if (verifyResult["DataCorrect"] == "true")
                    {
                        byte action = bytes[2];
                        switch (action)
                        {
                            case SPBP375YRWRPCmd.ACTION_READ_STATUS:
                                this.HandleReadStatus(bytes);
                                break;
                            case SPBP375YRWRPCmd.ACTION_WRITE_STATUS:
                                App.AddSystemLog(LogLevelEnum.WARN, "写蹲位状态成功");
                                break;
                            case SPBP375YRWRPCmd.ACTION_READ_OLD_ADDRESS:
                                var result = this.cmd.HandleReadOldAddressResponse(bytes);
                                if (result != null)
                                {
                                    // The text boxes are set through Dispatcher.Invoke so that the
                                    // update runs on the page's thread.
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this.LocalAddressTb_M.Text = result[0].ToString();
                                        this.TargetAddressTb_M.Text = result[1].ToString();
                                    }));
                                }
                                break;
                            case SPBP375YRWRPCmd.ACTION_WRITE_OLD_ADDRESS:
                                
                                App.AddSystemLog(LogLevelEnum.WARN, "写地址成功");
                                break;


                            
                        }
                    }
                    else
                    {
                        App.AddSerialPortLog(LogLevelEnum.WARN, verifyResult["DataNotCorrectReason"]);
                    }
                    break;
                case 2:
                    uint m_Address = 0x01;
                    uint.TryParse(mo.M_Address, out m_Address);

                    // Protocol 2 replies only get a length check here; address, function code and
                    // CRC are verified in HandleReadState, which indexes up to byte 6 and so needs
                    // the 7-byte minimum. A write acknowledgement (code 6) is logged without any
                    // CRC check.
                    if (bytes == null || bytes.Length == 0)
                    {
                        App.AddSerialPortLog(LogLevelEnum.WARN, "数据为空");
                        return;
                    }
                    if (bytes.Length < 7)
                    {
                        App.AddSerialPortLog(LogLevelEnum.WARN, "数据长度不匹配，数据长度不小于7");
                        return;
                    }

                    byte returnFuntionCode = bytes[1];
                    switch (returnFuntionCode)
                    {
                        case 3:
                            this.HandleReadState(bytes, m_Address);
                            break;
                        case 6:
                            App.AddSystemLog(LogLevelEnum.WARN, "写单个寄存器成功");
                            break;

                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 发送数据的方法
        /// </summary>
        /// <param name="redata"></param>
        public void SendData(byte[] redata)
        {
            
            //发送数据到串口和TCP连接
            App.SerialPortHelper?.SendData(redata);
            // Each available channel gets the same bytes. The null-conditional calls skip a
            // missing serial port or TCP client, and the server send is called regardless.
            App.TcpHelper?.SendDataSync(redata);
            App.TcpServerSendData(redata);
        }

        private void HandleReadStatus(byte[] bytes)
        {
            // The value 9999 marks a failed check; otherwise the status byte is used directly as
            // the ComboBox index.
            var status = this.cmd.HandleReadStatusResponse(bytes);
            if (status != 9999)
            {
                
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.CBStatus.SelectedIndex =Convert.ToInt32(status);
                    
                }));
  
            }
        }

        private void HandleReadState(byte[] bytes, uint m_Address)
        {
            // The sentinels are tested before the value is treated as a status. A real status is a
            // single byte, so it never equals 99991–99993.
            var status = this.cmd.HandleReadStateResponse(bytes, m_Address);
            if (status == 99991)
            {
                App.AddSerialPortLog(LogLevelEnum.WARN, "地址码有误");
                return;
            }
            if (status == 99992)
            {
                App.AddSerialPortLog(LogLevelEnum.WARN, string.Format("功能码不匹配，预期功能码 - {0}，实际功能码 - {1}", 0x03, bytes[1]));
                return;
            }
            if (status == 99993)
            {
                App.AddSerialPortLog(LogLevelEnum.WARN, "结束码不匹配");
                return;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {

                    this.CBStatus.SelectedIndex = Convert.ToInt32(status);
                }));           
            }
        }

        #endregion
        

    }

    public class MoData : INotifyPropertyChanged
    {
        /// <summary>
        /// _ProtocolCoding starts at 0, which matches no case in the page's protocol switches.
        /// </summary>
        private int _ProtocolCoding;
        private string m_Address;
        
        /// <summary>
        /// 协议编码
        /// </summary>
        public int ProtocolCoding
        {
            get { return _ProtocolCoding; }
            // Every set raises PropertyChanged, even when the value is unchanged.
            set
            {
                _ProtocolCoding = value;
                OnPropertyChanged("ProtocolCoding");
            }
        }
        
        /// <summary>
        /// 从机地址
        /// </summary>
        public string M_Address
        {
            get { return m_Address; }
            set
            {
                m_Address = value;
                OnPropertyChanged("M_Address");
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


}
