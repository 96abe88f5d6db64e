/*
 * Drives a test page for the device: button handlers build frames with SPMPT2RS485Cmd and push
 * each one through every connected channel. Whatever arrives on the TCP client, TCP server or
 * serial port is funnelled into ReceiveByte. ReceiveByte validates the frame and switches on the
 * function code at index 6. It then either logs a success message or hands the frame to a handler
 * that decodes it and writes the values into text boxes on the UI thread. The single cmd instance
 * supplies both the frame builders and the product code reported to the base page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommandHelper;
using System.Text;

namespace SP_MPT2RS485
{    /// <summary>
     /// MainPage1.xaml 的交互逻辑
     /// </summary>
    public partial class MainPage1 : TestToolMain.BasePage
    {
        /// <summary>
        /// Shared by the send and receive paths; it holds no state besides PRODUCT_CODE.
        /// </summary>
        SPMPT2RS485Cmd cmd = new SPMPT2RS485Cmd();

        public MainPage1()
        {
            InitializeComponent();
        }



        #region 重写取得数据的方法
        //下面三个接口分别用于实现三种不同方式的通讯
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }
        /// <summary>
        /// The sender's endpoint is ignored, so replies from any TCP client are handled alike.
        /// </summary>
        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes)
        {
            ReceiveByte(bytes);
        }
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }
        #endregion

        #region 重写获取产品代号的方法
        /// <summary>
        /// 获取产品代号
        /// </summary>
        /// <returns></returns>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        #endregion

        #region 下面实现数据的处理逻辑

        /// <summary>
        /// 处理接收到的字节数据的通用方法, 这些数据主要来自串口
        /// </summary>
        /// <param name="bytes"></param>
        void ReceiveByte(byte[] bytes)
        {
            // No expected function code is passed, so any valid frame is accepted and the switch
            // below picks the handler.
            var Result = cmd.CheckReceiceData(bytes);
            if (Result["DataCorrect"] == "true")
            {
                byte functionCode = bytes[6]; //功能码
                // Index 9 is the first data byte; for AD replies it is the channel number that
                // chooses the text box.
                byte number = bytes[9];
                switch (functionCode)
                {
                    case SPMPT2RS485Cmd.ACTION_WRITE_DEVICE_RESET:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.INFO, "写设备复位成功");
                        break;
                    // A link request goes out as 0x3F, but success is recognised from the 0x21
                    // reply code. Function codes missing from this switch, such as 0x54 or 0x74,
                    // are dropped without a log.
                    case SPMPT2RS485Cmd.ACTION_RESPONSE_DEVICE_LINK:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.INFO, "写设备联机成功");
                        break;
                    case SPMPT2RS485Cmd.ACTION_READ_DEVICE_INFO:
                        HandleReadDeviceInfoResponse(bytes);
                        break;
                    case SPMPT2RS485Cmd.ACTION_READ_TH_VALUE:
                        HandleReadTHValueResponse(bytes);
                        break;
                    case SPMPT2RS485Cmd.ACTION_READ_AD_VALUE:
                        HandleReadADValueResponse(bytes, number);
                        break;
                    case SPMPT2RS485Cmd.ACTION_WRITE_AD_CORRECT:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.INFO, "AD校准成功");
                        break;
                }
            }
            else
            {
                // A rejected frame logs the reason to the serial log and its raw bytes, decoded as
                // GB2312 text, to the system log.
                TestToolMain.App.AddSerialPortLog(TestToolMain.LogEntity.LogLevelEnum.INFO, Result["DataNotCorrectReason"]);
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.INFO, Encoding.GetEncoding("gb2312")
                    .GetString(bytes));
            }
        }
        /// <summary>
        /// 处理读取AD数值
        /// </summary>
        /// <param name="bytes"></param>
        void HandleReadADValueResponse(byte[] bytes, byte number)
        {
            var ADValueKey = "ADValue";
            var ADValueKey2 = "ADValue2";
            var Result = cmd.HandleReadADValueResponse(bytes, ADValueKey, ADValueKey2);
            if (Result!=null)
            {
                // Dispatcher.Invoke runs the update on the UI thread, which WPF requires for
                // touching controls, whichever thread the receive callback ran on.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    switch (number)
                    {
                        case 0x01:
                            // Raw values are in tenths, so 253 shows as 25.3.
                            AD1Tb.Text = (Result[ADValueKey] / 10f).ToString();
                            break;
                        case 0x02:
                            AD2Tb.Text = (Result[ADValueKey] / 10f).ToString();
                            break;
                        case 0x03:
                            AD3Tb.Text = (Result[ADValueKey] / 10f).ToString();
                            break;
                        case 0x04:
                            AD4Tb.Text = (Result[ADValueKey] / 10f).ToString();
                            break;
                        case 0x05:
                            // The second value for channels 5 and 6 is raised by 1 before scaling,
                            // so raw 99 shows as 10. A channel number outside 1-6 updates nothing.
                            AD5Tb.Text = (Result[ADValueKey] / 10f).ToString() +"，"+ ((Result[ADValueKey2]+1) / 10f).ToString();
                            break;
                        case 0x06:
                            AD6Tb.Text = (Result[ADValueKey] / 10f).ToString() + "，" + ((Result[ADValueKey2] +1) / 10f).ToString();
                            break;

                    }
                }));
            }
        }
        /// <summary>
        /// 处理读取固定信息的响应数据
        /// </summary>
        /// <param name="bytes"></param>
        void HandleReadDeviceInfoResponse(byte[] bytes)
        {
            var DeviceInfoKey = "DeviceInfo";
            var Result = cmd.HandleReadDeviceInfoResponse(bytes, DeviceInfoKey);
            if (Result != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        // The decoded device text is shown after a fixed version-number label.
                        DeviceInfoTb.Text = $"版本号：" +
                                            Result[DeviceInfoKey].ToString();
                    }));

            }
        }
        /// <summary>
        /// 处理读取温湿度的响应数据
        /// </summary>
        /// <param name="bytes"></param>
        void HandleReadTHValueResponse(byte[] bytes)
        {
            var TempKey = "Temp";
            var TempKey2 = "Temp2";
            var HumiKey = "Humi";
            var Result = cmd.HandleReadTHValueResponse(bytes, TempKey, HumiKey, TempKey2);
            if (Result != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        SHT1TTb.Text = (Result[TempKey] / 10f).ToString();
                        SHT1HTb.Text = (Result[HumiKey] / 10f).ToString();
                        // When the reply reported fewer than three readings, Temp2 is 0 and this
                        // box shows 0.
                        B20TTb.Text = (Result[TempKey2] / 10f).ToString();
                    }));
            }
        }
        #endregion

        #region 发送数据, 通过三种不同的方式发送
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="redata"></param>
        public void SendData(byte[] redata)
        {
            // The same frame goes out on each channel in turn: serial and TCP client only when
            // their helpers exist, and the TCP server unconditionally.
            TestToolMain.App.SerialPortHelper?.SendData(redata);
            TestToolMain.App.TcpHelper?.SendDataSync(redata);
            TestToolMain.App.TcpServerSendData(redata);
        }
        #endregion

        #region 各按钮处理逻辑
        /// <summary>
        /// 发送复位命令到串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The configured device address is passed as the target and 1 as the local address,
            // the same pair every button uses.
            var data = cmd.GetWriteDeviceResetCmd(TestToolMain.App.DeviceLocalAddress, 1);
            SendData(data);
        }
        /// <summary>
        /// 发送联机命令到串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var data = cmd.GetWriteDeviceOnlineCmd(TestToolMain.App.DeviceLocalAddress, 1);
            SendData(data);
        }
        /// <summary>
        /// 发送读取固定信息命令到串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceInfoBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var data = cmd.GetReadDeviceInfoCmd(TestToolMain.App.DeviceLocalAddress, 1, 1);
            SendData(data);
        }
        /// <summary>
        /// 发送读取温湿度命令到串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void THBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Requests 3 readings, the count for which the response handler also reads the second
            // temperature.
            var data = cmd.GetReadTHValueCmd(TestToolMain.App.DeviceLocalAddress, 1, 3);
            SendData(data);
        }

        /// <summary>
        /// 发送读取&显示AD
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReadADValue_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs on a worker task so the 200 ms pauses between the six channel requests do not
            // block the UI thread. Each reply is matched to its channel by the number at index 9,
            // not by send order.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                for (uint i = 1; i <= 6; i++)
                {
                    var data = cmd.GetReadADValueCmd(TestToolMain.App.DeviceLocalAddress, 1, i);
                    SendData(data);
                    System.Threading.Thread.Sleep(200);
                }
            });
        }

        private void BtnAdCorrect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var btn = (sender as Button);
            // The channel comes from the clicked button's Tag, so each calibration button must
            // carry a numeric Tag or uint.Parse throws. Values above 255 are cut to their low byte
            // by GetWriteADCmd.
            var index = uint.Parse(btn.Tag.ToString());
            var data = cmd.GetWriteADCmd(TestToolMain.App.DeviceLocalAddress, 1, index);
            SendData(data);
        }
        #endregion





    }
}
