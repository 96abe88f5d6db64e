/*
 * Turns button clicks into command frames and sends each one over every configured link: serial
 * port, TCP client and TCP server. Data arriving from any of the three receive callbacks goes into
 * ReceiveData. ReceiveData validates the frame, branches on its function byte, logs the result
 * and, for read replies, writes the parsed value into the matching text box. A single SPMCWZSPACmd
 * instance both builds the outgoing frames and parses the replies.
 */
#pragma warning disable CS1591

namespace SP_RENLAZA_TELSATRO
{
    using global::SP_RENLAZA_TELSATRO.Properties;
    using System;
    using System.Windows;
    using CommandHelper;
    using TestToolMain;
    using static TestToolMain.LogEntity;
    using System.IO.Ports;
    using System.Net.Sockets;
    using System.Net;



    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : TestToolMain.BasePage
    {

        public MainPage()
        {
            this.InitializeComponent();
            
        }

        private SPMCWZSPACmd cmd=new SPMCWZSPACmd();

        private void ReadAddressBtn_Click(object sender, RoutedEventArgs e)
        {
            byte[] command=cmd.GetReadAddressCmd(1);
            SendData(command);
        }

        private void WriteAddressBtn_Click(object sender, RoutedEventArgs e)
        {
            // Non-numeric or negative text fails the parse and shows the message instead of
            // sending anything.
            if (uint.TryParse(txtLocalAdress.Text, out uint localAdress))
            {

                byte[] command = cmd.GetWriteAddressCmd(localAdress, 0,1);

                SendData(command);

            }
            else
            {
                MessageBox.Show("请输入有效的数字！(0 - 255)");
            }
        }

        private void ReadStateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (uint.TryParse(txtLocalAdress.Text, out uint localAdress))
            {

                byte[] command = cmd.GetReadStateCmd(localAdress);

                SendData(command);

            }
            else
            {
                MessageBox.Show("请输入有效的数字！(0 - 255)");
            }
        }

        private void WriteStateBtn_Click(object sender, RoutedEventArgs e)
        {

            // The address is checked first, so a bad address and a bad state together report only
            // the address. Focus moves to whichever box failed.
            if (!uint.TryParse(txtLocalAdress.Text, out uint localAdress))
            {

                MessageBox.Show("请输入有效的数字！(0 - 255)");
                txtLocalAdress.Focus();
            }
            else if (!uint.TryParse(txtState.Text, out uint state))
            {

                MessageBox.Show("请输入有效的数字！(0 - 255)");
                txtState.Focus();
            }
            else
            {

                byte[] command = cmd.GetWriteStateCmd(localAdress,state);

                SendData(command);

            }
        }

        /// <summary>
        /// All three transports feed the same ReceiveData, so a reply is handled the same way
        /// whichever link it came in on.
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            this.ReceiveData(bytes);
        }
         
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            this.ReceiveData(bytes);
        }

        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            this.ReceiveData(bytes);
        }

        /// <summary>
        /// Reports PRODUCT_CODE truncated to a byte.
        /// </summary>
        public override byte GetProductCode()
        {
            return (byte)this.cmd.PRODUCT_CODE;
        }

        void SendData(byte[] data)
        {
            // The null-conditional calls skip a serial port or TCP client that is not set up.
            // TcpServerSendData is called every time.
            App.SerialPortHelper?.SendData(data);
            App.TcpHelper?.SendDataSync(data);
            App.TcpServerSendData(data);
        }

        void ReceiveData(byte[] bytes)
        {
            // 验证数据正确性，不正确则直接返回
            var verifyResult = this.cmd.CheckReceiceData(bytes);
            // No expected code is passed, so any function byte that passes the checks reaches the
            // switch. A code matching none of the four cases is dropped without a log entry.
            if (verifyResult["DataCorrect"] == "true")
            {
                var funcAction = bytes[2];
                switch (funcAction)
                {
                    case SPMCWZSPACmd.ACTION_READ_ADDRESS:
                        //解析数据
                        App.AddSystemLog(LogLevelEnum.普通, $"读取地址成功！");
                        // HandleReadAddress checks the frame again, this time against
                        // ACTION_READ_ADDRESS, before it reads data[3].
                        this.HandleReadAddress(bytes);
                        break;
                    case SPMCWZSPACmd.ACTION_READ_STATE:
                        //解析数据
                        App.AddSystemLog(LogLevelEnum.普通, $"读取状态成功！");
                        this.HandleReadState(bytes);
                        break;
                    // Write acknowledgements are only logged and carry no value back to the page.
                    case SPMCWZSPACmd.ACTION_WRITE_ADDRESS:
                        App.AddSystemLog(LogLevelEnum.普通, $"写地址成功！");
                        break;
                    case SPMCWZSPACmd.ACTION_WRITE_STATE:
                        App.AddSystemLog(LogLevelEnum.普通, $"写状态成功！");
                        break;
                }
            }
            else
            {
                // Invalid frames log the first failed check's reason, for example a checksum
                // mismatch that shows both sums.
                App.AddSystemLog(LogLevelEnum.普通, verifyResult["DataNotCorrectReason"]);
            }
        }

        void HandleReadState(byte[] bytes)
        {
            string stateKey = "stateKey";
            var dic=cmd.HandleReadStateResponse(bytes,stateKey);
            if (dic != null)
            {
                // BeginInvoke queues the text-box update on the page's dispatcher thread without
                // blocking the receive callback. The dictionary is captured by the lambda.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    txtState.Text=dic[stateKey].ToString();
                }));
                
            }
        }
        void HandleReadAddress(byte[] bytes)
        {
            string localAddressKey = "localAddressKey";
            var dic = cmd.HandleReadAddressResponse(bytes, localAddressKey);
            if (dic != null)
            {
                // As in HandleReadState, the update is queued on the dispatcher, and nothing
                // happens when the reply fails validation and the handler returns null.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    txtLocalAdress.Text=dic[localAddressKey].ToString();
                }));
                
            }
        }
    }
}
