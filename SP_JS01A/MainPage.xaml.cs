/*
 * A WPF page that reads and writes the settings of a product-0x0D device. Button handlers validate
 * the input, build a frame with SPJS01ACmd and pass it to SendData, which sends it on every open
 * link. Replies from the serial port, TCP client or TCP server all go to OnDataReceive. It
 * validates each frame and routes it by the action byte at offset 6 (and, for 0x50, by the
 * selector at offset 9) to a handler. That handler decodes the frame and updates controls through
 * the UI dispatcher. The constructor builds the RF band and channel lists that feed the band and
 * channel combo boxes.
 */
using System;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TestToolMain;
using CommandHelper;
using System.Collections.Generic;
using static SP_JS01A.MoData;

namespace SP_JS01A
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : BasePage
    {
        private SPJS01ACmd cmd;
        /// <summary>
        /// Three RF bands built in the constructor. cbRFVersion_SelectionChanged looks bands up
        /// here by xh to fill cmbChannel.
        /// </summary>
        List<WuxianVersion> WuxianVersionList;
        public MainPage()
        {
            cmd = new SPJS01ACmd();
            // InitializeComponent must run before cbRFVersion and the other named controls are
            // used below, because it creates them.
            InitializeComponent();
            WuxianVersionList = new List<WuxianVersion>();
            double minNum = 427.5;
            for (int i = 0; i < 3; i++)
            {
                WuxianVersion mode = new WuxianVersion();
                mode.xh = i + 1;
                // Each band is 3.5 MHz wide with a 0.5 MHz gap between bands. The starts for i =
                // 0, 1, 2 are 427.5, 431.5 and 435.5.
                double num = minNum + ((i * 3.5) + (i * 0.5));
                // The upper edge is the start plus 3.5. For i = 1 this gives "431.5M-435M".
                mode.xhName = num.ToString() + "M" + "-" + (minNum + (((i + 1) * 3.5) + (i * 0.5))).ToString() + "M";
                mode.WuxianXinList = new List<WuxianXin>();
                for (int j = 0; j <= 7; j++)
                {
                    WuxianXin mode1 = new WuxianXin();
                    mode1.xh = j;
                    // Eight channels, 0 through 7, spaced 0.5 MHz from the band start. For
                    // example, band 1, channel 7 is 427.5 + 3.5, labelled "(7)431MHz".
                    mode1.xhName = "(" + j.ToString() + ")" + (num + ((double)j * 0.5)).ToString() + "MHz";
                    mode.WuxianXinList.Add(mode1);
                }
                WuxianVersionList.Add(mode);
            }
            cbRFVersion.ItemsSource = WuxianVersionList;
            // Selecting a band here lets cbRFVersion_SelectionChanged fill the channel list before
            // the user touches it.
            cbRFVersion.SelectedValue = 2;
        }

        public override byte GetProductCode()
        {
            // Must stay equal to the product byte SPJS01ACmd writes at offset 5.
            return (byte)0x0D;
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // All three transports feed the same OnDataReceive, so a reply is handled the same way
            // whichever link delivered it. The TCP server's endpoint is ignored.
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

        private void ReadCountParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // Read requests carry no values. The reply is not paired with this send: it arrives
            // later through OnDataReceive and is routed by its action byte.
            byte[] redata = cmd.GetReadCountParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);

            SendData(redata);
        }

        private void WriteCountParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!uint.TryParse(txtStep.Text, out uint StepValue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的步长!");
                return;
            }
            if (!float.TryParse(txtDelayTime.Text, out float DelayTimevalue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的延时时间!");
                return;
            }
            if (!float.TryParse(txtCloseTime.Text, out float CloseTimeValue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的闭合时间!");
                return;
            }
            // Times are sent as rounded hundredths: typing 1.5 sends 150, which
            // HandleReadCountParamResponse turns back into 1.5.
            byte[] redata = cmd.GetWriteCountParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, StepValue, (uint)Math.Round(DelayTimevalue * 100), (uint)Math.Round(CloseTimeValue * 100));

            SendData(redata);
        }

        private void HandleReadCountParam(byte[] bytes)
        {
            string StepKey = "StepKey";
            string DelayTimeKey = "DelayTimeKey";
            string ClostTimeKey = "ClostTimeKey";
            Dictionary<string, float> result = cmd.HandleReadCountParamResponse(bytes, StepKey, DelayTimeKey, ClostTimeKey);
            // Receive callbacks may run off the UI thread, so control updates are run on it
            // through the dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                txtStep.Text = (result[StepKey]).ToString();
                txtDelayTime.Text = result[DelayTimeKey].ToString();
                txtCloseTime.Text = result[ClostTimeKey].ToString();
            }));
        }


        private void ReadDirectionValueBtn_Click(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetReadDirectionValueCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);

            SendData(redata);
        }

        private void WriteDirectionValueBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!uint.TryParse(txtInValue.Text, out uint InValue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的进方向计数值!");
                return;
            }
            if (!uint.TryParse(txtOutValue.Text, out uint OutValue))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的出方向计数值!");
                return;
            }
            // The third argument, 1, is the Serial value that the command's documentation
            // describes as the unit itself.
            byte[] redata = cmd.GetWriteDirectionValueCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, 1, InValue, OutValue);

            SendData(redata);
        }

        private void HandleDirectionValue(byte[] bytes)
        {
            string InValueKey = "InValueKey";
            string OutValueKey = "OutValueKey";
            Dictionary<string, uint> result = cmd.HandleReadDirectionValueResponse(bytes, InValueKey, OutValueKey);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                txtInValue.Text = (result[InValueKey]).ToString();
                txtOutValue.Text = result[OutValueKey].ToString();
            }
            ));
        }

        private void ReadReactionStatusBtn_Click(object sender, RoutedEventArgs e)
        {
            // Asks for the reaction status with the same Serial value, 1, that the direction-value
            // write uses.
            byte[] redata = cmd.GetReadReactionStatusCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, 1);

            SendData(redata);
        }

        private void HandleReactionStatus(byte[] bytes)
        {
            string ReactionStatusKey = "ReactionStatusKey";
            Dictionary<string, uint> result = cmd.HandleReadReactionStatusResponse(bytes, ReactionStatusKey);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The raw status byte becomes the combo index, so the list's item order must
                // follow the device's status numbering.
                cmbReactionStatus.SelectedIndex = (int)result[ReactionStatusKey];
            }));
        }

        private void ReadDeviceParamBtn_Click(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);

            SendData(redata);
        }

        private void HandleDistance(byte[] bytes)
        {
            string DistanceKey = "DistanceKey";
            Dictionary<string, uint> result = cmd.HandleReadDeviceParamResponse(bytes, DistanceKey);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Read and write both use SelectedIndex as the distance value, so the order of
                // items in cmbDistance defines what each choice means.
                cmbDistance.SelectedIndex = (int)result[DistanceKey];
            }));
        }

        private void WriteDeviceParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen; that case is rejected before the cast to
            // uint.
            if(cmbDistance.SelectedIndex < 0)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请选择距离设置!");
                return;
            }
            byte[] redata = cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)cmbDistance.SelectedIndex);

            SendData(redata);
          
        }

        public void SendData(byte[] redata)
        {
            // Sends on every link that exists: the serial and TCP-client helpers are skipped when
            // null, and TcpServerSendData is always called.
            App.SerialPortHelper?.SendData(redata);
            App.TcpHelper?.SendDataSync(redata);
            App.TcpServerSendData(redata);
        }

        private void OnDataReceive(byte[] bytes)
        {
            // No expected action is passed here; the action is chosen from byte 6 below, and the
            // Handle method then checks the frame again with the expected action.
            Dictionary<string, string> checkResult = cmd.CheckReceiceData(bytes);
            if (checkResult["DataCorrect"] == "true")
            {
                byte AcationNum = bytes[6];
                switch (AcationNum)
                {
                    case SPJS01ACmd.ACTION_READ_COUNT_PARAM:
                        HandleReadCountParam(bytes);
                        break;
                    case SPJS01ACmd.ACTION_WRITE_COUNT_PARAM:
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "写计数参数成功！");
                        break;
                    case SPJS01ACmd.ACTION_READ_DIRECTION_VALUE:
                        HandleDirectionValue(bytes);
                        break;
                    case SPJS01ACmd.ACTION_WRITE_DIRECTION_VALUE:
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "写带方向计数值成功！");
                        break;
                    case SPJS01ACmd.ACTION_READ_DEVICE_PARAM:
                        // Action 0x50 serves both distance and RF reads. The selector byte at
                        // index 9 (01 or 07) decides which decoder runs.
                        uint Type = (uint)bytes[9];
                        if (Type == 0x01)
                        { 
                            HandleDistance(bytes);
                        }else if(Type == 0x07)
                        {
                            HandleDeviceWiFi(bytes);
                        }
                        else
                        {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "读取设备参数失败！");

                        }
                        break;
                    case SPJS01ACmd.ACTION_WRITE_DEVICE_PARAM:
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "写带设备参数成功！");
                        break;
                    case SPJS01ACmd.ACTION_READ_REACTION_STATUS:
                        HandleReactionStatus(bytes);
                        break;
                    // Any valid frame whose action byte matches no case ends up here, including
                    // the RF write reply's shared 0x70.
                    default:
                        App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "未找到相关产品");
                        break;
                }
            }
            else
            {
                App.AddSerialPortLog(LogEntity.LogLevelEnum.Warning, checkResult["DataNotCorrectReason"]);
                // Frames that fail the check are also shown as text decoded with GB2312, which
                // makes plain-text device output readable in the log.
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, Encoding.GetEncoding("gb2312").GetString(bytes));
            }
        }

        private void ReadDeviceWiFiParamBtn_Click(object sender, RoutedEventArgs e)
        {
            byte[] redata = cmd.GetReadDeviceWiFiParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);

            SendData(redata);
        }

        private void WriteDeviceWiFiParamBtn_Click(object sender, RoutedEventArgs e)
        {
            if (cmbSwitch.SelectedIndex < 0)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请选择RF无线开关!");
                return;
            }
            // The channel comes from the selected channel's value. It must be 0-7, matching the
            // eight entries each band offers.
            if (!uint.TryParse(cmbChannel.SelectedValue.ToString(), out uint Channel))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的RF信道格式!");
                return;
            }
            if (Channel < 0 || Channel > 7)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的RF信道范围!");
                return;
            }
            // With no power selected, SelectedIndex is -1. Its text "-1" fails uint.TryParse, so
            // the format warning is logged.
            if (!uint.TryParse(cmbPower.SelectedIndex.ToString(), out uint Power))
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的RF功率格式!");
                return;
            }
            if (Power < 0 || Power > 7)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warning, "请输入正确的RF功率范围!");
                return;
            }
            byte[] redata = cmd.GetWriteDeviceWiFiParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress,
                (uint)cmbSwitch.SelectedIndex,
                Channel,
                Power);

            SendData(redata);

        }


        private void HandleDeviceWiFi(byte[] bytes)
        {
            string SwitchKey = "SwitchKey";
            string ChannelKey = "ChannelKey";
            string PowerKey = "PowerKey";
            Dictionary<string, uint> result = cmd.HandleReadDeviceWiFiParamResponse(bytes, SwitchKey, ChannelKey, PowerKey);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                cmbSwitch.SelectedIndex = (int)result[SwitchKey];
                // The channel is restored by value, while switch and power are restored by index.
                cmbChannel.SelectedValue = result[ChannelKey];
                cmbPower.SelectedIndex = (int)result[PowerKey];

            }));
        }

        private void cbRFVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem can be null while the selection is cleared, so the handler stops early.
            if (cbRFVersion.SelectedItem == null) return;
            WuxianVersion _WuxianVersion = cbRFVersion.SelectedItem as WuxianVersion;
            int value = _WuxianVersion.xh;
            // Replaces the channel list with the eight channels of the band whose xh matches the
            // selection.
            cmbChannel.ItemsSource = WuxianVersionList.Find(item => item.xh == value).WuxianXinList;
            // Resets the channel choice to value 0 whenever the band changes.
            cmbChannel.SelectedValue = 0;
        }
    }

    /// <summary>
    /// Holds the RF list item types. MainPage imports it with using static, so the nested names
    /// need no prefix.
    /// </summary>
    public class MoData
    {
        public class RFClass
        {
            public int value { get; set; }

            public int name { get; set; }
        }

        /// <summary>
        /// One channel entry: xh is the 0-7 channel number and xhName its frequency label.
        /// </summary>
        public class WuxianXin
        {
            public int xh { get; set; }
            public string xhName { get; set; }
        }
        /// <summary>
        /// One RF band: xh runs 1-3, xhName is its frequency range, and WuxianXinList holds its
        /// eight channels.
        /// </summary>
        public class WuxianVersion
        {
            public int xh { get; set; }
            public string xhName { get; set; }
            public List<WuxianXin> WuxianXinList { get; set; }
        }
    }
}
