/*
 * Drives a connected device from a WPF page by building command frames with a shared SOLLEVEXCmd,
 * sending each one on every open link, and turning replies into model or control updates. Button
 * handlers call CommValidate, build a frame and pass it to SendData. Replies from the serial port,
 * TCP client or TCP server all reach ReceiveByte, which checks the frame and picks a handler by
 * byte 6 and, for some codes, by bytes 5, 8 and 9 or by length. Background threads share the page
 * fields: a colour loop for the output lamps, optional polling loops each gated by a bool flag,
 * and timed write sequences. The one-key test stops TCP auto-read and pairs each request with its
 * reply directly.
 */
using CommandHelper;
using SP_CAN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using TestToolMain;

namespace SOLLEVEX
{
    /// <summary>
    /// Page1.xaml 的交互逻辑
    /// </summary>
    public partial class Page1 : TestToolMain.BasePage
    {

        SerialPort sp = null;
        /// <summary>
        /// Single command builder and reply parser, used by the UI thread and by every background
        /// thread on this page.
        /// </summary>
        SOLLEVEXCmd cmd = new SOLLEVEXCmd();

        /// <summary>
        /// Card type sent with the read-card command. RadioButton_Checked sets it to 1, 2 or 3; the
        /// default of 1 is the same value rbIDCard selects.
        /// </summary>
        uint Cardxh = 1;//卡片类型
        /// <summary>
        /// While true, ReadInputStateThread keeps polling. CommValidate refuses every other command
        /// while it is set, except the toggle that passes the key "IsReadInputState".
        /// </summary>
        bool IsReadInputState = false;//是否读取输入状态
        bool IsReadOutputState = false;//是否读取输出状态
        /// <summary>
        /// Gates ReadCountThread in the same way. OnPageHide clears it, but Page_Unloaded does not.
        /// </summary>
        bool IsReadCountValues = false;//是否读计数值
        /// <summary>
        /// Keeps OutputStateThread looping. Page_Unloaded and OnPageHide clear it; OnPageShow sets
        /// it again and starts a fresh thread only when it was false.
        /// </summary>
        bool IsOutputState = true;//输出状态
        /// <summary>
        /// Bound as the page DataContext. In OutputStateArray, entry 0 is the combined "all
        /// outputs" lamp and entries 1 onward are single outputs, as HandleReadOutputStateParam
        /// fills them.
        /// </summary>
        MoData mo = new MoData();
        List<WuxianVersion> WuxianVersionList = new List<WuxianVersion>();
        List<EqupmentFlagClass> EqupmentFlagList = new List<EqupmentFlagClass>();
        List<EqupmentVersionClass> EqupmentVersionList = new List<EqupmentVersionClass>();
        /// <summary>
        /// Last value sent by a write-all command: 1 for all on, 0 for all off, -1 before any such
        /// write. HandleWriteOutputStateParam copies it to every output entry when the write-all
        /// reply (byte 9 = 0x09) arrives.
        /// </summary>
        int AllOutputState = -1;//所有输出状态
        /// <summary>
        /// Step counter for btnWriteOutputState2_Click. It cycles 1 (all on), 2 (all off), 3 (start
        /// the timed sequence and go back to 1).
        /// </summary>
        int nums = 1;
        /// <summary>
        /// RF switch value sent by btnWriteRF_Click: 1 when RFSwitchOpen is checked, otherwise 0.
        /// </summary>
        uint RFSwitchValues = 0;//RF开关
        /// <summary>
        /// Zero-based port index written by HandleReadTest and read by ReadTestThread five seconds
        /// later. A second test reply within that time overwrites it, so only the later port is
        /// cleared.
        /// </summary>
        int TestXh = 0;//测试序号
        /// <summary>
        /// Set while the one-key test runs. It blocks other commands through CommValidate; a failed
        /// run leaves it set.
        /// </summary>
        bool IsOneTest = false;//是否一键测试
        /// <summary>
        /// Number of failed write, input or count checks in the current one-key run.
        /// btnOneTest_Click resets it, and only a count of zero counts as success.
        /// </summary>
        int failIndex = 0;//一键测试失败次数
        string PortName1 = "COM1";//串口号
        /// <summary>
        /// Fills every selector list, resets the model arrays to their "unknown" defaults, binds
        /// the model and starts the output-colour thread. Each WuxianXin list pairs the value sent
        /// to the device (xh) with the text shown.
        /// </summary>
        public Page1()
        {
            // Must run before anything else here, because the named controls used below stay null
            // until the XAML has been loaded.
            InitializeComponent();
            List<WuxianXin> lorawanAuthMethod = new List<WuxianXin>();
            lorawanAuthMethod.Add(new WuxianXin { xh = 0, xhName = "透传模式" });
            lorawanAuthMethod.Add(new WuxianXin { xh = 1, xhName = "指令模式" });
            // The lora mode list. A read-mode reply selects an entry from byte 11;
            // btnWritelora_Click parses the selected value back to a uint.
            loraStart.ItemsSource = lorawanAuthMethod;
            loraStart.SelectedValue = 0;

            // The same two protocol entries are built again later for cbProtocol. uploadTcp is
            // read back by index and written by value, and the two match because xh runs 0, 1 in
            // list order.
            List<WuxianXin> upload = new List<WuxianXin>();
            upload.Add(new WuxianXin { xh = 0, xhName = "透传+TORMEBEX" });
            upload.Add(new WuxianXin { xh = 1, xhName = "JSON" });
            uploadTcp.ItemsSource = upload;
            uploadTcp.SelectedValue = 0;

            List<WuxianXin> wuType = new List<WuxianXin>();
            wuType.Add(new WuxianXin { xh = 0, xhName = "龙腾伟业" });
            wuType.Add(new WuxianXin { xh = 1, xhName = "建大仁科" });
            this.wuType.ItemsSource = wuType;
            this.wuType.SelectedValue = 0;

            List<WuxianXin> passwordtype = new List<WuxianXin>();
            // Rate options 0 to 17. Only the xh number travels to the device; the bps text is
            // display only. A rate-read reply selects an entry with byte 11.
            passwordtype.Add(new WuxianXin { xh = 0, xhName = "0    (13671.88bps)" });
            passwordtype.Add(new WuxianXin { xh = 1, xhName = "1    (6835.94bps)" });
            passwordtype.Add(new WuxianXin { xh = 2, xhName = "2    (3417.97bps)" });
            passwordtype.Add(new WuxianXin { xh = 3, xhName = "3    (2441.41bps)" });
            passwordtype.Add(new WuxianXin { xh = 4, xhName = "4    (1708.98bps)" });
            passwordtype.Add(new WuxianXin { xh = 5, xhName = "5    (1220.7bps)" });
            passwordtype.Add(new WuxianXin { xh = 6, xhName = "6    (854.49bps)" });
            passwordtype.Add(new WuxianXin { xh = 7, xhName = "7    (732.42bps)" });
            passwordtype.Add(new WuxianXin { xh = 8, xhName = "8    (610.35bps)" });
            passwordtype.Add(new WuxianXin { xh = 9, xhName = "9    (366.21bps)" });
            passwordtype.Add(new WuxianXin { xh = 10, xhName = "10  (305.18bps)" });
            passwordtype.Add(new WuxianXin { xh = 11, xhName = "11  (213.28bps)" });
            passwordtype.Add(new WuxianXin { xh = 12, xhName = "12  (183.11bps)" });
            passwordtype.Add(new WuxianXin { xh = 13, xhName = "13  (152.59bps)" });
            passwordtype.Add(new WuxianXin { xh = 14, xhName = "14  (91.55bps)" });
            passwordtype.Add(new WuxianXin { xh = 15, xhName = "15  (45.78bps)" });
            passwordtype.Add(new WuxianXin { xh = 16, xhName = "16  (38.09bps)" });
            passwordtype.Add(new WuxianXin { xh = 17, xhName = "17  (11.43bps)" });
            loraRate.ItemsSource = passwordtype;
            loraRate.SelectedValue = 0;

            //输入状态
            for (int i = 0; i < mo.InputStateArray?.Count(); i++)
            {
                StateModel sm = new StateModel();
                sm.State = -1;
                mo.InputStateArray[i] = sm;
            }
            //输出状态
            for (int i = 0; i < mo.OutputStateArray?.Count(); i++)
            {
                // The blink on and off times start at 0.1, the same values ReductThread writes
                // back to the device.
                StateModel sm = new StateModel();
                sm.State = -1;
                sm.TwinkOFF = 0.1;
                sm.TwinkON = 0.1;
                mo.OutputStateArray[i] = sm;
            }
            //计数值
            for (int i = 0; i < mo.CountArray?.Count(); i++)
            {
                // Defaults of step 1, delay 0.01 and close 0.01 are the same values ReductThread
                // sends when it resets the counters.
                CountModel sm = new CountModel();
                sm.Values = 0;
                sm.ParamStepValues = 1;
                sm.ParamDelayValues = 0.01;
                sm.ParamCloseValues = 0.01;
                mo.CountArray[i] = sm;
            }

            //无线版本
            double start_pin = 427.5;
            for (int i = 0; i < 3; i++)
            {
                WuxianVersion wv = new WuxianVersion();
                wv.xh = i + 1;
                // i*3.5 + i*0.5 moves each band 4 MHz up: 3.5 MHz for its own span plus a 0.5 MHz
                // gap before the next band.
                double pin = start_pin + (i * 3.5 + i * 0.5);
                wv.xhName = pin.ToString() + "M-" + (start_pin + ((i + 1) * 3.5 + i * 0.5)).ToString() + "M";
                wv.WuxianXinList = new List<WuxianXin>();
                for (int j = 0; j <= 7; j++)
                {
                    WuxianXin wx = new WuxianXin();
                    wx.xh = j;
                    // Channel j of the band is pin + 0.5j. Its xh is j, so every band offers
                    // channel values 0 to 7.
                    wx.xhName = "(" + j.ToString() + ")" + (pin + (j * 0.5)).ToString() + "MHz";
                    wv.WuxianXinList.Add(wx);
                }
                WuxianVersionList.Add(wv);
            }
            cbRFVersion.ItemsSource = WuxianVersionList;
            // Picks the band with xh 2. cbRFVersion_SelectionChanged then rebuilds cbRFChannel
            // from that band's channels and selects channel value 7.
            cbRFVersion.SelectedValue = 2;

            //无线发射功率
            string[] PowerArray = { "0", "1", "2", "3", "4", "5", "6", "7" };
            // Power is handled as plain strings. btnWriteRF_Click reads SelectedItem, and
            // HandleReadRFParam selects by the string the device returns.
            cbRFPower.ItemsSource = PowerArray;
            cbRFPower.SelectedItem = "0";

            //端口状态
            for (int i = 0; i < mo.PortArray.Count(); i++)
            {
                PortModel pm = new PortModel();
                pm.State = false;
                mo.PortArray[i] = pm;
            }
            // Set only after every array slot has been filled, so the bindings see real
            // StateModel, CountModel and PortModel objects instead of empty slots.
            this.DataContext = mo;

            //挂载设备
            EqupmentFlagList.Add(new EqupmentFlagClass { values = 3, name = "工业网关" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 3, values = 1, name = "SP-WG200A" });
            EqupmentFlagList.Add(new EqupmentFlagClass { values = 10, name = "静电监控仪" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 10, values = 1, name = "SP-JD01A" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 10, values = 2, name = "SP-JD02A" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 10, values = 3, name = "SP-JD02B" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 10, values = 4, name = "SP-SBJD01" });
            EqupmentFlagList.Add(new EqupmentFlagClass { values = 11, name = "无线红外传感器" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 11, values = 1, name = "SP-HW100A" });
            EqupmentFlagList.Add(new EqupmentFlagClass { values = 5, name = "无线按钮盒" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 5, values = 1, name = "SP-AD433A" });
            EqupmentFlagList.Add(new EqupmentFlagClass { values = 12, name = "工业读卡器" });
            EqupmentVersionList.Add(new EqupmentVersionClass { EqupmentFlagId = 12, values = 2, name = "SP-SK200A" });

            tbEqupmentFlag.ItemsSource = EqupmentFlagList;
            // Type 10 is the only one added here with several models (version values 1 to 4).
            tbEqupmentFlag.SelectedValue = 10;

            List<WuxianXin> cbProtocolData = new List<WuxianXin>();
            cbProtocolData.Add(new WuxianXin { xh = 0, xhName = "透传+TORMEBEX" });
            cbProtocolData.Add(new WuxianXin { xh = 1, xhName = "JSON" });
            cbProtocol.ItemsSource = cbProtocolData;
            cbProtocol.SelectedValue = 0;
            // One list instance serves as ItemsSource for both interface combos, and one serves
            // both method combos. Each combo keeps its own selection.
            List<WuxianXin> cbCommInterface2Data = new List<WuxianXin>();
            cbCommInterface2Data.Add(new WuxianXin { xh = 0, xhName = "RS485" });
            cbCommInterface2Data.Add(new WuxianXin { xh = 1, xhName = "RF433" });
            cbCommInterface2.ItemsSource = cbCommInterface2Data;
            cbCommInterface2.SelectedValue = 0;
            cbCommInterface.ItemsSource = cbCommInterface2Data;
            cbCommInterface.SelectedValue = 0;
            List<WuxianXin> cbCommMothed2Data = new List<WuxianXin>();
            cbCommMothed2Data.Add(new WuxianXin { xh = 0, xhName = "主动轮询" });
            cbCommMothed2Data.Add(new WuxianXin { xh = 1, xhName = "被动接收" });
            cbCommMothed2.ItemsSource = cbCommMothed2Data;
            cbCommMothed2.SelectedValue = 0;
            cbCommMothed.ItemsSource = cbCommMothed2Data;
            cbCommMothed.SelectedValue = 0;
            // Here xh is a position in the list, not the baud rate itself. Value 3 is the 9600
            // entry, and btnWriteMount_Click sends this xh.
            List<WuxianXin> cbBaudRateData = new List<WuxianXin>();
            cbBaudRateData.Add(new WuxianXin { xh = 0, xhName = "1200" });
            cbBaudRateData.Add(new WuxianXin { xh = 1, xhName = "2400" });
            cbBaudRateData.Add(new WuxianXin { xh = 2, xhName = "4800" });
            cbBaudRateData.Add(new WuxianXin { xh = 3, xhName = "9600" });
            cbBaudRateData.Add(new WuxianXin { xh = 4, xhName = "19200" });
            cbBaudRateData.Add(new WuxianXin { xh = 5, xhName = "38400" });
            cbBaudRateData.Add(new WuxianXin { xh = 6, xhName = "57600" });
            cbBaudRateData.Add(new WuxianXin { xh = 7, xhName = "115200" });
            cbBaudRate.ItemsSource = cbBaudRateData;
            cbBaudRate.SelectedValue = 3;
            List<WuxianXin> cbCheckDigitData = new List<WuxianXin>();
            cbCheckDigitData.Add(new WuxianXin { xh = 0, xhName = "无校验" });
            cbCheckDigitData.Add(new WuxianXin { xh = 1, xhName = "奇校验" });
            cbCheckDigitData.Add(new WuxianXin { xh = 2, xhName = "偶校验" });
            cbCheckDigit.ItemsSource = cbCheckDigitData;
            cbCheckDigit.SelectedValue = 0;
            List<WuxianXin> cbDataBitsData = new List<WuxianXin>();
            // Unlike the baud list, these xh values equal the number shown: data bits 8 or 9, stop
            // bits 1 or 2.
            cbDataBitsData.Add(new WuxianXin { xh = 8, xhName = "8" });
            cbDataBitsData.Add(new WuxianXin { xh = 9, xhName = "9" });
            cbDataBits.ItemsSource = cbDataBitsData;
            cbDataBits.SelectedValue = 8;
            List<WuxianXin> cbStopBitsData = new List<WuxianXin>();
            cbStopBitsData.Add(new WuxianXin { xh = 1, xhName = "1" });
            cbStopBitsData.Add(new WuxianXin { xh = 2, xhName = "2" });
            cbStopBits.ItemsSource = cbStopBitsData;
            cbStopBits.SelectedValue = 1;

            // Background threads, so they do not keep the process alive. OutputStateThread runs
            // until IsOutputState is cleared.
            new Thread(OutputStateThread) { IsBackground = true }.Start();//输出状态
            new Thread(PortThread) { IsBackground = true }.Start();//端口状态

        }

