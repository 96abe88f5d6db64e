/*
 * Provides a WPF device-configuration page that sends request frames to a device and shows the
 * device's replies in its controls. Button handlers validate the input, build a frame through the
 * shared command helper and hand the same bytes to the serial helper, the TCP client and the TCP
 * server. Replies from all three links go into OnDataReceive. It uses byte 5 to choose which frame
 * check to run, then branches on the function code (byte 6) and the command code (byte 9), and
 * updates controls and the system log on the UI thread. App.DeviceLocalAddress and
 * App.DeviceTargetAddress are shared state: only the read-address reply fills them, and most
 * requests are addressed with them. The WirelessMode field must be 1 before the RF433 channel can
 * be written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using CommandHelper;
using TestToolMain;

namespace SP_SBJD02C
{
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// This single helper instance builds every outgoing frame on the page and parses every
        /// incoming reply, so the request handlers and OnDataReceive depend on the same frame
        /// layout.
        /// </summary>
        private CommandHelper.SPSBJD02CCmd cmd = new CommandHelper.SPSBJD02CCmd();
        /// <summary>
        /// Holds the last wireless mode this page knows about, and starts at -1, meaning none is
        /// known. A read-wireless-mode reply sets it, and so does sending a write-wireless-mode
        /// request. Write_RF433_Channel refuses to send unless it equals 1, so the RF433 channel
        /// cannot be written until the mode has been read back or written as 1 during this page's
        /// life.
        /// </summary>
        private int WirelessMode = -1;

        /// <summary>
        /// Display texts for the resistance state codes in the device status reply. The code from
        /// the reply is used directly as an index into this list, so the order of the Add calls in
        /// the constructor decides which text each code shows.
        /// </summary>
        private List<string> RESStateList = new List<string>();
        /// <summary>
        /// Display texts for the leakage-voltage state codes in the status reply, indexed the same
        /// way as RESStateList; this list has four entries, so only codes 0 to 3 show text.
        /// </summary>
        private List<string> LeakageVoltageStateList = new List<string>();
        public MainPage()
        {
            InitializeComponent();
            // BreakTime is set only when a serial helper exists, so creating the page without a
            // serial connection does not dereference null.
            if (App.SerialPortHelper != null)
                App.SerialPortHelper.BreakTime = 30;
            // Index 0 is the normal state, 1 device disconnected, 2 ground wire disconnected, 3
            // resistance above the upper alarm limit and 4 channel off; for example, a status code
            // of 2 shows the ground-wire-disconnected text.
            this.RESStateList.Add("正常");
            this.RESStateList.Add("设备断开");
            this.RESStateList.Add("地线断开");
            this.RESStateList.Add("阻值超过上限报警");
            this.RESStateList.Add("通道关闭");

            // Index 0 is normal, 1 DC leakage voltage above its threshold, 2 AC leakage voltage
            // above its threshold and 3 channel off.
            this.LeakageVoltageStateList.Add("正常");
            this.LeakageVoltageStateList.Add("设备直流漏电压超过阀值报警");
            this.LeakageVoltageStateList.Add("设备交流漏电压超过阀值报警");
            this.LeakageVoltageStateList.Add("通道关闭");
        }
        #region IPage
        /// <summary>
        /// All three receive callbacks call the same parser, so a reply is handled identically
        /// whichever link delivered it.
        /// </summary>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// The endpoint is ignored: a frame from any connected TCP client is handled as if it came
        /// from the device.
        /// </summary>
        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes)
        {
            OnDataReceive(bytes);
        }

        /// <summary>
        /// Reports the product code held by the command helper instead of a value stored on the
        /// page.
        /// </summary>
        public override byte GetProductCode()
        {
            return this.cmd.PRODUCT_CODE;
        }

        public override void OnPageHide()
        {

        }

        public override void OnPageShow()
        {
        }
        #endregion

        /// <summary>
        /// Validates and dispatches one received frame. It runs a frame check, then switches on the
        /// function code and the command code, and for recognised replies it parses values through
        /// the command helper, writes them into controls and logs a success message. Frames that
        /// fail the check are logged as errors. Unrecognised function or command codes are dropped
        /// with no log.
        /// </summary>
        private void OnDataReceive(byte[] bytes)
        {
            // Frames shorter than six bytes are discarded silently, which also guarantees that
            // bytes[5] exists for the next test.
            if (bytes == null || bytes.Length < 6)
                return;

            // Byte 5 picks the frame family. Any value other than 12 is checked with
            // CRC_Check_ReceiceData and handled as an RS485 reply. A value of 12 goes to the Lora
            // branch, which uses CheckReceiceData instead and reads a status byte at index 10.
            if (bytes[5] != 12)
            {//485
                // The check result is a string dictionary: only the exact string "true" under
                // DataCorrect counts as valid, and DataNotCorrectReason is read only in the
                // failure branch.
                Dictionary<string, string> checkrs = this.cmd.CRC_Check_ReceiceData(bytes);
                if (checkrs["DataCorrect"] == "true")
                {
                    // The function code at byte 6 selects the reply family, and the command code
                    // at byte 9 selects the item inside that family; both are read only after the
                    // frame passed its check.
                    byte funCode = bytes[6];
                    byte cmdCode = bytes[9];

                    switch (funCode)
                    {
                        // The address reply is parsed only when the command code is 0; any other
                        // command code under this function code is dropped without a log.
                        case 65:
                            {
                                if (cmdCode == 0)
                                {
                                    // Dispatcher.Invoke runs the update synchronously on the UI
                                    // thread, which WPF requires for touching controls, and the
                                    // receiving thread waits until the update finishes.
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        List<string> keys = new List<string>() { "k1", "k2" };
                                        // The helper returns the two addresses under the keys it
                                        // was given: k1 is the target address and k2 is the local
                                        // address.
                                        Dictionary<string, uint> res = this.cmd.HandleReadDeviceAddressResponse(bytes, keys);
                                        this.txtDeviceTargetAddress.Text = res["k1"].ToString();
                                        this.txtDeviceLocalAddress.Text = res["k2"].ToString();
                                        // Storing the addresses in App is what makes later
                                        // requests reach this device. Every builder except the two
                                        // address commands takes App.DeviceLocalAddress and
                                        // App.DeviceTargetAddress, and this is the only place on
                                        // the page that sets them.
                                        App.DeviceTargetAddress = res["k1"];
                                        App.DeviceLocalAddress = res["k2"];
                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读地址成功！");
                                    }));
                                }
                                break;
                            }
                        // The write-address acknowledgement only logs. The App addresses are not
                        // changed here, so after new addresses are written, later requests still
                        // use the old values until the address is read again.
                        case 97:
                            {
                                if (cmdCode == 0)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写地址成功！");
                                    }));
                                }
                                break;
                            }
                        case 67:
                            {
                                // Besides command code 3, byte 5 must equal 10; the same frame
                                // with any other byte 5 value is ignored.
                                if (cmdCode == 3 && bytes[5] == 10)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        // Fifteen values arrive as three groups of five, one group
                                        // per channel, in this order: resistance state,
                                        // resistance, leakage state, DC leakage voltage, AC
                                        // leakage voltage. k1–k5 fill channel 1, k6–k10 channel 2
                                        // and k11–k15 channel 3.
                                        List<string> keys = new List<string>() { "k1", "k2", "k3", "k4", "k5", "k6", "k7", "k8", "k9", "k10", "k11", "k12", "k13", "k14", "k15" };
                                        Dictionary<string, float> res = this.cmd.HandleReadDeviceStatusResponse(bytes, keys);
                                        // If the parse yields fewer than 15 entries, every status
                                        // control keeps its old text and nothing is logged.
                                        if (res.Count >= 15)
                                        {
                                            // The state value is a float that is truncated to int
                                            // and used as a list index, and a code past the end of
                                            // the list shows empty text. For example, k1 = 3.0
                                            // shows the over-upper-limit text, while k1 = 7 shows
                                            // nothing.
                                            this.RESState1.Text = ((int)res["k1"]) < this.RESStateList.Count ? this.RESStateList[(int)res["k1"]] : "";
                                            this.RES1.Text = res["k2"].ToString();
                                            // Leakage states use the four-entry list, so here a
                                            // code of 4 already gives empty text even though 4 is
                                            // valid for the resistance list.
                                            this.LeakageVoltageState1.Text = ((int)res["k3"]) < this.LeakageVoltageStateList.Count ? this.LeakageVoltageStateList[(int)res["k3"]] : "";
                                            this.DCLeakageVoltage1.Text = res["k4"].ToString();
                                            this.ACLeakageVoltage1.Text = res["k5"].ToString();
                                            this.RESState2.Text = ((int)res["k6"]) < this.RESStateList.Count ? this.RESStateList[(int)res["k6"]] : "";
                                            this.RES2.Text = res["k7"].ToString();
                                            this.LeakageVoltageState2.Text = ((int)res["k8"]) < this.LeakageVoltageStateList.Count ? this.LeakageVoltageStateList[(int)res["k8"]] : "";
                                            this.DCLeakageVoltage2.Text = res["k9"].ToString();
                                            this.ACLeakageVoltage2.Text = res["k10"].ToString();
                                            this.RESState3.Text = ((int)res["k11"]) < this.RESStateList.Count ? this.RESStateList[(int)res["k11"]] : "";
                                            this.RES3.Text = res["k12"].ToString();
                                            this.LeakageVoltageState3.Text = ((int)res["k13"]) < this.LeakageVoltageStateList.Count ? this.LeakageVoltageStateList[(int)res["k13"]] : "";
                                            this.DCLeakageVoltage3.Text = res["k14"].ToString();
                                            this.ACLeakageVoltage3.Text = res["k15"].ToString();
                                            App.AddSystemLog(LogEntity.LogLevelEnum.Information, "查询设备工作状态成功！");
                                        }
                                    }));
                                }
                                break;
                            }
                        // This function code carries the replies to read requests. Command codes 1
                        // to 5 map to wireless mode, RF433 channel, device parameters, channel
                        // switches and RS485 settings, and each case also requires byte 5 to equal
                        // 10.
                        case 80:
                            {
                                switch (cmdCode)
                                {
                                    case 1:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                               {
                                                   // The mode value is used both as the stored
                                                   // WirelessMode and as the combo box index. If
                                                   // setting SelectedIndex changes the selection, WPF
                                                   // raises SelectionChanged, so the RF433 and Lora
                                                   // panels are shown or hidden to match the device's
                                                   // mode.
                                                   Dictionary<string, uint> res = this.cmd.HandleReadWrilessResponse(bytes, "k");
                                                   WirelessMode = (int)res["k"];
                                                   WirelessCB.SelectedIndex = (int)res["k"];
                                                   App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读无线模式成功！");
                                               }));
                                            }
                                            break;
                                        }
                                    case 2:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    List<string> keys = new List<string>() { "k1", "k2" };
                                                    // The RF433 reply is parsed with the same two-key
                                                    // helper as the RS485 settings, and only k1 is used,
                                                    // as the RF433Channel index; k2 is discarded.
                                                    Dictionary<string, uint> res = this.cmd.HandleReadRS485ParamResponse(bytes, keys);
                                                    RF433Channel.SelectedIndex = (int)res["k1"];
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读RF433配置参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 3:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    List<string> keys = new List<string>() { "k1", "k2", "k3", "k4", "k5", "k6", "k7", "k8", "k9", "k10", "k11", "k12", "k13", "k14", "k15" };
                                                    // The k1–k15 order is upper alarm, lower alarm,
                                                    // offset, AC leakage alarm and DC leakage alarm for
                                                    // each of channels 1, 2 and 3. This is the same
                                                    // order Write_Device_Config uses when it builds its
                                                    // arguments, so values read back land in the boxes
                                                    // they were written from.
                                                    Dictionary<string, float> res = this.cmd.HandleReadDeviceParamResponse(bytes, keys);
                                                    this.RESAlarmUpper1.Text = res["k1"].ToString();
                                                    this.RESAlarmLow1.Text = res["k2"].ToString();
                                                    this.Offset1.Text = res["k3"].ToString();
                                                    this.ACLeakageAlarm1.Text = res["k4"].ToString();
                                                    this.DCLeakageAlarm1.Text = res["k5"].ToString();
                                                    this.RESAlarmUpper2.Text = res["k6"].ToString();
                                                    this.RESAlarmLow2.Text = res["k7"].ToString();
                                                    this.Offset2.Text = res["k8"].ToString();
                                                    this.ACLeakageAlarm2.Text = res["k9"].ToString();
                                                    this.DCLeakageAlarm2.Text = res["k10"].ToString();
                                                    this.RESAlarmUpper3.Text = res["k11"].ToString();
                                                    this.RESAlarmLow3.Text = res["k12"].ToString();
                                                    this.Offset3.Text = res["k13"].ToString();
                                                    this.ACLeakageAlarm3.Text = res["k14"].ToString();
                                                    this.DCLeakageAlarm3.Text = res["k15"].ToString();
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读设备配置参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 4:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    List<string> keys = new List<string>() { "k1", "k2", "k3", "k4", "k5", "k6" };

                                                    // k1–k3 are the resistance-detection switches for
                                                    // channels 1–3 and k4–k6 the leakage-detection
                                                    // switches. Each value becomes a combo box index,
                                                    // matching the order Write_Device_Chancel sends.
                                                    Dictionary<string, uint> res = this.cmd.HandleReadDeviceChannelResponse(bytes, keys);
                                                    RESSense1.SelectedIndex = (int)res["k1"];
                                                    RESSense2.SelectedIndex = (int)res["k2"];
                                                    RESSense3.SelectedIndex = (int)res["k3"];
                                                    LeakageSense1.SelectedIndex = (int)res["k4"];
                                                    LeakageSense2.SelectedIndex = (int)res["k5"];
                                                    LeakageSense3.SelectedIndex = (int)res["k6"];
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读设备通道开关成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 5:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    List<string> keys = new List<string>() { "k1", "k2" };
                                                    // k1 becomes the baud-rate index and k2 the
                                                    // data-bits index, so the combo box item order must
                                                    // match the device's numbering.
                                                    Dictionary<string, uint> res = this.cmd.HandleReadRS485ParamResponse(bytes, keys);
                                                    BaudRate.SelectedIndex = (int)res["k1"];
                                                    Bits.SelectedIndex = (int)res["k2"];
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读RS485通信参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                        // This function code acknowledges write requests, using the same command
                        // codes 1 to 5 as the read replies. Each case only logs success when byte
                        // 5 equals 10, and no control or field is changed.
                        case 112:
                            {
                                switch (cmdCode)
                                {
                                    case 1:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写无线模式成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 2:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写RF433配置参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 3:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写设备配置参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 4:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写设备通道开关成功！");
                                                }));
                                            }
                                            break;
                                        }
                                    case 5:
                                        {
                                            if (bytes[5] == 10)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写RS485通信参数成功！");
                                                }));
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                        // The version reply is accepted for command code 1 without any byte 5
                        // test. k1 is the software version and k2 the hardware version, both
                        // returned as strings.
                        case 86:
                            {
                                if (cmdCode == 1)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        List<string> keys = new List<string>() { "k1", "k2" };
                                        Dictionary<string, string> res = this.cmd.HandleReadVersionResponse(bytes, keys);
                                        SoftwareVersion.Text = res["k1"].ToString();
                                        HardwareVersion.Text = res["k2"].ToString();
                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读版本号成功！");
                                    }));
                                }
                                break;
                            }
                    }
                }
                else
                {
                    // For a frame that failed its check, the logging depends on length. A frame
                    // longer than 30 bytes is decoded whole as GB2312 text and logged without the
                    // failure reason. A frame of 30 bytes or fewer is logged as hex followed by an
                    // underscore and the reason from the check.
                    if (bytes.Length > 30)
                    {
                        var log_text = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);
                        App.AddSystemLog(LogEntity.LogLevelEnum.Error, log_text);
                    }
                    else
                    {
                        var log_text = CommandHelper.BaseCmd.ByteToHexString(bytes);
                        App.AddSystemLog(LogEntity.LogLevelEnum.Error, log_text + "_" + checkrs["DataNotCorrectReason"]);
                    }
                }
            }
            else
            {//lora
                // Lora frames use CheckReceiceData instead of the CRC check, but the result is
                // read with the same DataCorrect and DataNotCorrectReason keys.
                Dictionary<string, string> checkrs = this.cmd.CheckReceiceData(bytes);
                if (checkrs["DataCorrect"] == "true")
                {
                    byte funCode = bytes[6];
                    byte cmdCode = bytes[9];

                    switch (funCode)
                    {
                        case 80:
                            {
                                switch (cmdCode)
                                {
                                    case 3:
                                        {
                                            // Every Lora case requires byte 5 to equal 12, which
                                            // this branch already guarantees, and then treats byte
                                            // 10 as a status where 0 means success.
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        Dictionary<string, uint> res = this.cmd.HandleReadLoraChannelResponse(bytes, "k");
                                                        LoraChannel.Text = res["k"].ToString();
                                                        // The displayed frequency is 410 plus half the
                                                        // channel number. For example, channel 20 gives 420,
                                                        // and channel 230, the highest that
                                                        // Write_Lora_Channel accepts, gives 525.
                                                        LoraFrequency.Text = ((0.5 * res["k"]) + 410).ToString();
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读lora信道成功！");
                                                    }
                                                    else
                                                    {
                                                        // A nonzero status is logged with its decimal value
                                                        // appended, and the channel and frequency boxes keep
                                                        // their old text.
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读lora信道失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                    case 13:
                                        {
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        List<string> keys = new List<string>() { "k1", "k2" };
                                                        Dictionary<string, uint> res = this.cmd.HandleReadLoraMbpsResponse(bytes, keys);
                                                        // Only k2 is used, as the LoraMbps combo box index;
                                                        // k1 is parsed but not shown.
                                                        LoraMbps.SelectedIndex = (int)res["k2"];
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读lora速率成功！");
                                                    }
                                                    else
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "读lora速率失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                        // This function code acknowledges the Lora-side commands: command code 1
                        // answers Save_Param, 2 the Lora reset, 3 the channel write and 13 the
                        // rate write. The byte 10 status decides between the success and failure
                        // log messages.
                        case 112:
                            {
                                switch (cmdCode)
                                {
                                    case 1:
                                        {
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "保存数据成功！");
                                                    }
                                                    else
                                                    {
                                                        // On failure, the status byte's decimal value is
                                                        // appended to the message so the device's error code
                                                        // is visible in the log.
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "保存数据失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                    case 2:
                                        {
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "lora模块恢复出厂设置成功！");
                                                    }
                                                    else
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "lora模块恢复出厂设置失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                    case 3:
                                        {
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写lora信道成功！");
                                                    }
                                                    else
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写lora信道失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                    case 13:
                                        {
                                            if (bytes[5] == 12)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    if (bytes[10] == 0)
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写lora速率成功！");
                                                    }
                                                    else
                                                    {
                                                        App.AddSystemLog(LogEntity.LogLevelEnum.Information, "写lora速率失败！" + bytes[10].ToString());
                                                    }
                                                }));
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                    }
                }
                else
                {
                    if (bytes.Length > 30)
                    {
                        var log_text = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);
                        App.AddSystemLog(LogEntity.LogLevelEnum.Error, log_text);
                    }
                    else
                    {
                        var log_text = CommandHelper.BaseCmd.ByteToHexString(bytes);
                        App.AddSystemLog(LogEntity.LogLevelEnum.Error, log_text + "_" + checkrs["DataNotCorrectReason"]);
                    }
                }
            }
        }
        #region command
        /// <summary>
        /// Requests the device parameters; the reply is handled under function code 80 with command
        /// code 3, which fills the fifteen alarm and offset boxes.
        /// </summary>
        private void Read_Device_Config(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            // Each existing transport receives the same frame. The null-conditional calls skip
            // absent serial or TCP-client helpers, and TcpServerSendData is called every time
            // without a check.
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        private void Write_Device_Config(object sender, System.Windows.RoutedEventArgs e)
        {
            // isInt is combined with &= across all fifteen parses, so a single box that fails to
            // parse makes the whole write fail. float.TryParse leaves 0 in the variable for any
            // box that fails.
            bool isInt = false;
            float RESAlarmUpper1 = 0;
            isInt = float.TryParse(this.RESAlarmUpper1.Text, out RESAlarmUpper1);
            float RESAlarmLow1 = 0;
            isInt &= float.TryParse(this.RESAlarmLow1.Text, out RESAlarmLow1);
            float Offset1 = 0;
            isInt &= float.TryParse(this.Offset1.Text, out Offset1);
            float ACLeakageAlarm1 = 0;
            isInt &= float.TryParse(this.ACLeakageAlarm1.Text, out ACLeakageAlarm1);
            float DCLeakageAlarm1 = 0;
            isInt &= float.TryParse(this.DCLeakageAlarm1.Text, out DCLeakageAlarm1);
            float RESAlarmUpper2 = 0;
            isInt &= float.TryParse(this.RESAlarmUpper2.Text, out RESAlarmUpper2);
            float RESAlarmLow2 = 0;
            isInt &= float.TryParse(this.RESAlarmLow2.Text, out RESAlarmLow2);
            float Offset2 = 0;
            isInt &= float.TryParse(this.Offset2.Text, out Offset2);
            float ACLeakageAlarm2 = 0;
            isInt &= float.TryParse(this.ACLeakageAlarm2.Text, out ACLeakageAlarm2);
            float DCLeakageAlarm2 = 0;
            isInt &= float.TryParse(this.DCLeakageAlarm2.Text, out DCLeakageAlarm2);
            float RESAlarmUpper3 = 0;
            isInt &= float.TryParse(this.RESAlarmUpper3.Text, out RESAlarmUpper3);
            float RESAlarmLow3 = 0;
            isInt &= float.TryParse(this.RESAlarmLow3.Text, out RESAlarmLow3);
            float Offset3 = 0;
            isInt &= float.TryParse(this.Offset3.Text, out Offset3);
            float ACLeakageAlarm3 = 0;
            isInt &= float.TryParse(this.ACLeakageAlarm3.Text, out ACLeakageAlarm3);
            float DCLeakageAlarm3 = 0;
            isInt &= float.TryParse(this.DCLeakageAlarm3.Text, out DCLeakageAlarm3);
            // The checks run in order and only the first failing one shows its message, and
            // nothing is sent unless every check passes. Resistance limits must be between 0 and
            // 100 and leakage alarms between 0 and 0.5, with both ends allowed. The three offsets
            // are parsed but have no range check here.
            if (!isInt)
            {
                System.Windows.MessageBox.Show("请输入数字");
            }
            else if (RESAlarmUpper1 < 0 || RESAlarmUpper1 > 100)
            {
                System.Windows.MessageBox.Show("通道1电阻报警上限值监控范围（0-100Ω）");
            }
            else if (RESAlarmLow1 < 0 || RESAlarmLow1 > 100)
            {
                System.Windows.MessageBox.Show("通道1电阻报警下限值监控范围（0-100Ω）");
            }
            else if (ACLeakageAlarm1 < 0 || ACLeakageAlarm1 > 0.5)
            {
                System.Windows.MessageBox.Show("通道1交流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (DCLeakageAlarm1 < 0 || DCLeakageAlarm1 > 0.5)
            {
                System.Windows.MessageBox.Show("通道1直流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (RESAlarmUpper2 < 0 || RESAlarmUpper2 > 100)
            {
                System.Windows.MessageBox.Show("通道2电阻报警上限值监控范围（0-100Ω）");
            }
            else if (RESAlarmLow2 < 0 || RESAlarmLow2 > 100)
            {
                System.Windows.MessageBox.Show("通道2电阻报警下限值监控范围（0-100Ω）");
            }
            else if (ACLeakageAlarm2 < 0 || ACLeakageAlarm2 > 0.5)
            {
                System.Windows.MessageBox.Show("通道2交流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (DCLeakageAlarm2 < 0 || DCLeakageAlarm2 > 0.5)
            {
                System.Windows.MessageBox.Show("通道2直流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (RESAlarmUpper3 < 0 || RESAlarmUpper3 > 100)
            {
                // The messages for the third group name the main ground wire, so the third set of
                // boxes is that line, not a third numbered channel.
                System.Windows.MessageBox.Show("主地线电阻报警上限值监控范围（0-100Ω）");
            }
            else if (RESAlarmLow3 < 0 || RESAlarmLow3 > 100)
            {
                System.Windows.MessageBox.Show("主地线电阻报警下限值监控范围（0-100Ω）");
            }
            else if (ACLeakageAlarm3 < 0 || ACLeakageAlarm3 > 0.5)
            {
                System.Windows.MessageBox.Show("主地线交流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (DCLeakageAlarm3 < 0 || DCLeakageAlarm3 > 0.5)
            {
                System.Windows.MessageBox.Show("主地线直流漏电压报警阀值监控范围（0-0.5V）");
            }
            else if (isInt == true)
            {
                // Every value is multiplied by 100, rounded and cast to uint, and the 15 arguments
                // follow the per-channel order used by the read-parameter reply. For example, an
                // upper limit of 12.34 is sent as 1234, and a leakage alarm of 0.05 as 5.
                List<uint> args = new List<uint>();
                args.Add((uint)Math.Round(RESAlarmUpper1 * 100));
                args.Add((uint)Math.Round(RESAlarmLow1 * 100));
                args.Add((uint)Math.Round(Offset1 * 100));
                args.Add((uint)Math.Round(ACLeakageAlarm1 * 100));
                args.Add((uint)Math.Round(DCLeakageAlarm1 * 100));
                args.Add((uint)Math.Round(RESAlarmUpper2 * 100));
                args.Add((uint)Math.Round(RESAlarmLow2 * 100));
                args.Add((uint)Math.Round(Offset2 * 100));
                args.Add((uint)Math.Round(ACLeakageAlarm2 * 100));
                args.Add((uint)Math.Round(DCLeakageAlarm2 * 100));
                args.Add((uint)Math.Round(RESAlarmUpper3 * 100));
                args.Add((uint)Math.Round(RESAlarmLow3 * 100));
                args.Add((uint)Math.Round(Offset3 * 100));
                args.Add((uint)Math.Round(ACLeakageAlarm3 * 100));
                args.Add((uint)Math.Round(DCLeakageAlarm3 * 100));
                // The frame is addressed with the App addresses, so it reaches the device only
                // after those have been set by a read-address reply.
                byte[] sendBytes = this.cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, args);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the channel switches; the reply under function code 80 with command code 4 sets
        /// the six detection combo boxes.
        /// </summary>
        private void Read_Device_Chancel(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadDeviceChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        private void Write_Device_Chancel(object sender, System.Windows.RoutedEventArgs e)
        {
            // A SelectedIndex of -1 means nothing is selected. All three resistance switches are
            // checked first, then the three leakage switches, and each group has its own message.
            if (RESSense1.SelectedIndex == -1 || RESSense2.SelectedIndex == -1 || RESSense3.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择阻值检测");
            }
            else if (LeakageSense1.SelectedIndex == -1 || LeakageSense2.SelectedIndex == -1 || LeakageSense3.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择漏电检测");
            }
            else
            {
                // The selected indexes are sent as the switch values in the order resistance 1–3
                // and then leakage 1–6's leakage 1–3, the same order the read reply maps back.
                List<uint> args = new List<uint>();
                args.Add((uint)RESSense1.SelectedIndex);
                args.Add((uint)RESSense2.SelectedIndex);
                args.Add((uint)RESSense3.SelectedIndex);
                args.Add((uint)LeakageSense1.SelectedIndex);
                args.Add((uint)LeakageSense2.SelectedIndex);
                args.Add((uint)LeakageSense3.SelectedIndex);
                byte[] sendBytes = this.cmd.GetWriteDeviceChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, args);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the RS485 settings; the reply under function code 80 with command code 5 sets
        /// the baud-rate and data-bits combo boxes.
        /// </summary>
        private void Read_RS485(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadRS485ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Requires both a baud rate and a data-bits selection, and sends the two selected indexes
        /// in that order, so the combo box item order has to match the device's numbering.
        /// </summary>
        private void Write_RS485(object sender, System.Windows.RoutedEventArgs e)
        {
            if (BaudRate.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择波特率");
            }
            else if (Bits.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择数据位");
            }
            else
            {
                List<uint> args = new List<uint>();
                args.Add((uint)BaudRate.SelectedIndex);
                args.Add((uint)Bits.SelectedIndex);
                byte[] sendBytes = this.cmd.GetWriteRS485ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, args);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the live status; the reply under function code 67 with command code 3 fills the
        /// state, resistance and leakage-voltage boxes of all three channels.
        /// </summary>
        private void Read_Device_State(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadDeviceStatusCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Requests the version; the reply under function code 86 with command code 1 fills the
        /// software and hardware version boxes.
        /// </summary>
        private void Read_Version(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadVersionCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Requests the wireless mode; the reply under function code 80 with command code 1 sets
        /// WirelessMode and the combo box.
        /// </summary>
        private void Read_Wireless_Mode(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Sends the selected wireless mode index. WirelessMode is updated before the frame is
        /// sent, so once mode 1 has been sent, Write_RF433_Channel allows an RF433 write even if
        /// the device never acknowledged the mode change.
        /// </summary>
        private void Write_Wireless_Mode(object sender, System.Windows.RoutedEventArgs e)
        {
            if (WirelessCB.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择无线开关模式");
            }
            else
            {
                this.WirelessMode = WirelessCB.SelectedIndex;
                byte[] sendBytes = this.cmd.GetWriteWrilessParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)WirelessCB.SelectedIndex);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the RF433 channel; the reply under function code 80 with command code 2 sets
        /// the channel combo box.
        /// </summary>
        private void Read_RF433_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Three checks run in order: a channel must be selected, a wireless mode must be selected,
        /// and the stored WirelessMode must be 1. The second and third checks show the same
        /// message, and the stored mode, not the combo box selection, decides the third.
        /// </summary>
        private void Write_RF433_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            if (RF433Channel.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择RF433信道");
            }
            else if (WirelessCB.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请开启RF433无线模式");
            }
            else if (this.WirelessMode != 1)
            {
                System.Windows.MessageBox.Show("请开启RF433无线模式");
            }
            else
            {
                // The selected RF433 channel index is sent as the channel value.
                byte[] sendBytes = this.cmd.GetWriteRF433ParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)RF433Channel.SelectedIndex);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the Lora channel; the Lora-branch reply under function code 80 with command
        /// code 3 fills the channel and frequency boxes.
        /// </summary>
        private void Read_Lora_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadLoraChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// uint.TryParse rejects text that is not a non-negative whole number, such as letters, a
        /// minus sign or a decimal point, and the range check then limits the channel to 0–230. For
        /// example, "231" parses but is refused, while "230" is sent.
        /// </summary>
        private void Write_Lora_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            bool isInt = false;
            uint LoraChannel = 0;
            isInt = uint.TryParse(this.LoraChannel.Text, out LoraChannel);
            if (!isInt)
            {
                System.Windows.MessageBox.Show("Lora信道必须为数字");
            }
            else if (LoraChannel < 0 || LoraChannel > 230)
            {
                System.Windows.MessageBox.Show("Lora信道取值范围：0~230");
            }
            else
            {
                byte[] sendBytes = this.cmd.GetWriteLoraChannelCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, LoraChannel);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Requests the Lora rate; the reply under function code 80 with command code 13 sets the
        /// LoraMbps combo box from its k2 value.
        /// </summary>
        private void Read_Lora_Mbps(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadLoraMbpsCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Sends the selected LoraMbps index as the rate value, and refuses to send when nothing is
        /// selected.
        /// </summary>
        private void Write_Lora_Mbps(object sender, System.Windows.RoutedEventArgs e)
        {
            if (LoraMbps.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择Lora传输频率");
            }
            else
            {
                byte[] sendBytes = this.cmd.GetWriteLoraMbpsCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, (uint)LoraMbps.SelectedIndex);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Sends the Lora reset request; its acknowledgement arrives under function code 112 with
        /// command code 2, and byte 10 tells success from failure.
        /// </summary>
        private void Reset_Lora(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetLoraResetmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Sends the save request; the Lora-branch acknowledgement under function code 112 with
        /// command code 1 logs whether the save succeeded.
        /// </summary>
        private void Save_Param(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetSaveParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// This is the only request built without the App addresses. Its reply is the only thing on
        /// the page that sets them, so it has to run before the other commands can reach the
        /// device.
        /// </summary>
        private void Read_Device_Address(object sender, System.Windows.RoutedEventArgs e)
        {
            byte[] sendBytes = this.cmd.GetReadDeviceAddressCmd();
            App.SerialPortHelper?.SendData(sendBytes);
            App.TcpHelper?.SendDataSync(sendBytes);
            App.TcpServerSendData(sendBytes);
        }

        /// <summary>
        /// Both boxes must parse as unsigned whole numbers. Because || short-circuits, the local
        /// address is not parsed when the target address already failed, and one message covers
        /// both cases.
        /// </summary>
        private void Write_Device_Address(object sender, System.Windows.RoutedEventArgs e)
        {
            uint TargetAddress = 0, LocalAddress = 0;
            if (!uint.TryParse(this.txtDeviceTargetAddress.Text, out TargetAddress) || !uint.TryParse(this.txtDeviceLocalAddress.Text, out LocalAddress))
            {
                System.Windows.MessageBox.Show("地址必须为数字");
            }
            else
            {
                // The new addresses are taken straight from the text boxes, not from App, and App
                // is not updated by this write or by its acknowledgement.
                byte[] sendBytes = this.cmd.GetWriteDeviceAddressCmd(TargetAddress, LocalAddress);
                App.SerialPortHelper?.SendData(sendBytes);
                App.TcpHelper?.SendDataSync(sendBytes);
                App.TcpServerSendData(sendBytes);
            }
        }

        /// <summary>
        /// Selection index 0 hides both wireless panels, 1 shows only RF433 and 2 shows only Lora.
        /// Any other index, including -1 when the selection is cleared, leaves the panels as they
        /// were. This handler also runs when a read-wireless-mode reply sets the index.
        /// </summary>
        private void WirelessCB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int index = WirelessCB.SelectedIndex;
            if (index == 0)
            {
                this.RF433.Visibility = System.Windows.Visibility.Collapsed;
                this.Lora.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (index == 1)
            {
                this.RF433.Visibility = System.Windows.Visibility.Visible;
                this.Lora.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (index == 2)
            {
                this.RF433.Visibility = System.Windows.Visibility.Collapsed;
                this.Lora.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion 
    }
}