        /// <summary>
        /// Has an empty body, so the thread started for it ends at once.
        /// </summary>
        private void PortThread()
        {
        }

        //读输出状态 线程
        private void OutputStateThread()
        {
            // Every 200 ms, maps each output's State to a lamp colour: 1 is green, 0 is black, 2
            // blinks, and anything else (including -1) is grey. It changes only the bound model,
            // from a background thread.
            while (IsOutputState)
            {
                for (int i = 0; i < mo.OutputStateArray.Count(); i++)
                {
                    int state = mo.OutputStateArray[i].State;
                    if (state == 1)
                    {
                        mo.OutputStateArray[i].Color = "green";
                    }
                    else if (state == 0)
                    {
                        mo.OutputStateArray[i].Color = "black";
                    }
                    else if (state == 2)
                    {
                        // Blinking alternates between green and Transparent on each pass, so each
                        // phase lasts about 200 ms and a full blink about 400 ms.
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
        /// 串口监听返回数据
        /// </summary>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            // The serial, TCP client and TCP server hooks all funnel into ReceiveByte, so a reply
            // is handled the same way whichever link carried it.
            ReceiveByte(bytes);
        }

        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes)
        {
            ReceiveByte(bytes);
        }
        /// <summary>
        /// Checks the frame with CheckReceiceData, then dispatches on byte 6. In the read/write
        /// pairs here, each write-reply code is the read code plus 0x20 (0x4F/0x6F, 0x50/0x70,
        /// 0x51/0x71, 0x46/0x66). A frame that fails the check goes to the serial log instead.
        /// </summary>
        private void ReceiveByte(byte[] bytes)
        {
            var retResult = cmd.CheckReceiceData(bytes);
            if (retResult["DataCorrect"] == "true")
            {
                var redata = bytes;
                // Byte 6 carries the reply type. Deeper bytes are read without a length check, so
                // each case assumes the frame is long enough for the offsets it uses.
                switch (redata[6])
                {
                    case 0x44://读ID卡/IC卡/扫描枪回复
                        {
                            // One reply code serves two commands. Byte 8 = 0x79 marks the
                            // door-lock cache reply; any other value is treated as a card read.
                            if (redata[8] == 0x79) ReadCacheByteRtn(redata);
                            else HandleReadCard(redata);

                        }
                        break;
                    case 0x51://读计数值/参数回复
                        {
                            HandleReadCountParam(redata);
                        }
                        break;
                    case 0x71://写计数值/参数回复
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写计数值/参数成功");
                        }
                        break;
                    case 0x49://读输入状态回复
                        {
                            HandleReadInputState(redata);
                        }
                        break;
                    case 0x4F://读输出状态/参数回复
                        {
                            HandleReadOutputStateParam(redata);
                        }
                        break;
                    case 0x6F://写输出状态/参数回复
                        {
                            HandleWriteOutputStateParam(redata);
                        }
                        break;
                    case 0x50://读无线/挂载设备回复
                        // Order matters here. Frames longer than 70 bytes always go to the sensor
                        // handler. Next, byte 5 = 0x0C selects lora sub-replies by byte 9. Then
                        // byte 5 = 0x03 with byte 9 = 0x0A is the upload protocol. Everything else
                        // goes to HandleReadRFParam, which acts only on byte 9 = 7 or 8.
                        if (redata.Length > 70) HandleReadSensonRet(redata);
                        else if (redata[5] == 0x0C)
                        {
                            if (redata[9] == 0x0D)
                            {
                                // Byte 10 is a status code. Only 0 updates the rate selector from
                                // byte 11; any other status is ignored silently.
                                if (redata[10] == 0x00)
                                {
                                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读lora传输速率成功");
                                    loraRate.SelectedValue = redata[11];
                                }
                            }
                            if (redata[9] == 0x03)
                            {
                                LoraWriteOutputStateInformation(redata);
                            }
                        }
                        else if (redata[5] == 0x03 && redata[9] == 0x0A)
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读上传传输协议成功");
                            // Byte 10 is used as a list position. It matches the xh sent by
                            // WriteUpload_Click because the entries are 0 and 1 in order.
                            uploadTcp.SelectedIndex = redata[10];
                        }
                        else HandleReadRFParam(redata);
                        break;
                    case 0x70://写无线/挂载设备回复
                        // Two independent checks follow. First, frame length or byte 9 (7 = RF, 8
                        // = mount) picks a success log. Then byte 5 = 0x0C adds a log per lora
                        // sub-reply, where byte 10 = 0 means success and any other value is
                        // printed as the error code.
                        if (redata.Length > 70) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写传感器参数成功");
                        else
                        {
                            if (redata[9] == 0x07) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写RF参数成功");
                            else if (redata[9] == 0x08) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写挂载设备管理参数成功");
                        }

                        if (redata[5] == 0x0C)
                        {
                            if (redata[9] == 0x0D)
                            {
                                if (redata[10] == 0x00) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写lora速率指令成功");
                                else App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"写lora速率失败,错误码{redata[10]}!");
                            }
                            if (redata[9] == 0x03)
                            {
                                if (redata[10] == 0x00) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写lora信道指令成功");
                                else App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"写lora信道失败,错误码{redata[10]}!");
                            }
                            if (redata[9] == 0x01)
                            {
                                if (redata[10] == 0x00) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "保存参数成功");
                                else App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"保存参数失败,错误码{redata[10]}!");
                            }
                            if (redata[9] == 0x02)
                            {
                                if (redata[10] == 0x00) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "恢复出厂设置成功");
                                else App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"恢复出厂设置失败,错误码{redata[10]}!");
                            }
                        }
                        else if (redata[5] == 0x03 && redata[9] == 0x0A)
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写上传传输协议成功");
                        }
                        break;
                    case 0x41: App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读地址成功"); break;
                    case 0x46://读五合一类型
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读五合一类型成功");
                            // Byte 10 is used as a list index. WriteWuType_Click sends xh, which
                            // equals the index for both entries.
                            wuType.SelectedIndex = redata[10];

                        }
                        break;
                    case 0x66:
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写五合一类型成功");

                        }
                        break;
                    case 0x56://读版本号
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读版本号成功");
                            // Formats bytes 10.11 as the hardware version and 12.13 as the
                            // software version, each byte as two hex digits. Example: bytes 0x01
                            // and 0x05 give "V01.05", and 0x10 gives "10" rather than "16".
                            SelectHardwareVersion.Text = "V" + ByteToHexString(redata.Skip(10).Take(1).ToArray()) + "." + ByteToHexString(redata.Skip(11).Take(1).ToArray());
                            SelectSoftwareVersion.Text = "V" + ByteToHexString(redata.Skip(12).Take(1).ToArray()) + "." + ByteToHexString(redata.Skip(13).Take(1).ToArray());
                        }
                        break;
                    case 0x61:
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写地址成功");

                        }
                        break;
                    case 0x21://按钮回复
                        HandleReadTest(redata);
                        break;
                    case 0x6C://写lora模式
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写lora模式成功");
                        break;
                    case 0x63://清除门锁指令
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "清除门锁地址缓存成功");
                        break;
                    case 0x64://人脸识别门锁写IC卡物理地址
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写门锁地址成功");
                        break;
                    case 0x4D://读门锁模式配置
                        {
                            // Marshals the text update onto the control's UI thread. The break
                            // sits inside the braces but still ends the case.
                            DoorLockModel.Dispatcher.Invoke(new Action(() =>
                            {
                                DoorLockModel.Text = redata[10].ToString();
                            }));
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读门锁配置模式成功");
                            break;
                        }
                    case 0x4C://读LORA回复
                        LoraWriteOutputStateParam(redata);
                        break;
                    case 0x6d://写门锁模式
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写门锁模式成功");
                        break;
                    default:
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "未找到相关产品");
                        break;
                }
            }
            else
            {
                // The reason text comes from the same dictionary as the "DataCorrect" flag.
                App.AddSerialPortLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, retResult["DataNotCorrectReason"]);
                // Data whose first byte is neither 0x2A nor 0x3A is also shown in the system log,
                // decoded as GB2312 text.
                if (bytes[0] != 0x2A && bytes[0] != 0x3A)
                {
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, Encoding.GetEncoding("gb2312").GetString(bytes));
                }
            }
        }

        /// <summary>
        /// Sends the same frame on every link. The null-conditionals skip a serial port or TCP
        /// client that is not open, while TcpServerSendData is called every time.
        /// </summary>
        public void SendData(byte[] redata)
        {
            App.SerialPortHelper?.SendData(redata);
            App.TcpHelper?.SendDataSync(redata);
            App.TcpServerSendData(redata);
        }

        /// <summary>
        /// 卡片类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Maps the checked button's name to Cardxh. A button with any other name leaves the
            // current value unchanged.
            RadioButton rb = sender as RadioButton;
            if (rb == null) return;
            if (rb.Name == "rbIDCard")
            {
                Cardxh = 1;
            }
            if (rb.Name == "rbICCard")
            {
                Cardxh = 2;
            }
            if (rb.Name == "rbSCCard")
            {
                Cardxh = 3;
            }
        }

        private void btnReadCard_Click(object sender, RoutedEventArgs e)
        {
            CommValidate("");
            // Target number 1 and the current Cardxh go into the frame. The reply comes back as
            // code 0x44 and reaches HandleReadCard.
            byte[] sendData = cmd.GetReadCardCmd(App.DeviceLocalAddress, 1, Cardxh);
            SendData(sendData);
        }
        void HandleReadCard(byte[] redata)
        {
            // The key only names where the parser stores the card text. A null dictionary means
            // the parse failed, and then nothing is shown or logged.
            string CardIdKey = "CardIdKey";
            var rtnDic = cmd.HandleReadCardCmdResponse(redata, CardIdKey);
            if (rtnDic != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    tbCard.Text = rtnDic[CardIdKey].ToString();
                }));
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读ID卡/IC卡/扫描枪成功");
            }
        }

        /// <summary>
        /// Starts or stops count polling. It passes its own key so that CommValidate does not block
        /// the press that stops a running poll. The button's DataContext carries the on/off state
        /// for its look.
        /// </summary>
        private void btnReadCount_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("IsReadCountValues");
            if (!isPostCK) return;
            if (IsReadCountValues)
            {
                IsReadCountValues = false;
                btnReadCount.DataContext = false;
            }
            else
            {
                IsReadCountValues = true;
                btnReadCount.DataContext = true;
                // Each start creates a new thread. A stopped thread only exits after its current
                // one-second sleep, when it sees the flag is false.
                new Thread(ReadCountThread) { IsBackground = true }.Start();
            }
        }

        private void ReadCountThread()
        {
            while (IsReadCountValues)
            {
                // Requests counter data with index 9 once a second. HandleReadCountParam treats a
                // reply whose byte 9 is 1 to 9 as count values.
                byte[] sendData = cmd.GetReadCountParamCmd(App.DeviceLocalAddress, 1, 9);
                SendData(sendData);
                Thread.Sleep(1000);
            }
        }

        private void btnWriteCount_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // Sends every counter's Values in array order with index 9. This is the same frame
            // ReductThread builds with all zeros.
            uint[] DataArray = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray[i] = mo.CountArray[i].Values;
            }
            byte[] sendData = cmd.GetWriteCountCmd(App.DeviceLocalAddress, 1, 9, DataArray);
            SendData(sendData);
        }

        private void btnReadCountParam_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // Index 19 (0x13) asks for parameters. The reply's byte 9 falls in 0x0B to 0x13, so it
            // goes to the parameter branch.
            byte[] sendData = cmd.GetReadCountParamCmd(App.DeviceLocalAddress, 1, 19);
            SendData(sendData);
        }

        private void btnWriteCountParam_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;

            // Builds three parallel arrays (step, delay, close), each in CountArray order, and
            // hands them to the command in that order.
            uint[] DataArray = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray[i] = mo.CountArray[i].ParamStepValues;
            }
            double[] DataArray2 = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray2[i] = mo.CountArray[i].ParamDelayValues;
            }
            double[] DataArray3 = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray3[i] = mo.CountArray[i].ParamCloseValues;
            }
            byte[] sendData = cmd.GetWriteCountParamCmd(App.DeviceLocalAddress, 1, 19, DataArray, DataArray2, DataArray3);
            SendData(sendData);
        }

        void HandleReadCountParam(byte[] redata)
        {
            // Byte 9 chooses the meaning. 1 to 9 means count values; 0x0B to 0x13 means step,
            // delay and close parameters; 0 and 0x0A fall through to a log that includes the whole
            // frame in hex. Each list arrives as one comma-separated string.
            if (redata[9] > 0x00 && redata[9] <= 0x09)
            {
                string StepKey = "CountKey";
                var rtnDic = cmd.HandleReadCountResponse(redata, StepKey);
                if (rtnDic != null)
                {
                    var values = rtnDic[StepKey].Split(',');
                    for (int i = 0; i < values.Count(); i++)
                    {
                        // Value i of the reply goes to counter i. Each string is turned into a
                        // number by StrToUints.
                        mo.CountArray[i].Values = cmd.StrToUints(values[i]);
                    }
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读计数值成功");
                }
            }
            else if (redata[9] > 0x0A && redata[9] <= 0x13)
            {
                string StepKey = "StepKey";
                string DelayKey = "DelayKey";
                string CloseKey = "CloseKey";
                // The three key names tell the parser where to put the step, delay and close
                // lists. The lists are split and written back to CountArray one after another.
                var rtnDic = cmd.HandleReadCountParamResponse(redata, StepKey, DelayKey, CloseKey);
                if (rtnDic != null)
                {
                    var StepValues = rtnDic[StepKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamStepValues = cmd.StrToUints(StepValues[i]);
                    }
                    var DelayValues = rtnDic[DelayKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamDelayValues = cmd.StrToDouble(DelayValues[i]);
                    }
                    var CloseValues = rtnDic[CloseKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamCloseValues = cmd.StrToDouble(CloseValues[i]);
                    }
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读计数参数成功");

                }
            }
            else
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读计数值/参数序号不正确，返回指令:" + CommandHelper.BaseCmd.ByteToHexString(redata));
            }
        }

        private void btnReadInputState_Click(object sender, RoutedEventArgs e)
        {
            // Same start/stop toggle as btnReadCount_Click, but for input states.
            var isPostCK = CommValidate("IsReadInputState");
            if (!isPostCK) return;
            if (IsReadInputState)
            {
                IsReadInputState = false;
                btnReadInputState.DataContext = false;
            }
            else
            {
                IsReadInputState = true;
                btnReadInputState.DataContext = true;
                new Thread(ReadInputStateThread) { IsBackground = true }.Start();
            }
        }

        private void ReadInputStateThread()
        {
            while (IsReadInputState)
            {
                // Polls input states with index 17 once a second. The replies arrive as code 0x49
                // and go to HandleReadInputState.
                byte[] sendData = cmd.GetReadInputStateCmd(App.DeviceLocalAddress, 1, 17);
                SendData(sendData);
                Thread.Sleep(1000);
            }
        }

        void HandleReadInputState(byte[] redata)
        {
            // Takes up to 16 state bytes starting at offset 10, one byte per input. If the model
            // has more inputs than bytes arrived, the method returns at the first pass and changes
            // nothing. Example: a 20-byte frame yields 10 bytes, which is fewer than 16 entries,
            // so no state is updated.
            var DataArray = redata.Skip(10).Take(16).ToArray();
            for (int i = 0; i < mo.InputStateArray?.Count(); i++)
            {
                if (mo.InputStateArray.Count() > DataArray.Count())
                    return;
                mo.InputStateArray[i].State = DataArray[i];
            }
            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读输入状态成功");

        }

        private void btnReadOutputState_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("IsReadOutputState");
            if (!isPostCK) return;
            // Sends a single state read with index 9. Despite the key it passes, this button does
            // not start ReadOutputStateThread.
            byte[] sendData = cmd.GetReadOutputStateParamCmd(App.DeviceLocalAddress, 1, 9);
            SendData(sendData);
        }

        private void ReadOutputStateThread()
        {
            while (IsReadOutputState)
            {
                byte[] sendData = cmd.GetReadOutputStateParamCmd(App.DeviceLocalAddress, 1, 9);
                SendData(sendData);
                Thread.Sleep(1000);
            }
        }

        private void btnReadOutputParam_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // Index 19 asks for output parameters. The reply has byte 9 in 0x0B to 0x13 and fills
            // SaveFlag, TwinkON and TwinkOFF.
            byte[] sendData = cmd.GetReadOutputStateParamCmd(App.DeviceLocalAddress, 1, 19);
            SendData(sendData);
        }
        private void btnWriteOutputParam_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The arrays hold one slot fewer than the model because entry 0 is the combined lamp.
            // Entry i+1 goes into slot i, and the guard skips the last i. Example: 9 entries give
            // 8 slots taken from entries 1 to 8.
            uint[] DataArray = new uint[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                DataArray[i] = mo.OutputStateArray[i + 1].SaveFlag;
            }
            double[] DataArray2 = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                DataArray2[i] = mo.OutputStateArray[i + 1].TwinkOFF;
            }
            double[] DataArray3 = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                DataArray3[i] = mo.OutputStateArray[i + 1].TwinkON;
            }
            // The argument order is flags, on times (DataArray3), then off times (DataArray2).
            // ReductThread passes its arrays in the same order.
            byte[] sendData = cmd.GetWriteOutputParamCmd(App.DeviceLocalAddress, 1, 19, DataArray, DataArray3, DataArray2);
            SendData(sendData);
        }

        /// <summary>
        /// Each press does the next step of a three-step cycle: all eight outputs on, all off, then
        /// start the timed write sequence. The model changes only when the write-all reply arrives
        /// and AllOutputState is applied.
        /// </summary>
        private void btnWriteOutputState2_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            uint[] DataArray = new uint[8];
            byte[] sendData = null;
            switch (nums)
            {
                case 1:
                    // Recorded before sending, so the 0x09 reply can set every lamp to this value.
                    AllOutputState = 1;
                    for (int i = 0; i < DataArray.Count(); i++)
                    {
                        DataArray[i] = 1;
                    }
                    sendData = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, 9, DataArray);
                    SendData(sendData);
                    nums++;
                    break;
                case 2:
                    AllOutputState = 0;
                    for (int i = 0; i < DataArray.Count(); i++)
                    {
                        DataArray[i] = 0;
                    }
                    sendData = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, 9, DataArray);
                    SendData(sendData);
                    nums++;
                    break;
                case 3:
                    nums = 1;
                    // The third press sends nothing directly. It resets the cycle and starts the
                    // same sequence as btnWriteOutputState_Click.
                    new Thread(WriteOutputStateThread) { IsBackground = true }.Start();
                    break;
            }
        }

        private void Ellipse_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Toggles the single output that was clicked. The target state comes from the lamp's
        /// current model state through ChangeOutputState2, so 1 becomes 0 and anything else becomes
        /// 1. The model itself changes only when HandleWriteOutputStateParam sees the reply.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            var el = sender as Ellipse;
            if (el == null) return;
            uint[] DataArray = new uint[1];
            uint Xh = 1;

            switch (el.Name)
            {
                case "elOutState1":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[1].State);
                    Xh = 1;
                    break;
                case "elOutState2":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[2].State);
                    Xh = 2;
                    break;
                case "elOutState3":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[3].State);
                    Xh = 3;
                    break;
                case "elOutState4":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[4].State);
                    Xh = 4;
                    break;
                case "elOutState5":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[5].State);
                    Xh = 5;
                    break;
                case "elOutState6":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[6].State);
                    Xh = 6;
                    break;
                case "elOutState7":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[7].State);
                    Xh = 7;
                    break;
                case "elOutState8":
                    DataArray[0] = (uint)ChangeOutputState2(mo.OutputStateArray[8].State);
                    Xh = 8;
                    break;
            }
            // Xh is the output number 1 to 8 and doubles as the index byte in the frame.
            byte[] sendData = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, Xh, DataArray);
            SendData(sendData);
        }

        private void btnWriteOutputState_Click(object sender, RoutedEventArgs e)
        {
            new Thread(WriteOutputStateThread) { IsBackground = true }.Start();
        }
        /// <summary>
        /// Cycles outputs 1 to 6 on and off three times. Each write is followed 100 ms later by an
        /// input read (index 17) and then a 500 ms pause. That makes 36 write/read pairs, about 22
        /// seconds plus send time. The button caption shows progress through the UI dispatcher.
        /// </summary>
        void WriteOutputStateThread()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                btnWriteOutputState.Content = "写入中...";
            }));
            for (int i = 0; i < 3; i++)
            {
                for (int j = 1; j <= 6; j++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        uint[] DataArray = new uint[1];
                        if (k == 0)
                        {
                            DataArray[0] = 1;
                        }
                        else
                        {
                            DataArray[0] = 0;
                        }
                        // j is turned into the output number by converting it to a string and back
                        // through StrToUints.
                        byte[] sendData1 = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, cmd.StrToUints(j.ToString()), DataArray);
                        SendData(sendData1);
                        Thread.Sleep(100);
                        byte[] sendData = cmd.GetReadInputStateCmd(App.DeviceLocalAddress, 1, 17);
                        SendData(sendData);
                        Thread.Sleep(500);
                    }
                }
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                btnWriteOutputState.Content = "轮询写输出状态";
            }));
        }

        /// <summary>
        /// Two-state toggle used for single outputs: 1 becomes 0, and 0, 2 (blinking) or -1
        /// (unknown) become 1.
        /// </summary>
        public int ChangeOutputState2(int State)
        {
            if (State == 1)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Three-state cycle 0 → 1 → 2 → 0. Any other value, such as -1, maps to 1.
        /// </summary>
        public int ChangeOutputState(int State)
        {
            if (State == 1)
            {
                return 2;
            }
            else if (State == 2)
            {
                return 0;
            }
            else if (State == 0)
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Byte 9 of a write-state reply chooses the update. 0x09 applies AllOutputState to every
        /// entry, 1 to 8 toggle that single entry, and any other value counts as a parameter-write
        /// acknowledgement. The model is toggled rather than read back, so it tracks the device
        /// only while each write asked for the opposite of the state shown.
        /// </summary>
        void HandleWriteOutputStateParam(byte[] redata)
        {
            if (redata[9] >= 0x01 && redata[9] <= 0x09)
            {
                switch (redata[9])
                {
                    case 0x09:
                        OutputStateChange(AllOutputState);
                        break;
                    case 0x01:
                        mo.OutputStateArray[1].State = ChangeOutputState2(mo.OutputStateArray[1].State);
                        break;
                    case 0x02:
                        mo.OutputStateArray[2].State = ChangeOutputState2(mo.OutputStateArray[2].State);
                        break;
                    case 0x03:
                        mo.OutputStateArray[3].State = ChangeOutputState2(mo.OutputStateArray[3].State);
                        break;
                    case 0x04:
                        mo.OutputStateArray[4].State = ChangeOutputState2(mo.OutputStateArray[4].State);
                        break;
                    case 0x05:
                        mo.OutputStateArray[5].State = ChangeOutputState2(mo.OutputStateArray[5].State);
                        break;
                    case 0x06:
                        mo.OutputStateArray[6].State = ChangeOutputState2(mo.OutputStateArray[6].State);
                        break;
                    case 0x07:
                        mo.OutputStateArray[7].State = ChangeOutputState2(mo.OutputStateArray[7].State);
                        break;
                    case 0x08:
                        mo.OutputStateArray[8].State = ChangeOutputState2(mo.OutputStateArray[8].State);
                        break;
                }
            }
            else
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "写输出参数成功!");
            }
        }
        /// <summary>
        /// Also overwrites entry 0, the combined lamp, so it turns green or black along with the
        /// rest.
        /// </summary>
        void OutputStateChange(int state)
        {
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                mo.OutputStateArray[i].State = state;
            }
        }
        /// <summary>
        /// State replies (byte 9 = 1 to 9) carry a comma-separated list of ints. Element i becomes
        /// entry i+1, and entry 0 then summarises the others. Parameter replies (0x0B to 0x13) fill
        /// SaveFlag, TwinkON and TwinkOFF of entries 1 onward. int.Parse throws on any element that
        /// is not a number.
        /// </summary>
        void HandleReadOutputStateParam(byte[] redata)
        {
            if (redata[9] >= 0x01 && redata[9] <= 0x09)
            {
                string key = "OutputStateKey";
                var rtnDic = cmd.HandleReadOutputStateCmdResponse(redata, key);
                if (rtnDic != null)
                {
                    var Array = System.Array.ConvertAll(rtnDic[key].Split(','), s => int.Parse(s));
                    for (int i = 0; i < mo.OutputStateArray?.Count(); i++)
                    {
                        if (i >= Array.Count()) continue;
                        mo.OutputStateArray[i + 1].State = Array[i];
                    }

                    //全开状态
                    var allState = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == 1).Count();
                    if (allState == (mo.OutputStateArray.Count() - 1))
                    {
                        mo.OutputStateArray[0].State = 1;
                    }
                    else
                    {
                        //全关状态
                        allState = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == 0).Count();
                        if (allState == (mo.OutputStateArray.Count() - 1))
                        {
                            mo.OutputStateArray[0].State = 0;
                        }
                        else
                        {
                            //全闪烁
                            allState = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == 2).Count();
                            if (allState == (mo.OutputStateArray.Count() - 1))
                            {
                                mo.OutputStateArray[0].State = 2;
                            }
                            else
                            {
                                mo.OutputStateArray[0].State = -1;//-1、没有全部输出
                            }
                        }
                    }
                }

            }
            else if (redata[9] >= 0x0B && redata[9] <= 0x13)
            {
                // Key names for the three parameter lists. Like the state list, each list starts
                // at entry 1.
                string SaveFlagKey = "SaveFlagKey";
                string TwinkONKey = "TwinkONKey";
                string TwinkOFFKey = "TwinkOFFKey";
                var rtnDic = cmd.HandleReadOutputParamCmdResponse(redata, SaveFlagKey, TwinkONKey, TwinkOFFKey);
                if (rtnDic != null)
                {
                    var SaveFlagArray = rtnDic[SaveFlagKey].Split(',');
                    for (int i = 0; i < SaveFlagArray.Count(); i++)
                    {
                        mo.OutputStateArray[i + 1].SaveFlag = cmd.StrToUints(SaveFlagArray[i]);
                    }
                    var TwinkONArray = rtnDic[TwinkONKey].Split(',');
                    for (int i = 0; i < TwinkONArray.Count(); i++)
                    {
                        mo.OutputStateArray[i + 1].TwinkON = cmd.StrToDouble(TwinkONArray[i]);
                    }
                    var TwinkOFFArray = rtnDic[TwinkOFFKey].Split(',');
                    for (int i = 0; i < TwinkOFFArray.Count(); i++)
                    {
                        mo.OutputStateArray[i + 1].TwinkOFF = cmd.StrToDouble(TwinkOFFArray[i]);
                    }
                }
            }
        }

        private void btnReadRF_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The reply comes back as code 0x50 with byte 9 = 7 and is handled by
            // HandleReadRFParam.
            byte[] sendData = cmd.GetReadRFParamCmd(App.DeviceLocalAddress, 1);
            SendData(sendData);
        }

        private void btnWriteRF_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The channel is the xh of the chosen channel (0 to 7 within the band), and the power
            // is the chosen string "0" to "7". Both are converted with StrToUints.
            uint channel = cmd.StrToUints(cbRFChannel.SelectedValue?.ToString());
            uint power = cmd.StrToUints(cbRFPower.SelectedItem?.ToString());
            byte[] sendData = cmd.GetWriteRFParamCmd(App.DeviceLocalAddress, 1, RFSwitchValues, channel, power);
            SendData(sendData);
        }

        /// <summary>
        /// Handles the 0x4C lora-mode reply. Byte 10 = 0 checks the close button and any other
        /// value checks open; byte 11 selects the mode. A frame shorter than 13 bytes changes
        /// nothing but is still logged as a success.
        /// </summary>
        void LoraWriteOutputStateParam(byte[] redata)
        {
            if (redata.Length >= 13)
            {
                if (redata[10] == 0) loraRbtClose.IsChecked = true;
                else loraRbtOpen.IsChecked = true;
                loraStart.SelectedValue = redata[11];
            }
            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读lora模式成功!");
        }
        /// <summary>
        /// Byte 10 is a status code, 0 meaning success. Byte 11 is a channel code shown as MHz =
        /// code / 2 + 410. Example: code 51 shows 435.5. btnWriteloraInformat_Click applies the
        /// reverse formula.
        /// </summary>
        void LoraWriteOutputStateInformation(byte[] redata)
        {
            if (redata.Length >= 13)
            {
                if (redata[10] == 0) App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读lora信道成功!");
                else App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"读lora信道失败,错误码{redata[10]}!");

                InformationTxt.Text = ((double)redata[11] / 2 + 410).ToString();
            }
        }

        /// <summary>
        /// 挂载 无线参数返回
        /// </summary>
        /// <param name="redata"></param>
        void HandleReadRFParam(byte[] redata)
        {
            // Byte 9 chooses the reply. 7 is RF parameters (switch, channel, power as a comma list
            // of at least three items), and 8 is mount-device parameters returned as a
            // MountClass2. Any other value is ignored. Both update controls through the page
            // dispatcher.
            var xh = redata[9];
            if (xh == 7)
            {
                string key = "RFParamKey";
                var rtnDic = cmd.HandleReadRFParamCmdResponse(redata, key);
                if (rtnDic != null)
                {
                    var value = rtnDic[key];
                    var RFParamValuesArray = value.Split(',');
                    if (RFParamValuesArray?.Length >= 3)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // "1" means the switch is open, and any other text closes it. Checking
                            // the button also updates RFSwitchValues through RadioButtonRF_Checked
                            // when that handler is attached.
                            if (RFParamValuesArray[0] == "1")
                            {
                                RFSwitchOpen.IsChecked = true;
                            }
                            else
                            {
                                RFSwitchClose.IsChecked = true;
                            }
                            // Channel and power are assigned as strings taken straight from the
                            // parsed reply.
                            cbRFChannel.SelectedValue = RFParamValuesArray[1];
                            cbRFPower.SelectedItem = RFParamValuesArray[2];
                        }));
                        App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读RF参数成功");
                    }
                }
            }
            else if (xh == 8)
            {
                string MountParamKey = "MountParamKey";
                var rtnDic = cmd.HandleReadMountCmdResponse(redata, MountParamKey);
                if (rtnDic != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Each returned field is copied into its control. Numeric fields go to
                        // text boxes; enumerated fields go to combo SelectedValue.
                        MountClass2 m = rtnDic[MountParamKey];
                        cbProtocol.SelectedValue = m.Protocol;
                        tbCycleTime.Text = m.CycleTime.ToString();
                        tbEqupmentFlag.SelectedValue = m.EqupmentFlag.ToString();
                        tbEqupmentVersion.SelectedValue = m.EqupmentVersion.ToString();
                        tbEqupmentNums.Text = m.EqupmentNums.ToString();
                        cbCommInterface.SelectedValue = m.CommInterface;
                        cbCommMothed.SelectedValue = m.CommMothed;
                        tbPollDelay.Text = m.PollDelay.ToString();
                        tbPollReceive.Text = m.PollReceive.ToString();
                        cbBaudRate.SelectedValue = m.BaudRate;
                        cbCheckDigit.SelectedValue = m.CheckDigit;
                        cbDataBits.SelectedValue = m.DataBits;
                        cbStopBits.SelectedValue = m.StopBits;
                    }));
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读挂载设备成功");
                }
            }
        }
        /// <summary>
        /// Any radio button other than RFSwitchOpen sets the switch value to 0.
        /// </summary>
        private void RadioButtonRF_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null) return;
            if (rb.Name == "RFSwitchOpen")
            {
                RFSwitchValues = 1;
            }
            else
            {
                RFSwitchValues = 0;
            }
        }

        /// <summary>
        /// Looks the chosen band up again by xh and shows its eight channels. It then selects
        /// channel value 7, the highest entry in every band.
        /// </summary>
        private void cbRFVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRFVersion.SelectedItem == null) return;
            WuxianVersion wv = cbRFVersion.SelectedItem as WuxianVersion;
            var xh = wv.xh;
            cbRFChannel.ItemsSource = WuxianVersionList.Find(item => item.xh == xh).WuxianXinList;
            cbRFChannel.SelectedValue = 7;
        }

        private void btnReadMount_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            byte[] sendData = cmd.GetReadMountCmd(App.DeviceLocalAddress, 1);
            SendData(sendData);
        }

        /// <summary>
        /// Only the cycle time, device count and poll delay are validated, each showing a message
        /// and focusing its box on failure. The poll-receive text goes to StrToFloat unchecked.
        /// Combo values pass through StrToUints.
        /// </summary>
        private void btnWriteMount_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            if (!cmd.StrIsFloat(tbCycleTime.Text.Trim()))
            {
                MessageBox.Show("上传周期时间必须为数字!");
                tbCycleTime.Focus();
                return;
            }
            if (!cmd.StrIsInt(tbEqupmentNums.Text.Trim()))
            {
                MessageBox.Show("挂载设备数量必须为数字!");
                tbEqupmentNums.Focus();
                return;
            }
            if (!cmd.StrIsFloat(tbPollDelay.Text.Trim()))
            {
                MessageBox.Show("轮询延时必须为数字!");
                tbPollDelay.Focus();
                return;
            }
            MountClass2 m = new MountClass2();
            m.Protocol = cmd.StrToUints(cbProtocol.SelectedValue?.ToString());
            m.CycleTime = cmd.StrToFloat(tbCycleTime.Text.Trim());
            m.EqupmentFlag = cmd.StrToUints(tbEqupmentFlag.SelectedValue?.ToString());
            m.EqupmentVersion = cmd.StrToUints(tbEqupmentVersion.SelectedValue?.ToString());
            m.EqupmentNums = cmd.StrToUints(tbEqupmentNums.Text.Trim());
            m.CommInterface = cmd.StrToUints(cbCommInterface.SelectedValue?.ToString());
            m.CommMothed = cmd.StrToUints(cbCommMothed.SelectedValue?.ToString());
            m.PollDelay = cmd.StrToFloat(tbPollDelay.Text.Trim());
            m.PollReceive = cmd.StrToFloat(tbPollReceive.Text.Trim());
            m.BaudRate = cmd.StrToUints(cbBaudRate.SelectedValue?.ToString());
            m.CheckDigit = cmd.StrToUints(cbCheckDigit.SelectedValue?.ToString());
            m.DataBits = cmd.StrToUints(cbDataBits.SelectedValue?.ToString());
            m.StopBits = cmd.StrToUints(cbStopBits.SelectedValue?.ToString());
            byte[] sendData = cmd.GetWriteMountCmd(App.DeviceLocalAddress, 1, m);
            SendData(sendData);
        }

        /// <summary>
        /// Shows only the models whose EqupmentFlagId equals the chosen type's values, then selects
        /// the first. Where() followed by ToList() never gives null, so the check always passes.
        /// Example: type 11 leaves a single model.
        /// </summary>
        private void tbEqupmentFlag_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tbEqupmentFlag.SelectedItem == null) return;
            EqupmentFlagClass fc = tbEqupmentFlag.SelectedItem as EqupmentFlagClass;
            tbEqupmentVersion.ItemsSource = EqupmentVersionList.Where(item => item.EqupmentFlagId == fc.values).ToList();
            if (tbEqupmentVersion.ItemsSource != null)
            {
                tbEqupmentVersion.SelectedIndex = 0;
            }
        }

        private void btnReadSensor_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // Note the address order: the target comes first here, while GetWriteSensorAddress
            // takes the local address first.
            byte[] sendData = cmd.GetReadSensorAddress(App.DeviceTargetAddress, App.DeviceLocalAddress);
            SendData(sendData);
        }

        /// <summary>
        /// Builds one DistChild per device group in a dictionary keyed by the SensorParameter key
        /// strings. Ranged groups carry a poll flag and a start/end address, where a blank box
        /// means 0. The door lock and toilet sensor carry a single address, and the meter and
        /// communication groups reuse the same fields for other values. After the range checks the
        /// frame is sent. Any parse error is caught, and then nothing is sent and no message
        /// appears.
        /// </summary>
        private void btnWriteSensor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!cmd.StrIsFloat(tbPollDelay2.Text.Trim()))
                {
                    MessageBox.Show("轮询延时必须为数字!");
                    tbPollDelay2.Focus();
                    return;
                }

                // The door lock and the toilet sensor are mutually exclusive: both boxes filled is
                // refused.
                if (!string.IsNullOrWhiteSpace(ElectricDoorLock.Text) && !string.IsNullOrWhiteSpace(ToiletSensor.Text))
                {
                    MessageBox.Show("自发电门锁和厕位无线感应不能同时使用!");
                    ToiletSensor.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tbPollDelay2.Text) || string.IsNullOrWhiteSpace(tbPollReceive2.Text) || string.IsNullOrWhiteSpace(tbPollTime.Text))
                {
                    MessageBox.Show("通讯参数不能为空!");
                    return;
                }
                // This local sp is a SensorParameter that hides the page's SerialPort field of the
                // same name inside this method.
                SensorParameter sp = new SensorParameter();
                //双向人流量计数器参数
                Dictionary<string, DistChild> dic = new Dictionary<string, DistChild>();
                DistChild dc1 = new DistChild();
                // Each group gets a fixed type tag given as a hex string ("1A", "2A", … "AB"),
                // converted by HexToInt.
                dc1.idNumber = cmd.HexToInt("1A");
                dc1.PollMode = BothwayCheck.IsChecked.Value;
                // A blank box becomes "0". Any other non-digit text makes Int64.Parse throw, which
                // the outer catch absorbs.
                dc1.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(BothwayStart.Text) ? "0" : BothwayStart.Text.Trim());
                dc1.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(BothwayEnd.Text) ? "0" : BothwayEnd.Text.Trim());
                dc1.DianAddress4 = 0;
                dc1.DianAddress5 = 0;
                dc1.Name = "双向人流量计数器";
                dic.Add(sp.BothwayPeople, dc1);
                //厕位无线感应
                DistChild dc2 = new DistChild();
                dc2.idNumber = cmd.HexToInt("2A");
                dc2.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(ToiletSensor.Text) ? "0" : ToiletSensor.Text.Trim());
                dic.Add(sp.ToiletSensor, dc2);
                //五合一环境传感器
                DistChild dc3 = new DistChild();
                dc3.idNumber = cmd.HexToInt("3A");
                dc3.PollMode = WuCheck.IsChecked.Value;
                dc3.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(WuStart.Text) ? "0" : WuStart.Text.Trim());
                dc3.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(WuEnd.Text) ? "0" : WuEnd.Text.Trim());
                dc3.Name = "五合一环境传感器";
                dic.Add(sp.WuSensor, dc3);
                //三合一环境传感器
                DistChild dc4 = new DistChild();
                dc4.idNumber = cmd.HexToInt("4A");
                dc4.PollMode = SanCheck.IsChecked.Value;
                dc4.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(SanStart.Text) ? "0" : SanStart.Text.Trim());
                dc4.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(SanEnd.Text) ? "0" : SanEnd.Text.Trim());
                dc4.Name = "三合一环境传感器";
                dic.Add(sp.SanSensor, dc4);
                //自发电门锁
                DistChild dc5 = new DistChild();
                dc5.idNumber = cmd.HexToInt("5A");
                dc5.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(ElectricDoorLock.Text) ? "0" : ElectricDoorLock.Text.Trim());
                dic.Add(sp.ElectricDoorLock, dc5);
                //激光人体感应器
                DistChild dc6 = new DistChild();
                dc6.idNumber = cmd.HexToInt("6A");
                dc6.PollMode = JGCheck.IsChecked.Value;
                dc6.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(JGStart.Text) ? "0" : JGStart.Text.Trim());
                dc6.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(JGEnd.Text) ? "0" : JGEnd.Text.Trim());
                dc6.Name = "激光人体感应器";
                dic.Add(sp.JGSensor, dc6);
                //厕位状态指示屏
                DistChild dc7 = new DistChild();
                dc7.idNumber = cmd.HexToInt("7A");
                dc7.PollMode = ToiletCheck.IsChecked.Value;
                dc7.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(ToiletStart.Text) ? "0" : ToiletStart.Text.Trim());
                dc7.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(ToiletEnd.Text) ? "0" : ToiletEnd.Text.Trim());
                dc7.Name = "厕位状态指示屏";
                dic.Add(sp.ToiletStateScreen, dc7);
                //24路采集盒
                DistChild dc8 = new DistChild();
                dc8.idNumber = cmd.HexToInt("8A");
                dc8.PollMode = CollectionBoxCheck.IsChecked.Value;
                dc8.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(CollectionBoxStart.Text) ? "0" : CollectionBoxStart.Text.Trim());
                dc8.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(CollectionBoxEnd.Text) ? "0" : CollectionBoxEnd.Text.Trim());
                dc8.Name = "24路采集盒";
                dic.Add(sp.CollectionBox, dc8);
                //水表设备
                DistChild dc9 = new DistChild();
                dc9.idNumber = cmd.HexToInt("9A");
                dc9.PollMode = ShuiCheck.IsChecked.Value;
                dc9.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(ShuiStart.Text) ? "0" : ShuiStart.Text.Trim());
                dc9.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(ShuiEnd.Text) ? "0" : ShuiEnd.Text.Trim());
                dc9.Name = "水表";
                dic.Add(sp.Shui, dc9);
                //电表设备
                DistChild dc10 = new DistChild();
                dc10.idNumber = cmd.HexToInt("AA");
                dc10.PollMode = DianCheck.IsChecked.Value;
                dc10.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(DianStart.Text) ? "0" : DianStart.Text.Trim());
                dc10.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(DianEnd.Text) ? "0" : DianEnd.Text.Trim());
                dc10.Name = "电表";
                dic.Add(sp.Dian, dc10);
                //电表地址
                DistChild dc11 = new DistChild();
                // The five meter-address boxes are read as hex and stored in idNumber,
                // ChildStartAddress, ChildEndAddress, DianAddress4 and DianAddress5.
                // HandleReadSensonRet turns them back to hex with ToHex2.
                dc11.idNumber = cmd.HexToLong(string.IsNullOrWhiteSpace(DianAddress1.Text) ? "0" : DianAddress1.Text.Trim());
                dc11.ChildStartAddress = cmd.HexToLong(string.IsNullOrWhiteSpace(DianAddress2.Text) ? "0" : DianAddress2.Text.Trim());
                dc11.ChildEndAddress = cmd.HexToLong(string.IsNullOrWhiteSpace(DianAddress3.Text) ? "0" : DianAddress3.Text.Trim());
                dc11.DianAddress4 = cmd.HexToLong(string.IsNullOrWhiteSpace(DianAddress4.Text) ? "0" : DianAddress4.Text.Trim());
                dc11.DianAddress5 = cmd.HexToLong(string.IsNullOrWhiteSpace(DianAddress5.Text) ? "0" : DianAddress5.Text.Trim());
                dic.Add(sp.DianAddress, dc11);
                //双目人流量计数器
                DistChild dc12 = new DistChild();
                dc12.idNumber = cmd.HexToInt("AB");
                dc12.PollMode = BinPeopleCheck.IsChecked.Value;
                dc12.ChildStartAddress = Int64.Parse(string.IsNullOrWhiteSpace(BinPeopleStart.Text) ? "0" : BinPeopleStart.Text.Trim());
                dc12.ChildEndAddress = Int64.Parse(string.IsNullOrWhiteSpace(BinPeopleEnd.Text) ? "0" : BinPeopleEnd.Text.Trim());
                dc12.Name = "双目人流量计数器";
                dic.Add(sp.BinPeopleCounter, dc12);
                //通讯接口
                DistChild dc13 = new DistChild();
                // The communication group stores the selected interface index and method index in
                // the address fields.
                dc13.idNumber = cbCommInterface2.SelectedIndex;
                dc13.ChildStartAddress = cbCommMothed2.SelectedIndex;
                // The three timings are sent as tenths: the text is multiplied by 10 and rounded.
                // Math.Round rounds halves to even, so "0.25" gives 2.5, then 2, and reads back as
                // "0.2". "0.5" gives 5.
                dc13.ChildEndAddress = (long)Math.Round(double.Parse(string.IsNullOrWhiteSpace(tbPollDelay2.Text) ? "0" : tbPollDelay2.Text.Trim()) * 10);
                dc13.DianAddress4 = (long)Math.Round(double.Parse(string.IsNullOrWhiteSpace(tbPollReceive2.Text) ? "0" : tbPollReceive2.Text.Trim()) * 10);
                dc13.DianAddress5 = (long)Math.Round(double.Parse(string.IsNullOrWhiteSpace(tbPollTime.Text) ? "0" : tbPollTime.Text.Trim()) * 10);
                dc13.Name = "通讯";
                dic.Add(sp.Commod, dc13);


                #region 判断地址重复
                // Only the eight ranged groups take part in the range checks. The toilet sensor,
                // door lock, meter address and communication entries are left out.
                List<string> VerifyList = new List<string>();
                VerifyList.Add(sp.BothwayPeople);
                VerifyList.Add(sp.WuSensor);
                VerifyList.Add(sp.SanSensor);
                VerifyList.Add(sp.JGSensor);
                VerifyList.Add(sp.ToiletStateScreen);
                VerifyList.Add(sp.CollectionBox);
                VerifyList.Add(sp.Shui);
                VerifyList.Add(sp.BinPeopleCounter);
                for (int i = 0; i < VerifyList.Count; i++)
                {
                    var c1 = dic[VerifyList[i]];
                    //验证开始地址大于结束地址
                    if (c1.ChildStartAddress > c1.ChildEndAddress)
                    {
                        // Rejects a group whose start is above its end, for example start 10 and
                        // end 5. A blank group is 0-0 and passes.
                        MessageBox.Show(c1.Name + "开始地址不能小于结束地址");
                        return;
                    }

                    for (int j = i + 1; j < VerifyList.Count; j++)
                    {
                        var c2 = dic[VerifyList[j]];
                        // Each pair is checked once, with c1 before c2 in list order. It is a
                        // conflict when c1's non-zero start lies within c2's start and end.
                        // Example: c1 12-15 and c2 10-20 are rejected. A blank c2 (0-0) can only
                        // match a start of 0, which the non-zero test excludes.
                        if ((c1.ChildStartAddress >= c2.ChildStartAddress
                            && c1.ChildStartAddress != 0
                            && c1.ChildStartAddress <= c2.ChildEndAddress)
                             )
                        {
                            MessageBox.Show(c1.Name + "地址与" + c2.Name + "地址不能重复");
                            return;
                        }
                        //验证结束地址绕过开始地址  
                        if (c1.ChildEndAddress < c1.ChildStartAddress)
                        {
                            MessageBox.Show(c1.Name + "开始地址不能小于结束地址");
                            return;
                        }
                    }
                }
                #endregion

                // The dictionary is passed whole, and the frame layout is built from it by
                // GetWriteSensorAddress.
                byte[] sendData = cmd.GetWriteSensorAddress(App.DeviceLocalAddress, App.DeviceTargetAddress, dic);
                SendData(sendData);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fills the sensor controls from a 0x50 reply longer than 70 bytes. For ranged groups, a
        /// true PollMode shows the check and both addresses; otherwise all three controls are
        /// cleared and the returned addresses are not shown. Single-address groups show blank for
        /// 0. Timings are divided by 10, reversing the write. Exceptions are swallowed without a
        /// log.
        /// </summary>
        void HandleReadSensonRet(byte[] redata)
        {
            try
            {
                int len = redata[9];
                var rtnDic = cmd.DisposeReturnSensorInstruct(redata);
                if (rtnDic != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        SensorParameter sp = new SensorParameter();
                        //双向人流量参数
                        DistChild dc1 = rtnDic[sp.BothwayPeople];
                        if (dc1.PollMode)
                        {
                            BothwayCheck.IsChecked = dc1.PollMode;
                            BothwayStart.Text = dc1.ChildStartAddress.ToString();
                            BothwayEnd.Text = dc1.ChildEndAddress.ToString();
                        }
                        else
                        {
                            BothwayCheck.IsChecked = false;
                            BothwayStart.Text = "";
                            BothwayEnd.Text = "";
                        }
                        //厕位无线感应
                        DistChild dc2 = rtnDic[sp.ToiletSensor];
                        // An address of 0 is shown as an empty box. This matches the write side,
                        // where an empty box is sent as 0.
                        ToiletSensor.Text = dc2.ChildStartAddress == 0 ? "" : dc2.ChildStartAddress.ToString();
                        //五合一环境传感器
                        DistChild dc3 = rtnDic[sp.WuSensor];
                        if (dc3.PollMode)
                        {
                            WuCheck.IsChecked = dc3.PollMode;
                            WuStart.Text = dc3.ChildStartAddress.ToString();
                            WuEnd.Text = dc3.ChildEndAddress.ToString();
                        }
                        else
                        {
                            WuCheck.IsChecked = false;
                            WuStart.Text = "";
                            WuEnd.Text = "";
                        }
                        //三合一环境传感器
                        DistChild dc4 = rtnDic[sp.SanSensor];
                        if (dc4.PollMode)
                        {
                            SanCheck.IsChecked = dc4.PollMode;
                            SanStart.Text = dc4.ChildStartAddress.ToString();
                            SanEnd.Text = dc4.ChildEndAddress.ToString();
                        }
                        else
                        {
                            SanCheck.IsChecked = false;
                            SanStart.Text = "";
                            SanEnd.Text = "";
                        }
                        //自发电门锁
                        DistChild dc5 = rtnDic[sp.ElectricDoorLock];
                        ElectricDoorLock.Text = dc5.ChildStartAddress == 0 ? "" : dc5.ChildStartAddress.ToString();
                        //激光人体感应器
                        DistChild dc6 = rtnDic[sp.JGSensor];
                        if (dc6.PollMode)
                        {
                            JGCheck.IsChecked = dc6.PollMode;
                            JGStart.Text = dc6.ChildStartAddress.ToString();
                            JGEnd.Text = dc6.ChildEndAddress.ToString();
                        }
                        else
                        {
                            JGCheck.IsChecked = false;
                            JGStart.Text = "";
                            JGEnd.Text = "";
                        }
                        //厕位状态指示屏
                        DistChild dc7 = rtnDic[sp.ToiletStateScreen];
                        if (dc7.PollMode)
                        {
                            ToiletCheck.IsChecked = dc7.PollMode;
                            ToiletStart.Text = dc7.ChildStartAddress.ToString();
                            ToiletEnd.Text = dc7.ChildEndAddress.ToString();
                        }
                        else
                        {
                            ToiletCheck.IsChecked = false;
                            ToiletStart.Text = "";
                            ToiletEnd.Text = "";
                        }
                        //24路采集盒
                        DistChild dc8 = rtnDic[sp.CollectionBox];
                        if (dc8.PollMode)
                        {
                            CollectionBoxCheck.IsChecked = dc8.PollMode;
                            CollectionBoxStart.Text = dc8.ChildStartAddress.ToString();
                            CollectionBoxEnd.Text = dc8.ChildEndAddress.ToString();
                        }
                        else
                        {
                            CollectionBoxCheck.IsChecked = false;
                            CollectionBoxStart.Text = "";
                            CollectionBoxEnd.Text = "";
                        }
                        //水表
                        DistChild dc9 = rtnDic[sp.Shui];
                        if (dc9.PollMode)
                        {
                            ShuiCheck.IsChecked = dc9.PollMode;
                            ShuiStart.Text = dc9.ChildStartAddress.ToString();
                            ShuiEnd.Text = dc9.ChildEndAddress.ToString();
                        }
                        else
                        {
                            ShuiCheck.IsChecked = false;
                            ShuiStart.Text = "";
                            ShuiEnd.Text = "";
                        }
                        //电表
                        DistChild dc10 = rtnDic[sp.Dian];
                        if (dc10.PollMode)
                        {
                            DianCheck.IsChecked = dc10.PollMode;
                            DianStart.Text = dc10.ChildStartAddress.ToString();
                            DianEnd.Text = dc10.ChildEndAddress.ToString();
                        }
                        else
                        {
                            DianCheck.IsChecked = false;
                            DianStart.Text = "";
                            DianEnd.Text = "";
                        }
                        //电表地址
                        DistChild dc11 = rtnDic[sp.DianAddress];
                        DianAddress1.Text = cmd.ToHex2(dc11.idNumber.ToString());
                        DianAddress2.Text = cmd.ToHex2(dc11.ChildStartAddress.ToString());
                        DianAddress3.Text = cmd.ToHex2(dc11.ChildEndAddress.ToString());
                        DianAddress4.Text = cmd.ToHex2(dc11.DianAddress4.ToString());
                        DianAddress5.Text = cmd.ToHex2(dc11.DianAddress5.ToString());
                        //双目人流量参数
                        DistChild dc12 = rtnDic[sp.BinPeopleCounter];
                        if (dc12.PollMode)
                        {
                            BinPeopleCheck.IsChecked = dc12.PollMode;
                            BinPeopleStart.Text = dc12.ChildStartAddress.ToString();
                            BinPeopleEnd.Text = dc12.ChildEndAddress.ToString();
                        }
                        else
                        {
                            BinPeopleCheck.IsChecked = false;
                            BinPeopleStart.Text = "";
                            BinPeopleEnd.Text = "";
                        }
                        //通讯接口
                        DistChild dc13 = rtnDic[sp.Commod];
                        // The interface and method come back as list positions, which match the
                        // SelectedIndex values the write side sent.
                        cbCommInterface2.SelectedIndex = (int)dc13.idNumber;
                        cbCommMothed2.SelectedIndex = (int)dc13.ChildStartAddress;
                        tbPollDelay2.Text = (dc13.ChildEndAddress / 10.0).ToString();
                        tbPollReceive2.Text = (dc13.DianAddress4 / 10.0).ToString();
                        tbPollTime.Text = (dc13.DianAddress5 / 10.0).ToString();
                    }));
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读传感器设备成功");
                }
            }
            catch (Exception)
            {

            }
        }
        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
            // The addresses are cast to int for the door-lock cache commands. This button skips
            // CommValidate.
            byte[] sendData = cmd.ClearDoorLockCacheByte((int)App.DeviceLocalAddress, (int)App.DeviceTargetAddress);
            SendData(sendData);
        }
        private void btnReadCache_Click(object sender, RoutedEventArgs e)
        {
            byte[] sendData = cmd.ReadDoorLockCacheByte((int)App.DeviceLocalAddress, (int)App.DeviceTargetAddress);
            SendData(sendData);
        }

        /// <summary>
        /// Packs the 30 boxes DoorLock1 to DoorLock30 into one hex string, eight characters per
        /// box. Shorter non-blank text is left-padded with zeros; blank text and non-blank text
        /// whose hex value is zero become "00000000"; other text is appended as typed. Example:
        /// "1A2B" becomes "00001A2B".
        /// </summary>
        private void btnWriteCache_Click(object sender, RoutedEventArgs e)
        {
            string Data = "";
            for (int i = 1; i <= 30; i++)
            {
                // Looks each box up by its XAML name, so renaming a box breaks the lookup.
                TextBox tb = (TextBox)FindName("DoorLock" + i.ToString());

                if (!string.IsNullOrWhiteSpace(tb.Text) && tb.Text.Length < 8)
                {
                    Data = Data + ComplementStr(8 - tb.Text.Length) + tb.Text;
                }
                else if (string.IsNullOrWhiteSpace(tb.Text)) Data += "00000000";
                else
                {
                    if (Convert.ToInt32(tb.Text, 16) != 0) Data += tb.Text;
                    else Data += "00000000";
                }
            }
            byte[] sendData = cmd.WriteDoorLockCacheByte((int)App.DeviceLocalAddress, (int)App.DeviceTargetAddress, Data);
            SendData(sendData);
        }
        /// <summary>
        /// Returns index zeros, for example 3 gives "000". Zero or a negative count gives "".
        /// </summary>
        public string ComplementStr(int index)
        {
            string powerStr = "";
            for (int i = 0; i < index; i++)
            {
                powerStr += "0";
            }
            return powerStr;
        }
        /// <summary>
        /// 读门锁缓存回复
        /// </summary>
        /// <param name="by"></param>
        private void ReadCacheByteRtn(byte[] by)
        {
            try
            {
                var rtnstr = cmd.HandleReadCacheCmdResponse(by);
                if (rtnstr != null && by.Length < 140)
                {
                    byte[] data = by.Skip(10).Take(120).ToArray();
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 1; i <= 30; i++)
                        {
                            //获取返回的数据
                            string rtn = ToHexString((data.Skip((i - 1) * 4).Take(4).ToArray()));
                            //获取文档对象集合
                            TextBox tb = (TextBox)this.FindName("DoorLock" + i.ToString());
                            //赋值返回结果集
                            if (Convert.ToInt32(rtn, 16) != 0) tb.Text = rtn; else tb.Text = "";
                        }
                    }));
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读门锁地址成功");
                }
            }
            catch (Exception)
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "读门锁地址错误");
            }
        }

        private void btnReadCacheModel_Click(object sender, RoutedEventArgs e)
        {
            byte[] sendData = cmd.ReadDoorLockCacheModelByte((int)App.DeviceLocalAddress, (int)App.DeviceTargetAddress);
            SendData(sendData);
        }
        private void btnWriteCacheModel_Click(object sender, RoutedEventArgs e)
        {
            // An empty mode box stops the write with a log entry. Any other text must parse as an
            // int.
            if (string.IsNullOrWhiteSpace(DoorLockModel.Text))
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "门锁模式不能为空!");
                return;
            }
            byte[] sendData = cmd.WriteDoorLockCacheModelByte((int)App.DeviceLocalAddress, (int)App.DeviceTargetAddress, int.Parse(DoorLockModel.Text));
            SendData(sendData);
        }
        /// <summary>
        /// Writes two upper-case hex digits per byte with no separators, for example {0x0A, 0xFF}
        /// gives "0AFF". A null or empty array gives "".
        /// </summary>
        public string ToHexString(byte[] byData)
        {
            string powerStr = "";
            if (byData == null || byData.Length == 0) return "";
            else
            {
                foreach (byte by in byData)
                {
                    powerStr += by.ToString("X2");
                }
                return powerStr;
            }
        }
        /// <summary>
        /// Shows the channel code for the MHz value typed, (MHz - 410) × 2. For example 435.5 gives
        /// 51. An empty box shows "0", and unparsable text leaves the previous text in place. The
        /// null check skips the update when ComputedInformation is not yet set.
        /// </summary>
        private void InformationTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (ComputedInformation == null) return;
            if (string.IsNullOrEmpty(tb.Text)) ComputedInformation.Text = "0";
            else if (double.TryParse(tb.Text, out double chValue)) ComputedInformation.Text = $"(信道值:{(chValue - 410) * 2})";
        }

        /// <summary>
        /// Clears the clicked port's lamp and sends a test command for port 1, 2 or 3. If the name
        /// matches none of them, Xh stays 0 and that value is sent.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            var el = sender as Ellipse;
            if (el == null) return;
            uint Xh = 0;
            switch (el.Name)
            {
                case "Port1":
                    {
                        mo.PortArray[0].State = false;
                        Xh = 0x01;
                        break;
                    }
                case "Port2":
                    {
                        mo.PortArray[1].State = false;
                        Xh = 0x02;
                        break;
                    }
                case "Port3":
                    {
                        mo.PortArray[2].State = false;
                        Xh = 0x03;
                        break;
                    }
            }
            byte[] sendData = cmd.GetReadTestCmd(App.DeviceLocalAddress, 1, Xh);
            SendData(sendData);
        }

        /// <summary>
        /// When the parsed state is true, byte 9 is the 1-based port number. Its lamp is lit, and a
        /// thread clears it five seconds later. Example: byte 9 = 2 lights PortArray[1]. A port
        /// number above the array size is ignored.
        /// </summary>
        public void HandleReadTest(byte[] data)
        {
            string StateKey = "StateKey";
            var rtnDic = cmd.HandleReadTestCmdResponse(data, StateKey);
            if (rtnDic != null)
            {
                if (rtnDic[StateKey])
                {
                    if (mo.PortArray.Count() < data[9]) return;
                    mo.PortArray[data[9]-1].State = true;
                    TestXh = data[9]-1;
                    new Thread(ReadTestThread) { IsBackground = true }.Start();
                }
            }
        }
        private void ReadTestThread()
        {
            // Waits five seconds, then clears whichever port TestXh names at that moment.
            Thread.Sleep(5000);
            mo.PortArray[TestXh].State = false;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the input and output polls and the colour thread. Count polling keeps running
            // here; only OnPageHide also stops it.
            IsReadInputState = false;
            IsReadOutputState = false;
            IsOutputState = false;
        }
        /// <summary>
        /// 验证连接
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isYzCK">假：不验证</param>
        /// <returns></returns>
        public bool CommValidate(string key = "", bool isYzCK = true)
        {
            if (isYzCK)
            {
                if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession())
                {
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "未打开串口或TCP或未选择TCP连接!");
                    return false;
                }
            }
            if (IsReadInputState && key != "IsReadInputState")
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "正在读输入状态，请先关闭!");
                btnReadInputState.Focus();
                return false;
            }
            else if (IsReadOutputState && key != "IsReadOutputState")
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "正在读输出状态，请先关闭!");
                btnReadOutputState.Focus();
                return false;
            }
            else if (IsReadCountValues && key != "IsReadCountValues")
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "正在读计数值，请先关闭!");
                btnReadCount.Focus();
                return false;
            }
            else if (IsOneTest && key != "IsOneTest")
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "正在一键测试，请先关闭!");
                btnOneTest.Focus();
                return false;
            }
            return true;
        }


        /// <summary>
        /// 获取产品类型
        /// </summary>
        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }
        /// <summary>
        /// Clearing the flags ends each loop after its current sleep.
        /// </summary>
        public override void OnPageHide()
        {
            IsReadInputState = false;
            IsReadOutputState = false;
            IsReadCountValues = false;
            IsOutputState = false;
        }
        /// <summary>
        /// Restarts only the colour thread. The polls stay off until their buttons are pressed
        /// again.
        /// </summary>
        public override void OnPageShow()
        {
            if (!IsOutputState)
            {
                IsOutputState = true;
                new Thread(OutputStateThread) { IsBackground = true }.Start();//输出状态
            }
        }

        private void btnReduct_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;

            new Thread(ReductThread) { IsBackground = true }.Start();
        }
        /// <summary>
        /// Sends four frames 500 ms apart. They zero all counters (index 9), set counter parameters
        /// to 1, 0.01 and 0.01 (index 19), turn all eight outputs on (index 9, with AllOutputState
        /// = 1 so the reply lights every lamp), and set output flags to 0 with on/off times of 0.1
        /// (index 19). These are the same defaults the constructor puts in the model.
        /// </summary>
        private void ReductThread()
        {
            uint[] DataArray = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray[i] = 0;
            }
            byte[] sendData = cmd.GetWriteCountCmd(App.DeviceLocalAddress, 1, 9, DataArray);
            SendData(sendData);
            Thread.Sleep(500);
            uint[] DataArray2 = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray2[i] = 1;
            }
            double[] DataArray3 = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray3[i] = 0.01;
            }
            double[] DataArray4 = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DataArray4[i] = 0.01;
            }
            byte[] sendData3 = cmd.GetWriteCountParamCmd(App.DeviceLocalAddress, 1, 19, DataArray2, DataArray3, DataArray4);
            SendData(sendData3);
            Thread.Sleep(500);
            uint[] DataArray5 = new uint[8];
            AllOutputState = 1;
            for (int i = 0; i < DataArray5.Count(); i++)
            {
                DataArray5[i] = 1;
            }
            byte[] sendData4 = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, 9, DataArray5);
            SendData(sendData4);
            Thread.Sleep(500);

            // As in btnWriteOutputParam_Click, the arrays skip the combined entry 0, so they hold
            // one slot fewer than the model.
            uint[] tp = new uint[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                tp[i] = 0;
            }
            double[] tp2 = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                tp2[i] = 0.1;
            }
            double[] tp3 = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if (i + 1 >= mo.OutputStateArray.Count()) continue;
                tp3[i] = 0.1;
            }
            byte[] sendData5 = cmd.GetWriteOutputParamCmd(App.DeviceLocalAddress, 1, 19, tp, tp3, tp2);
            SendData(sendData5);
        }

        /// <summary>
        /// Starts or stops the one-key test, which needs the TCP client. Stopping only clears the
        /// flag and the button state, because the running thread never reads IsOneTest. Starting
        /// first awaits StopAutoRead, so the thread can pair each request with its reply through
        /// SendAndReceviceData, and gives up if that call fails.
        /// </summary>
        private async void btnOneTest_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK1 = CommValidate("IsOneTest");
            if (!isPostCK1) return;
            if ((App.TcpHelper == null))
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "一键测试软件必须使用Tcp客户端模式");
                return;
            }
            failIndex = 0;
            if (IsOneTest)
            {
                IsOneTest = false;
                btnOneTest.DataContext = false;
                return;
            }
            var isIsLjJieShou = await App.TcpHelper.StopAutoRead();
            if (!isIsLjJieShou)
            {
                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "TCP自动返回设置不成功，请联系管理员");
                return;
            }
            IsOneTest = true;
            btnOneTest.DataContext = true;
            new Thread(OneTestThread) { IsBackground = true }.Start();
        }

        /// <summary>
        /// For each output Xh from 1 to Count-3, it writes on and then off. After each write it
        /// checks the ack, reads the paired input and reads its counter, adding to failIndex on any
        /// mismatch or missing reply. On success it clears the test state; a failure leaves it set.
        /// It then awaits StartAutoRead. Being async void, the thread ends at its first await and
        /// the rest runs as continuations.
        /// </summary>
        async private void OneTestThread()
        {
            try
            {
                uint Xh = 1;
                // The bound Count-2 stops before the last two entries. Example: 9 entries (the
                // combined lamp plus 8 outputs) test outputs 1 to 6.
                for (; Xh < mo.OutputStateArray.Count() - 2; Xh++)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        uint[] DataArray = new uint[1];
                        if (i == 0)
                        {
                            DataArray[0] = 1;
                        }
                        else
                        {
                            DataArray[0] = 0;
                        }
                        var sendData = cmd.GetWriteOutputStateCmd(App.DeviceLocalAddress, 1, Xh, DataArray);
                        var rtnData = await App.TcpHelper.SendAndReceviceData(sendData);

                        var retResult = cmd.CheckReceiceData(rtnData);
                        String msgTxt = string.Format($"一键测试：写第【{Xh}】路状态【{DataArray[0]}】");
                        if (retResult["DataCorrect"] == "true")
                        {
                            // Only an acknowledged write updates the model, with the value that
                            // was written.
                            mo.OutputStateArray[(int)Xh].State = cmd.StrToInts(DataArray[0].ToString());
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt + "成功！");
                        }
                        else
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt + "失败！");
                            failIndex++;
                        }
                        Thread.Sleep(100);
                        uint XhIn = Xh;
                        // Outputs 5 and 6 are checked on inputs 1 and 2. Outputs 1 to 4 use the
                        // input with the same number.
                        if (Xh == 5) XhIn = 1;
                        else if (Xh == 6) XhIn = 2;

                        //读输入状态
                        var ReadInputStatesendData = cmd.GetReadInputStateCmd(App.DeviceLocalAddress, 1, XhIn);
                        var ReadInputStatesendDataRet = await App.TcpHelper.SendAndReceviceData(ReadInputStatesendData);
                        String msgTxt1 = string.Format($"一键测试：第【{XhIn}】路");
                        var retResult1 = cmd.CheckReceiceData(ReadInputStatesendDataRet);
                        if (retResult1["DataCorrect"] == "true")
                        {
                            // The check passes when input byte 10 equals i: 0 after writing on (i
                            // = 0) and 1 after writing off (i = 1). So the input is expected to
                            // read the inverse of the output.
                            if (ReadInputStatesendDataRet[10] == i)
                            {
                                mo.InputStateArray[(int)XhIn - 1].State = ReadInputStatesendDataRet[10];
                                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt1 + "输入状态与输出状态相符合，成功！");
                            }
                            else
                            {
                                App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt1 + "输入状态与输出状态不符合，失败！");
                                failIndex++;
                            }
                        }
                        else
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt1 + "输入状态无返回，失败！");
                            failIndex++;
                        }
                        Thread.Sleep(100);
                        //读计数值
                        var sendData2 = cmd.GetReadCountParamCmd(App.DeviceLocalAddress, 1, XhIn);
                        var rtnData2 = await App.TcpHelper.SendAndReceviceData(sendData2);
                        String msgTxt2 = string.Format($"一键测试：第【{XhIn}】路");
                        var retResult2 = cmd.CheckReceiceData(rtnData2);
                        if (retResult2["DataCorrect"] == "true")
                        {
                            // The counter is the four bytes at offsets 10 to 13, combined by
                            // BytesToUInt, and it goes to the matching CountArray entry.
                            uint values = cmd.BytesToUInt(rtnData2[10], rtnData2[11], rtnData2[12], rtnData2[13]);
                            mo.CountArray[(int)XhIn - 1].Values = values;
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, $"{msgTxt2}计数【{values}】，成功！");
                        }
                        else
                        {
                            App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, msgTxt2 + "计数无返回，失败！");
                            failIndex++;
                        }
                        Thread.Sleep(500);
                    }
                }
                // Only a run without any failed step clears IsOneTest. After a failure the flag
                // stays set, so CommValidate keeps blocking other commands until the button is
                // pressed again.
                if (failIndex == 0)
                {
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "一键测试成功!");
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        btnOneTest.DataContext = false;
                    }));
                    IsOneTest = false;
                }
                else
                {
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "一键测试失败!");
                }
                var mySkippedState = await App.TcpHelper.StartAutoRead();
                if (!mySkippedState)
                {
                    App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.DEBUG, "TCP事件返回设置不成功，请联系管理员");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception shows its stack trace, clears the test state and tries to turn
                // auto-read back on, so later replies reach ReceiveByte again.
                MessageBox.Show(ex.StackTrace);
                IsOneTest = false;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    btnOneTest.DataContext = false;
                }));
                if (App.TcpHelper != null) await App.TcpHelper.StartAutoRead();
            }
        }

        /// <summary>
        /// Clears the people-counter groups on screen only. Nothing is sent until
        /// btnWriteSensor_Click writes them, at which point blank boxes become 0.
        /// </summary>
        private void Delete_People(object sender, RoutedEventArgs e)
        {
            BothwayCheck.IsChecked = false;
            BothwayStart.Text = "";
            BothwayEnd.Text = "";
            BinPeopleCheck.IsChecked = false;
            BinPeopleStart.Text = "";
            BinPeopleEnd.Text = "";
        }

        private void Delete_Envi(object sender, RoutedEventArgs e)
        {
            WuCheck.IsChecked = false;
            WuStart.Text = "";
            WuEnd.Text = "";
            SanCheck.IsChecked = false;
            SanStart.Text = "";
            SanEnd.Text = "";
        }
        /// <summary>
        /// 开启lora关闭lora
        /// </summary>
        private uint loraChecked = 0;
        /// <summary>
        /// Any radio button other than loraRbtOpen sets the mode flag to 0. btnWritelora_Click
        /// sends this value.
        /// </summary>
        void loraRbt_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null) return;
            if (rb.Name == "loraRbtOpen")
            {
                loraChecked = 1;
            }
            else
            {
                loraChecked = 0;
            }
        }

        private void btnReadlora_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The reply arrives as code 0x4C and is handled by LoraWriteOutputStateParam.
            byte[] sendData = cmd.GetReadLoraPatternCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(sendData);
        }

        private void btnWritelora_Click(object sender, RoutedEventArgs e)
        {
            // Sends the open/close flag and the selected mode value. The mode must be selected, or
            // SelectedValue.ToString() throws.
            byte[] sendData = cmd.GetWriteLoraPatternCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, loraChecked, uint.Parse(loraStart.SelectedValue.ToString()));
            SendData(sendData);
        }

        private void btnReadloraInformat_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The reply is a 0x50 frame with byte 5 = 0x0C and byte 9 = 0x03, shown in MHz by
            // LoraWriteOutputStateInformation.
            byte[] sendData = cmd.GetReadLoraInformationCmd(1, App.DeviceLocalAddress);
            SendData(sendData);
        }

        private void btnWriteloraInformat_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(InformationTxt.Text)) return;
            if (!double.TryParse(InformationTxt.Text, out double infoValue)) return;
            // Converts the MHz text back to a channel code, (MHz - 410) × 2, and the uint cast
            // drops any fraction. Example: 435.5 gives 51, and 435.3 gives 50.6, then 50.
            byte[] sendData = cmd.GetWriteLoraInforamtionCmd(1, App.DeviceLocalAddress, (uint)(string.IsNullOrEmpty(InformationTxt.Text) ? 0 : ((infoValue - 410) * 2)));
            SendData(sendData);
        }
        private void btnReadloraRate_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            byte[] sendData = cmd.GetReadLoraRateCmd(1, App.DeviceLocalAddress);
            SendData(sendData);
        }
        private void btnWriteloraRate_Click(object sender, RoutedEventArgs e)
        {
            // Sends the rate's xh (0 to 17), not its bps text.
            uint loraRateValues = uint.Parse(loraRate.SelectedValue.ToString());
            byte[] sendData = cmd.GetWriteLoraRateCmd(1, App.DeviceLocalAddress, loraRateValues);
            SendData(sendData);
        }
        private void btnWriteloraData_Click(object sender, RoutedEventArgs e)
        {
            byte[] sendData = cmd.GetWriteLoraDataCmd(1, App.DeviceLocalAddress);
            SendData(sendData);
        }
        private void btnWriteloraRecover_Click(object sender, RoutedEventArgs e)
        {
            byte[] sendData = cmd.GetWriteLoraRecoverCmd(1, App.DeviceLocalAddress);
            SendData(sendData);
        }
        private void ReadVersion_Click(object sender, RoutedEventArgs e)
        {
            var isPostCK = CommValidate("");
            if (!isPostCK) return;
            // The reply is code 0x56, and ReceiveByte formats it into the hardware and software
            // version boxes.
            byte[] sendData = cmd.GetReadVersionCmd(1, App.DeviceLocalAddress);
            SendData(sendData);
        }

        private void ReadUpload_Click(object sender, RoutedEventArgs e)
        {
            // The reply is a 0x50 frame with byte 5 = 0x03 and byte 9 = 0x0A, which sets uploadTcp
            // by index.
            byte[] sendData = cmd.GetReadUploadTcpCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(sendData);
        }

        private void WriteUpload_Click(object sender, RoutedEventArgs e)
        {
            // Sends the selected xh, which equals the index the read reply uses.
            byte[] sendData = cmd.GetWriteUploadTcpCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, uint.Parse(uploadTcp.SelectedValue.ToString()));
            SendData(sendData);
        }

        private void ReadWuType_Click(object sender, RoutedEventArgs e)
        {
            byte[] sendData = cmd.GetReadWuTypeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress);
            SendData(sendData);
        }

        private void WriteWuType_Click(object sender, RoutedEventArgs e)
        {
            // Sends the xh of the selected type. The 0x46 read reply selects by index, and the two
            // agree because the entries are 0 and 1 in order.
            byte[] sendData = cmd.GetWriteWuTypeCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, uint.Parse(wuType.SelectedValue.ToString()));
            SendData(sendData);
        }
        /// <summary>
        /// Static twin of ToHexString, used for the version digits. It returns "" for null, and an
        /// empty array also gives "".
        /// </summary>
        public static string ByteToHexString(byte[] data)
        {
            if (data == null) return "";
            string powerStr = "";
            foreach (byte by in data)
            {
                powerStr += by.ToString("X2");
            }
            return powerStr;
        }
    }
}
