/*
 * Drives a device test page: it builds command frames through cmd, sends each frame over every
 * open channel, and routes each validated reply by its function byte to a handler that updates the
 * bound MoData model. Buttons either send one request or toggle a background thread that repeats a
 * request until its flag is cleared, and CommValidate keeps a second poll or the one-key test from
 * starting while one is running. A separate thread repaints the output indicators every 200 ms
 * from their State values. The production tests bypass the shared channels: they open their own
 * SerialPort objects, sp and sp2, by COM name and compare the text sent with the text received.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SOLLEVEX;

namespace SPYJZDW100B
{
    public partial class MainPage : TestToolMain.BasePage
    {
        /// <summary>
        /// sp and sp2 are used only by the test helpers, which create them when needed, open them
        /// by COM name, and close and clear them after an exchange so the next test can bind them
        /// to other ports.
        /// </summary>
        private SerialPort sp;
        private SerialPort sp2;

        /// <summary>
        /// cmd builds every outgoing frame and parses every reply; handlers pass it the raw bytes
        /// plus key names and read the results back from the returned dictionary by those same
        /// keys.
        /// </summary>
        CommandHelper.SPYJZDW100BCmd cmd = new CommandHelper.SPYJZDW100BCmd();
        /// <summary>
        /// Card type sent with the read-card command; RadioButton_Checked sets it to 1, 2 or 3 from
        /// the chosen radio button.
        /// </summary>
        uint Cardxh = 1;
        /// <summary>
        /// Each of these Is... flags keeps one background polling loop alive, and clearing it lets
        /// that loop end after its current sleep. CommValidate reads the flags to refuse other
        /// commands while a poll runs.
        /// </summary>
        bool IsReadInputState = false;
        bool IsReadOutputState = false;
        bool IsReadCountValues = false;
        bool IsReadFxCountValues = false;
        bool IsReadADValues = false;
        /// <summary>
        /// Keeps OutputStateThread repainting; it starts true because the constructor launches that
        /// thread, and OnPageHide and OnPageShow clear and restore it.
        /// </summary>
        bool IsOutputState = true;
        List<ADPatternModel> ADPatternList = new List<ADPatternModel>();
        List<WuxianVersion> WuxianVersionList = new List<WuxianVersion>();
        MoData mo = new MoData();
        /// <summary>
        /// Remembers the state requested by the last write-all command (index 9) so that
        /// HandleWriteOutputStateParam can copy it to every indicator when the acknowledgement
        /// arrives; it is -1 until the first such write.
        /// </summary>
        int AllOutputState = -1;
        /// <summary>
        /// Step of the three-click cycle in btnWriteOutputState2_Click: 1 means all on next, 2
        /// means all off next, 3 means start the sweep thread.
        /// </summary>
        int nums = 1;
        /// <summary>
        /// Switch value sent by btnWriteRF_Click: 1 when the RFSwitchOpen radio button is checked,
        /// 0 otherwise.
        /// </summary>
        uint RFSwitchValues = 0;
        public MainPage()
        {
            InitializeComponent();
            // Every slot of each model array is replaced with a fresh model before the page is
            // bound. Plain counters start at 0 with step 1 and 0.01 delay and close times, the
            // same values ReductThread later writes back to the device.
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                CountModel countModel = new CountModel();
                countModel.Values = 0;
                countModel.ParamStepValues =1;
                countModel.ParamDelayValues = 0.01;
                countModel.ParamCloseValues = 0.01;
                mo.CountArray[i] = countModel;
            }
            // Direction counters start with jinValues and chuValues at 0 and with 0.05 delay and
            // close times.
            for (int i = 0; i < mo.CountFxArray.Count(); i++)
            {
                CountModel countModel = new CountModel();
                countModel.jinValues = 0;
                countModel.chuValues = 0;
                countModel.ParamStepValues = 1;
                countModel.ParamDelayValues = 0.05;
                countModel.ParamCloseValues = 0.05;
                mo.CountFxArray[i] = countModel;
            }

            // Input and output states start at -1, which OutputStateThread paints gray until a
            // real state is read.
            for (int i = 0; i < mo.InputStateArray.Count(); i++)
            {
                StateModel stateModel = new StateModel();
                stateModel.State = -1;
                mo.InputStateArray[i] = stateModel;
            }
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                StateModel stateModel = new StateModel();
                stateModel.State = -1;
                stateModel.TwinkOFF = 0.1;
                stateModel.TwinkON = 0.1;
                mo.OutputStateArray[i] = stateModel;
            }

            for (int i = 0; i < mo.ADArray.Count(); i++)
            {
                ADModel adModel = new ADModel();
                adModel.values = 0;
                mo.ADArray[i] = adModel;
            }
            // The DataContext is set only after the arrays are filled, so the bindings see the
            // initialized models.
            this.DataContext = mo;


            // The AD mode list has two entries with pattern values 0 and 1; that number is what
            // btnWriteADPattern_Click sends.
            ADPatternList.Add(new ADPatternModel() { PatternValues=0, PatternName="单端" });
            ADPatternList.Add(new ADPatternModel() { PatternValues = 1, PatternName = "差分" });
            cbADPattern.ItemsSource = ADPatternList;
            cbADPattern.SelectedValue = 0;

            // Builds three frequency bands of eight channels each. Band i starts at 427.5 + 4*i (a
            // 3.5 step plus a 0.5 gap) and is labelled up to start + 3.5, so i=0 gives
            // "427.5M-431M", i=1 gives "431.5M-435M" and i=2 gives "435.5M-439M". Channel j in a
            // band is labelled start + 0.5*j; for example j=7 in the first band gives "(7)431MHz".
            // Bands are numbered from 1 and channels from 0.
            double fStart = 427.5;
            for (int i = 0; i < 3; i++)
            {
                WuxianVersion wuxianVersion = new WuxianVersion();
                wuxianVersion.xh = i + 1;
                double fstartI = fStart + i * 3.5 + i * 0.5;
                wuxianVersion.xhName = fstartI + "M-" + (fStart + (i + 1) * 3.5 + i * 0.5) + "M";
                wuxianVersion.WuxianXinList = new List<WuxianXin>();
                for (int j = 0; j <= 7; j++)
                {
                    WuxianXin wuxianXin = new WuxianXin();
                    wuxianXin.xh = j;
                    wuxianXin.xhName = "(" + j + ")" + (fstartI + j * 0.5) + "MHz";
                    wuxianVersion.WuxianXinList.Add(wuxianXin);
                }
                WuxianVersionList.Add(wuxianVersion);

            }

            // cbRFChannel gets its items from the selected band in cbRFVersion_SelectionChanged;
            // the initial selected value here is 2.
            cbRFVersion.ItemsSource = WuxianVersionList;
            cbRFVersion.SelectedValue = 2;

            // Power levels are the strings "0" to "7". btnWriteRF_Click converts the selected
            // string to a number, and HandleReadRFParam selects the item by the string it
            // receives.
            string[] rfpowers = new string[] { "0", "1", "2", "3", "4", "5", "6", "7" };
            cbRFPower.ItemsSource = rfpowers;
            cbRFPower.SelectedItem = "0";

            // The indicator thread is a background thread, so it does not keep the process alive;
            // it runs until IsOutputState is cleared.
            Thread OutputStateThread = new Thread(new ThreadStart(this.OutputStateThread));
            OutputStateThread.IsBackground = true;
            OutputStateThread.Start();
        }

        /// <summary>
        /// Maps each output State to a color every 200 ms: 1 is green, 0 is black, and -1 or any
        /// other unlisted value is gray (#cccccc). State 2 flips between green and Transparent on
        /// each pass, so a flashing output blinks with a 400 ms period. Entry 0, the all-outputs
        /// summary, is painted by the same rules.
        /// </summary>
        private void OutputStateThread()
        {
            while (IsOutputState)
            {
                for (int i = 0; i < mo.OutputStateArray.Count(); i++)
                {
                    int state = mo.OutputStateArray[i].State;
                    if (state==1)
                    {
                        mo.OutputStateArray[i].Color = "green";
                    }
                    else if (state==0)
                    {
                        mo.OutputStateArray[i].Color = "black";
                    }
                    else if (state == 2)
                    {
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

        #region 接收数据
        /// <summary>
        /// 处理串口数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// 处理TCP客户端数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// 处理TCP服务端数据
        /// </summary>
        /// <param name="bytes"></param>
        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// Single entry point for replies from all three channels. A frame is handled only when
        /// cmd.CheckReceiceData reports DataCorrect as "true"; the byte at offset 6 then picks the
        /// handler, and most handlers treat the byte at offset 9 as the requested index. Write
        /// acknowledgements that carry no data only add a log line, 0x21 is accepted and ignored,
        /// and any other code logs an unknown-product message.
        /// </summary>
        private void ReceiveByte(byte[] bytes)
        {
            Dictionary<string, string> dRes = cmd.CheckReceiceData(bytes); ;
            if (dRes["DataCorrect"] == "true")
            {
                switch (bytes[6])
                {
                    case 0x44:
                        HandleReadCard(bytes);
                        break;
                    case 0x51://读计数值或计数参数
                        HandleReadCountParam(bytes);
                        break;
                    case 0x71:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "写计数值/参数成功");
                        break;
                    case 0x43://读带方向计数值或参数
                        HandleReadFxCount(bytes);
                        break;
                    case 0x63:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, string.Format("写第{0}组带方向计数值成功",bytes[9]));
                        break;
                    case 0x49://读输入状态
                        HandleReadInputState(bytes);
                        break;
                    case 0x4F://读输出状态或参数
                        HandleReadOutputStateParam(bytes);
                        break;
                    case 0x6F:
                        HandleWriteOutputStateParam(bytes);
                        break;
                    case 0x55://读AD
                        HandleReadAD(bytes);
                        break;
                    case 0x75:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "写AD采集模式成功");
                        break;
                    case 0x50:
                        HandleReadRFParam(bytes);
                        break;
                    case 0x70:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "写RF参数成功");
                        break;
                    case 0x41:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "读地址成功");
                        break;
                    case 0x61:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "写地址成功");
                        break;
                    case 0x21:
                        break;
                    default:
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "未找到相关产品");
                        break;
                }
            }
            else
            {
                TestToolMain.App.AddSerialPortLog(TestToolMain.LogEntity.LogLevelEnum.ERROR,  dRes["DataNotCorrectReason"]);
                // A rejected frame whose first byte is neither 0x2A nor 0x3A is also logged as
                // GB2312 text, so plain-text output from the device appears readable in the system
                // log.
                if (bytes[0]!= 0x2A && bytes[0] != 0x3A)
                {
                    TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, System.Text.Encoding.GetEncoding("gb2312").GetString(bytes));
                }
            }
        }


        /// <summary>
        /// Each frame goes out on every channel: the serial and TCP client helpers are skipped when
        /// null, and TcpServerSendData is called every time.
        /// </summary>
        public void SendData(byte[] redata)
        {
            //串口发送
            TestToolMain.App.SerialPortHelper?.SendData(redata);
            //tcpclient发送
            TestToolMain.App.TcpHelper?.SendDataSync(redata);
            //tcpserver发送
            TestToolMain.App.TcpServerSendData(redata);
        }

        #endregion 接收数据

        #region BasePage的三个方法

        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// Hiding the page clears every loop flag, so all polling threads and the indicator thread
        /// finish after their current sleep.
        /// </summary>
        public override void OnPageHide()
        {
            IsReadInputState = false;
            IsReadOutputState = false;
            IsReadCountValues = false;
            IsOutputState = false;
            IsReadFxCountValues = false;
            IsReadADValues = false;
        }

        /// <summary>
        /// Only the indicator thread is restarted on show; polls stopped by OnPageHide have to be
        /// started again from their buttons.
        /// </summary>
        public override void OnPageShow()
        {
            if (!IsOutputState)
            {
                IsOutputState = true;
                Thread outputStateThread = new Thread(new ThreadStart(this.OutputStateThread));
                outputStateThread.IsBackground = true;
                outputStateThread.Start();
            }
        }
        #endregion

        #region 计数值

        /// <summary>
        /// 读计数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadCount_Click(object sender, RoutedEventArgs e)
        {
            // Passing the flag's own name lets CommValidate accept this click while this poll is
            // running, so the same button can stop it; any other running poll blocks the click.
            // The true or false DataContext carries the on/off state to the button.
            bool b = CommValidate("IsReadCountValues");
            if (!b) return;
            if (IsReadCountValues)
            {
                IsReadCountValues = false;
                btnReadCount.DataContext = false;
                return;
            }
            else
            {
                IsReadCountValues = true;
                btnReadCount.DataContext = true;
                Thread thread = new Thread(new ThreadStart(this.ReadCountThread));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Requests index 9 once a second; HandleReadCountParam treats indexes 1 to 9 as counter
        /// values, so each reply refreshes the Values of CountArray.
        /// </summary>
        private void ReadCountThread()
        {
            while (IsReadCountValues)
            {
                byte[] data = cmd.GetReadCountParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 9);
                SendData(data);
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 写计数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWriteCount_Click(object sender, RoutedEventArgs e)
        {
            // Sends every counter value of CountArray in one write frame at index 9; the 0x71
            // acknowledgement is only logged.
            bool b = CommValidate("");
            if (!b) return;
            uint[] CountValues = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                CountValues[i] = mo.CountArray[i].Values;
            }
            byte[] data = cmd.GetWriteCountCmd(TestToolMain.App.DeviceLocalAddress, 1, 9, CountValues);
            SendData(data);
        }

        /// <summary>
        /// 读计数参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadCountParam_Click(object sender, RoutedEventArgs e)
        {
            // Index 19 lies in the 11 to 19 range that HandleReadCountParam parses as step, delay
            // and close parameters.
            bool b = CommValidate("");
            if (!b) return;
            byte[] data = cmd.GetReadCountParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19);
            SendData(data);
        }

        /// <summary>
        /// 写计数参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWriteCountParam_Click(object sender, RoutedEventArgs e)
        {
            // The three parameter arrays are filled in CountArray order, so position i in each
            // array belongs to the same counter.
            bool b = CommValidate("");
            if (!b) return;
            uint[] StepValues = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                StepValues[i] = mo.CountArray[i].ParamStepValues;
            }
            double[] DelayValues = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DelayValues[i] = mo.CountArray[i].ParamDelayValues;
            }
            double[] CloseValues = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                CloseValues[i] = mo.CountArray[i].ParamCloseValues;
            }
            byte[] data = cmd.GetWriteCountParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19, StepValues, DelayValues, CloseValues);
            SendData(data);
        }

        /// <summary>
        /// Index 1 to 9 means counter values and 11 to 19 means counter parameters; 0, 10 and
        /// anything above 19 are logged with the reply in hex. cmd returns each list as a
        /// comma-separated string whose i-th item goes to CountArray[i]. For parameters the step
        /// list's length bounds all three loops, so the delay and close lists are read for as many
        /// items as the step list has.
        /// </summary>
        private void HandleReadCountParam(byte[] redata)
        {
            if (redata[9] > 0 && redata[9] <= 9)//计数器
            {
                string CountKey = "CountKey";
                Dictionary<string, string> dRes = cmd.HandleReadCountResponse(redata, CountKey);
                if (dRes!=null)
                {
                    string[] CountValues = dRes[CountKey].Split(',');
                    for (int i = 0; i < CountValues.Count(); i++)
                    {
                        mo.CountArray[i].Values = cmd.StrToUints(CountValues[i]);
                    }
                }

            }
            else if (redata[9] > 10 && redata[9] <= 19)//计数参数
            {
                string StepKey = "StepKey";
                string DelayKey = "DelayKey";
                string CloseKey = "CloseKey";
                Dictionary<string, string> dRes = cmd.HandleReadCountParamResponse(redata, StepKey, DelayKey, CloseKey);
                if (dRes != null)
                {
                    string[] StepValues = dRes[StepKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamStepValues = cmd.StrToUints(StepValues[i]);
                    }

                    string[] DelayValues = dRes[DelayKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamDelayValues = cmd.StrToDouble(DelayValues[i]);
                    }

                    string[] CloseValues = dRes[CloseKey].Split(',');
                    for (int i = 0; i < StepValues.Count(); i++)
                    {
                        mo.CountArray[i].ParamCloseValues = cmd.StrToDouble(CloseValues[i]);
                    }
                }

            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "读计数值/参数序号不正确，返回指令:"+CommandHelper.BaseCmd.ByteToHexString(redata));
            }
        }

        #endregion 计数值

        #region 带方向计数值

        /// <summary>
        /// 读计数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadFxCount_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as btnReadCount_Click, under the IsReadFxCountValues key.
            bool b = CommValidate("IsReadFxCountValues");
            if (!b) return;
            if (IsReadFxCountValues)
            {
                IsReadFxCountValues = false;
                btnReadFxCount.DataContext = false;
                return;
            }
            else
            {
                IsReadFxCountValues = true;
                btnReadFxCount.DataContext = true;
                Thread thread = new Thread(new ThreadStart(this.ReadFxCountThread));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Each pass asks for every direction group in turn, numbered from 1, with 500 ms between
        /// requests; with four groups, for example, one full refresh takes about 2 s. Unlike the
        /// plain counters, these frames are addressed to DeviceTargetAddress instead of a fixed 1.
        /// </summary>
        private void ReadFxCountThread()
        {
            while (IsReadFxCountValues)
            {
                for (uint i = 1; i <= mo.CountFxArray.Count(); i++)
                {
                    byte[] data = cmd.GetReadFxCountCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, i);
                    SendData(data);
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// The index byte selects the group: 1 to 4 maps to CountFxArray[index - 1] and updates its
        /// jinValues and chuValues. Other indexes and a null result from cmd change nothing.
        /// </summary>
        private void HandleReadFxCount(byte[] redata)
        {
            if (redata[9] > 0 && redata[9] <= 4)//计数器
            {
                string jinCountKey = "jinCountKey";
                string chuCountKey = "chuCountKey";
                Dictionary<string, string> dRes = cmd.HandleReadFxCountResponse(redata, jinCountKey,chuCountKey);
                if (dRes != null)
                {
                    mo.CountFxArray[redata[9] - 1].jinValues = cmd.StrToUints(dRes[jinCountKey]);
                    mo.CountFxArray[redata[9] - 1].chuValues = cmd.StrToUints(dRes[chuCountKey]);
                }
            }
        }

        /// <summary>
        /// 写带方向计数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWriteFxCount_Click(object sender, RoutedEventArgs e)
        {
            // Sends one write per group, numbered from 1, with 500 ms between frames. The sleeps
            // run on the UI thread, so the window waits until every group is sent. Each 0x63
            // acknowledgement logs the group number taken from byte 9.
            bool b = CommValidate("");
            if (!b) return;
            for (uint i = 0; i < mo.CountFxArray.Count(); i++)
            {
                byte[] data = cmd.GetWriteFxCountCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, i+1, mo.CountFxArray[i].jinValues, mo.CountFxArray[i].chuValues);
                SendData(data);
                System.Threading.Thread.Sleep(500);
            }
        }
        #endregion 带方向计数值

        #region 输入状态
        /// <summary>
        /// 读输入状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadInputState_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("IsReadInputState");
            if (!b) return;
            if (IsReadInputState)
            {
                IsReadInputState = false;
                btnReadInputState.DataContext = false;
                return;
            }
            else
            {
                IsReadInputState = true;
                btnReadInputState.DataContext = true;
                Thread thread = new Thread(new ThreadStart(this.ReadInputStateThread));
                thread.IsBackground = true;
                thread.Start();
            }
        }
        /// <summary>
        /// Polls index 17 every second; HandleReadInputState takes the states from the data bytes
        /// of each reply.
        /// </summary>
        private void ReadInputStateThread()
        {
            while (IsReadInputState)
            {
                byte[] data = cmd.GetReadInputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, 17);
                SendData(data);
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Takes up to 16 bytes starting at offset 10, one per input. If the reply holds fewer
        /// bytes than InputStateArray has entries, the check fails on the first pass and the method
        /// returns before changing anything; otherwise entry i gets byte i.
        /// </summary>
        private void HandleReadInputState(byte[] redata)
        {
            byte[] State = redata.Skip(10).Take(16).ToArray();
            for (int i = 0; i < mo.InputStateArray.Count(); i++)
            {
                if (mo.InputStateArray.Count() > State.Count()) return;
                mo.InputStateArray[i].State = State[i];
            }
        }
        #endregion 输入状态

        #region 输出状态

        /// <summary>
        /// 读输出状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadOutputState_Click(object sender, RoutedEventArgs e)
        {
            // Sends a single index 9 read rather than starting a poll; the 0x4F reply goes to
            // HandleReadOutputStateParam.
            bool b = CommValidate("IsReadOutputState");
            if (!b) return;
            byte[] data = cmd.GetReadOutputStateParamCmd(TestToolMain.App.DeviceLocalAddress,1,9);
            SendData(data);
        }

        /// <summary>
        /// Repeats the index 9 output-state read every second while IsReadOutputState is set.
        /// </summary>
        private void ReadOutputStateThread()
        {
            while (IsReadOutputState)
            {
                byte[] data = cmd.GetReadOutputStateParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 9);
                SendData(data);
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 读输出参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadOutputParam_Click(object sender, RoutedEventArgs e)
        {
            // Index 19 falls in the 11 to 19 parameter range of HandleReadOutputStateParam.
            bool b = CommValidate("");
            if (!b) return;
            byte[] data = cmd.GetReadOutputStateParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19);
            SendData(data);
        }

        /// <summary>
        /// 写输出参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWriteOutputParam_Click(object sender, RoutedEventArgs e)
        {
            // The parameter arrays have one slot fewer than OutputStateArray because entry 0 is
            // the summary: slot i holds channel i+1, and the guard skips the last i, whose i+1
            // would be past the end. The frame takes the TwinkON values before the TwinkOFF
            // values.
            bool b = CommValidate("");
            if (!b) return;
            uint[] SaveValues = new uint[mo.OutputStateArray.Count()-1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i+1)>= mo.OutputStateArray.Count()) continue;
                SaveValues[i] = mo.OutputStateArray[i+1].SaveFlag;
            }
            double[] TwinkOFFValues = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i + 1) >= mo.OutputStateArray.Count()) continue;
                TwinkOFFValues[i] = mo.OutputStateArray[i+1].TwinkOFF;
            }
            double[] TwinkONValues = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i + 1) >= mo.OutputStateArray.Count()) continue;
                TwinkONValues[i] = mo.OutputStateArray[i+1].TwinkON;
            }

            byte[] data = cmd.GetWriteOutputParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19, SaveValues, TwinkONValues, TwinkOFFValues);
            SendData(data);
        }

        /// <summary>
        /// Each click advances a three-step cycle. The first click turns all outputs on and the
        /// second turns them off, each as one write at index 9 with eight values; the third click
        /// starts the sweep thread and returns the cycle to step 1. AllOutputState is set before
        /// sending so the 0x6F acknowledgement for index 9 can apply it to every indicator.
        /// </summary>
        private void btnWriteOutputState2_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;

            uint[] values = new uint[8];
            byte[] data=null;
            switch (nums)
            {
                case 1:
                    AllOutputState = (int)StatusEnum.OPEN;
                    for (int i = 0; i < values.Count(); i++)
                    {
                        values[i] = 1;
                    }
                    data = cmd.GetWriteOutputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, 9, values);
                    SendData(data);
                    nums++;
                    break;
                case 2:
                    AllOutputState = (int)StatusEnum.CLOSE;
                    for (int i = 0; i < values.Count(); i++)
                    {
                        values[i] = 0;
                    }
                    data = cmd.GetWriteOutputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, 9, values);
                    SendData(data);
                    nums++;
                    break;
                case 3:
                    nums = 1;
                    Thread thread = new Thread(new ThreadStart(this.WriteOutputStateThread));
                    thread.IsBackground = true;
                    thread.Start();
                    break;
                default:
                    break;
            }
           
        }


        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// 写输出状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ellipse_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;
            // The clicked ellipse's name picks the channel, and the value sent is the opposite of
            // its displayed state (via ChangeOutputState2). The display changes only when the
            // acknowledgement arrives. A name not in the list leaves address 1 and value 0.
            Ellipse ellipse = sender as Ellipse;
            if (ellipse == null) return;
            uint[] values = new uint[1];
            uint address = 1;
            switch (ellipse.Name)
            {
                case "elOutState1":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[1].State);
                    address = 1;
                    break;
                case "elOutState2":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[2].State);
                    address = 2;
                    break;
                case "elOutState3":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[3].State);
                    address = 3;
                    break;
                case "elOutState4":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[4].State);
                    address = 4;
                    break;
                case "elOutState5":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[5].State);
                    address = 5;
                    break;
                case "elOutState6":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[6].State);
                    address = 6;
                    break;
                case "elOutState7":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[7].State);
                    address = 7;
                    break;
                case "elOutState8":
                    values[0] = (uint)ChangeOutputState2(mo.OutputStateArray[8].State);
                    address = 8;
                    break;
            }
            byte[] data = cmd.GetWriteOutputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, address, values);
            SendData(data);
        }


        private void btnWriteOutputState_Click(object sender, RoutedEventArgs e)
        {
            // Starts the same sweep as the third click of btnWriteOutputState2_Click.
            Thread thread = new Thread(new ThreadStart(this.WriteOutputStateThread));
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// Runs three rounds over channels 1 to the last, switching each on and then off. After
        /// every write it sends an index 17 input-state read, so input replies reach
        /// HandleReadInputState during the sweep. Each step takes 600 ms; with eight channels the
        /// sweep lasts about 3 × 8 × 2 × 0.6 = 28.8 s. The button text is changed through the
        /// dispatcher because this runs on a background thread.
        /// </summary>
        private void WriteOutputStateThread()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                btnWriteOutputState.Content = "写入中...";
            }));
            for (int j = 0; j < 3; j++)
            {
                for (int i = 1; i < mo.OutputStateArray.Count(); i++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        uint[] values = new uint[1];
                        if (k==0)
                        {
                            values[0] = 1;
                        }
                        else
                        {
                            values[0] = 0;
                        }
                        // cmd.StrToUints(i.ToString()) turns the loop index into the uint channel
                        // address.
                        byte[] data = cmd.GetWriteOutputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, cmd.StrToUints(i.ToString()), values);
                        SendData(data);
                        System.Threading.Thread.Sleep(100);

                        byte[] redata = cmd.GetReadInputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, 17);
                        SendData(redata);
                        System.Threading.Thread.Sleep(500);
                    }

                }
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                btnWriteOutputState.Content = "轮询写输出状态";
            }));
        }

        /// <summary>
        /// Two-way toggle used for clicks and their acknowledgements: OPEN becomes CLOSE, and every
        /// other state, including FLASH and -1, becomes OPEN.
        /// </summary>
        public int ChangeOutputState2(int State)
        {
            if (State == (int)StatusEnum.OPEN)
            {
                return (int)StatusEnum.CLOSE;
            }
            else
            {
                return (int)StatusEnum.OPEN;
            }
        }

        /// <summary>
        /// Three-way cycle OPEN → FLASH → CLOSE → OPEN; any other value, such as -1, goes to OPEN.
        /// </summary>
        public int ChangeOutputState(int State)
        {
            if (State == (int)StatusEnum.OPEN)
            {
                return (int)StatusEnum.FLASH;
            }
            else if (State == (int)StatusEnum.FLASH)
            {
                return (int)StatusEnum.CLOSE;
            }
            else if (State == (int)StatusEnum.CLOSE)
            {
                return (int)StatusEnum.OPEN;
            }
            else
            {
                return (int)StatusEnum.OPEN;
            }
        }
        /// <summary>
        /// Index 1 to 9 is a state-write acknowledgement. Index 9 applies AllOutputState to every
        /// entry including the summary, and indexes 1 to 8 toggle that one channel, matching the
        /// value Ellipse_MouseLeftButtonDown1 sent. Because the display is toggled rather than set
        /// from a value, it stays in step only while each write gets exactly one acknowledgement.
        /// Other indexes, such as a parameter write at 19, are logged as a parameter-write success.
        /// </summary>
        private void HandleWriteOutputStateParam(byte[] redata)
        {
            if (redata[9] >= 1 && redata[9]<= 9)//写状态
            {
                switch (redata[9])
                {
                    case 9:
                        OutputStateChange(AllOutputState);
                        break;
                    case 1:
                        mo.OutputStateArray[1].State = ChangeOutputState2(mo.OutputStateArray[1].State);
                        break;
                    case 2:
                        mo.OutputStateArray[2].State = ChangeOutputState2(mo.OutputStateArray[2].State);
                        break;
                    case 3:
                        mo.OutputStateArray[3].State = ChangeOutputState2(mo.OutputStateArray[3].State);
                        break;
                    case 4:
                        mo.OutputStateArray[4].State = ChangeOutputState2(mo.OutputStateArray[4].State);
                        break;
                    case 5:
                        mo.OutputStateArray[5].State = ChangeOutputState2(mo.OutputStateArray[5].State);
                        break;
                    case 6:
                        mo.OutputStateArray[6].State = ChangeOutputState2(mo.OutputStateArray[6].State);
                        break;
                    case 7:
                        mo.OutputStateArray[7].State = ChangeOutputState2(mo.OutputStateArray[7].State);
                        break;
                    case 8:
                        mo.OutputStateArray[8].State = ChangeOutputState2(mo.OutputStateArray[8].State);
                        break;
                }
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "写输出参数成功!");
            }

        }
        /// <summary>
        /// Sets every entry, index 0 included, to the given state.
        /// </summary>
        private void OutputStateChange(int state)
        {
            for (int j = 0; j < mo.OutputStateArray.Count(); j++)
            {
                mo.OutputStateArray[j].State = state;
            }
        }

        /// <summary>
        /// For index 1 to 9, the comma list of states is copied to the channels starting at entry
        /// 1, and entry 0 is then set as a summary. It becomes OPEN if every channel is OPEN, else
        /// CLOSE if every channel is CLOSE, else FLASH if every channel is FLASH, else BREAK (-1);
        /// for example, states 1,1,0,... give BREAK, which the indicator thread paints gray. Index
        /// 11 to 19 fills SaveFlag, TwinkON and TwinkOFF for the channels from entry 1.
        /// </summary>
        private void HandleReadOutputStateParam(byte[] redata)
        {
            if (redata[9] >= 1 && redata[9] <= 9)//读输出状态
            {
                string OutputStateKey = "OutputStateKey";
                Dictionary<string, string> dRes = cmd.HandleReadOutputStateCmdResponse(redata, OutputStateKey);
                if (dRes!=null)
                {
                    // int.Parse throws if any item in the list is not an integer.
                    int[] State = Array.ConvertAll<string, int>(dRes[OutputStateKey].Split(','), int.Parse);
                    for (int i = 0; i < mo.OutputStateArray.Count(); i++)
                    {
                        if (i >= State.Count()) continue;
                        mo.OutputStateArray[i+1].State = State[i];
                    }
                    int num = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == (int)StatusEnum.OPEN).Count();

                    if (num == (mo.OutputStateArray.Count()- 1))
                    {
                        mo.OutputStateArray[0].State = (int)StatusEnum.OPEN;
                    }
                    else
                    {
                        num = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == (int)StatusEnum.CLOSE).Count();
                        if (num == (mo.OutputStateArray.Count() - 1))
                        {
                            mo.OutputStateArray[0].State = (int)StatusEnum.CLOSE;
                        }
                        else
                        {
                            num = mo.OutputStateArray.Skip(1).ToArray().Where(item => item.State == (int)StatusEnum.FLASH).Count();
                            if (num == (mo.OutputStateArray.Count() - 1))
                            {
                                mo.OutputStateArray[0].State = (int)StatusEnum.FLASH;
                            }
                            else
                            {
                                mo.OutputStateArray[0].State = (int)StatusEnum.BREAK;
                            }
                        }
                    }
                }
            }
            else if (redata[9] >= 11 && redata[9] <= 19)//读输出参数
            {
                string SaveFlagKey = "SaveFlagKey";
                string TwinkONKey = "TwinkONKey";
                string TwinkOFFKey = "TwinkOFFKey";
                Dictionary<string, string> dRes = cmd.HandleReadOutputParamCmdResponse(redata,SaveFlagKey,TwinkONKey,TwinkOFFKey);
                if (dRes != null)
                {
                    string[] SaveFlags = dRes[SaveFlagKey].Split(',');
                    for (int i = 0; i < SaveFlags.Count(); i++)
                    {
                        mo.OutputStateArray[i+1].SaveFlag = cmd.StrToUints(SaveFlags[i]);
                    }

                    string[] TwinkONValues = dRes[TwinkONKey].Split(',');
                    for (int i = 0; i < TwinkONValues.Count(); i++)
                    {
                        mo.OutputStateArray[i+1].TwinkON = cmd.StrToDouble(TwinkONValues[i]);
                    }

                    string[] TwinkOFFValues = dRes[TwinkOFFKey].Split(',');
                    for (int i = 0; i < TwinkOFFValues.Count(); i++)
                    {
                        mo.OutputStateArray[i+1].TwinkOFF = cmd.StrToDouble(TwinkOFFValues[i]);
                    }
                }
            }
        }
        #endregion 输出状态

        #region AD
        /// <summary>
        /// 读AD
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadAD_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as btnReadCount_Click, under the IsReadADValues key.
            bool b = CommValidate("IsReadADValues");
            if (!b) return;
            if (IsReadADValues)
            {
                IsReadADValues = false;
                btnReadAD.DataContext = false;
                return;
            }
            else
            {
                IsReadADValues = true;
                btnReadAD.DataContext = true;
                Thread thread = new Thread(new ThreadStart(this.ReadADThread));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Polls index 17 every second; HandleReadAD treats index 17 as every channel at once.
        /// </summary>
        private void ReadADThread()
        {
            while (IsReadADValues)
            {
                byte[] data = cmd.GetReadADCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, 17);
                SendData(data);
                System.Threading.Thread.Sleep(1000);
            }
        }

        private void btnReadADPattern_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;
            // Index 35 reads the AD mode; HandleReadAD selects the returned value in cbADPattern.
            byte[] data = cmd.GetReadADCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, 35);
            SendData(data);
        }

        private void btnWriteADPattern_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;
            // The selected pattern value (0 or 1 from ADPatternList) is written to index 35; the
            // 0x75 acknowledgement is only logged.
            uint ADPatternValues = cmd.strTouints(cbADPattern.SelectedValue.ToString());
            byte[] data = cmd.GetWriteADCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, 35, ADPatternValues);
            SendData(data);
        }

        /// <summary>
        /// The index byte at offset 9 says what the value string holds. Index 17 is a comma list
        /// for every channel and is applied only when it has at least as many items as ADArray.
        /// Indexes 1 to 4 are one channel, stored at index - 1 when that is within ADArray. Index
        /// 35 is the AD mode, which is set on the combo box through Dispatcher.Invoke. Any other
        /// index is ignored.
        /// </summary>
        private void HandleReadAD(byte[] bytes)
        {
            string valuesKey = "valuesKey";

            Dictionary<string, string> dRes = cmd.HandleReadADResponse(bytes, valuesKey);
            if (dRes!=null)
            {
                string values = dRes[valuesKey];
                byte num = bytes[9];
                if (num == 17)
                {
                    string[] adValues = values.Split(',');
                    for (int i = 0; i < mo.ADArray.Count(); i++)
                    {
                        if (adValues.Count() < mo.ADArray.Count())
                        {
                            return;
                        }
                        mo.ADArray[i].values = cmd.StrToUints(adValues[i]);
                    }
                }
                else if (num >=1 && num<= 4)
                {
                    if (num > mo.ADArray.Count())
                    {
                        return;
                    }
                    if (num ==0 || num > mo.ADArray.Count())
                    {
                        return;
                    }
                    mo.ADArray[num-1].values = cmd.StrToUints(values);
                }
                else if (num == 35)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        cbADPattern.SelectedValue = cmd.StrToUints(values);
                    }));
                }
            }

        }

        #endregion AD

        #region RF参数

        /// <summary>
        /// 读RF参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadRF_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;
            // Asks for the RF settings; the 0x50 reply goes to HandleReadRFParam.
            byte[] data = cmd.GetReadRFParamCmd(TestToolMain.App.DeviceLocalAddress, 1);
            SendData(data);
        }

        /// <summary>
        /// 写RF参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWriteRF_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;

            // The channel value comes from cbRFChannel and the power from the selected "0" to "7"
            // string; both use ?., so an empty selection passes null to cmd.strTouints.
            uint RFChannelValues = cmd.strTouints(cbRFChannel.SelectedValue?.ToString());
            uint RFPowerValues = cmd.strTouints(cbRFPower.SelectedItem?.ToString());
            byte[] data = cmd.GetWriteRFParamCmd(TestToolMain.App.DeviceLocalAddress, 1, RFSwitchValues, RFChannelValues, RFPowerValues);
            SendData(data);
        }

        /// <summary>
        /// Expects a comma list of at least three items: switch, channel and power. A switch of "1"
        /// checks RFSwitchOpen and anything else checks RFSwitchClose. The channel is selected by
        /// value and the power by its string. Shorter lists and a null result are ignored.
        /// </summary>
        private void HandleReadRFParam(byte[] redata)
        {
            string RFParamKey = "RFParamKey";
            Dictionary<string, string> dRes = cmd.HandleReadRFParamCmdResponse(redata, RFParamKey);
            if (dRes != null)
            {
                string RFParamValues = dRes[RFParamKey];
                string[] RFParamValuesArray = RFParamValues.Split(',');
                if (RFParamValuesArray?.Count() >= 3)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (RFParamValuesArray[0] == "1")
                        {
                            RFSwitchOpen.IsChecked = true;
                        }
                        else
                        {
                            RFSwitchClose.IsChecked = true;
                        }
                        cbRFChannel.SelectedValue = RFParamValuesArray[1];
                        cbRFPower.SelectedItem = RFParamValuesArray[2];
                    }));
                }
            }
        }

        /// <summary>
        /// Only the RFSwitchOpen name yields 1; any other radio button routed here yields 0.
        /// </summary>
        private void RadioButtonRF_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton == null) return;
            if (radioButton.Name == "RFSwitchOpen")
            {
                RFSwitchValues = 1;
            }
            else
            {
                RFSwitchValues = 0;
            }
        }

        /// <summary>
        /// Rebuilds the channel list from the chosen band's eight channels and preselects value 7;
        /// the null check covers the moment the selection is cleared.
        /// </summary>
        private void cbRFVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRFVersion.SelectedItem == null) return;
            WuxianVersion wuxianVersion = cbRFVersion.SelectedItem as WuxianVersion;
            int xh = wuxianVersion.xh;
            cbRFChannel.ItemsSource = WuxianVersionList.Find(item => item.xh == xh).WuxianXinList;
            cbRFChannel.SelectedValue = 7;
        }

        #endregion RF参数

        /// <summary>
        /// 读卡指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Names other than the three card buttons leave Cardxh unchanged.
            RadioButton radioButton = sender as RadioButton;
            if (radioButton == null) return;
            if (radioButton.Name == "rbIDCard")
            {
                Cardxh = 1;
            }
            else if (radioButton.Name == "rbICCard")
            {
                Cardxh = 2;
            }
            else if (radioButton.Name == "rbSCCard")
            {
                Cardxh = 3;
            }
        }
        private void btnReadCard_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;
            // Sends the read-card command with the current Cardxh; the 0x44 reply goes to
            // HandleReadCard.
            byte[] data = cmd.GetReadCardCmd(TestToolMain.App.DeviceLocalAddress, 1, Cardxh);
            SendData(data);
        }

        /// <summary>
        /// The card id from cmd is written to tbCard through the application dispatcher; a null
        /// result leaves the text box as it was.
        /// </summary>
        private void HandleReadCard(byte[] redata)
        {
            string CardIdKey = "CardIdKey";
            Dictionary<string, string> result = cmd.HandleReadCardCmdResponse(redata, CardIdKey);
            if (result != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    tbCard.Text = result[CardIdKey].ToString();
                }));
            }
        }

        /// <summary>
        /// The reset runs on a background thread so its 500 ms pauses do not hold up the window.
        /// </summary>
        private void btnReduct_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("");
            if (!b) return;

            Thread thread = new Thread(new ThreadStart(this.ReductThread));
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// Writes fixed default values in order, 500 ms apart: all counter values 0 (index 9);
        /// counter step 1 with 0.01 delay and close (index 19); all eight outputs on (index 9, with
        /// AllOutputState set to OPEN for the acknowledgement); output SaveFlag 0 with both flash
        /// times 0.1 (index 19); and last, the AD mode currently shown in cbADPattern. The last two
        /// frames go out with no pause between them.
        /// </summary>
        private void ReductThread()
        {
            uint[] CountValues = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                CountValues[i] = 0;
            }
            byte[] data = cmd.GetWriteCountCmd(TestToolMain.App.DeviceLocalAddress, 1, 9, CountValues);
            SendData(data);
            System.Threading.Thread.Sleep(500);

            uint[] StepValues = new uint[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                StepValues[i] = 1;
            }
            double[] DelayValues = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                DelayValues[i] = 0.01;
            }
            double[] CloseValues = new double[mo.CountArray.Count()];
            for (int i = 0; i < mo.CountArray.Count(); i++)
            {
                CloseValues[i] = 0.01;
            }
            byte[] data1 = cmd.GetWriteCountParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19, StepValues, DelayValues, CloseValues);
            SendData(data1);

            System.Threading.Thread.Sleep(500);

            uint[] OutValues = new uint[8];
            AllOutputState = (int)StatusEnum.OPEN;
            for (int i = 0; i < OutValues.Count(); i++)
            {
                OutValues[i] = 1;
            }
            byte[] data2 = cmd.GetWriteOutputStateCmd(TestToolMain.App.DeviceLocalAddress, 1, 9, OutValues);
            SendData(data2);

            System.Threading.Thread.Sleep(500);
            uint[] SaveValues = new uint[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i + 1) >= mo.OutputStateArray.Count()) continue;
                SaveValues[i] = 0;
            }
            double[] TwinkOFFValues = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i + 1) >= mo.OutputStateArray.Count()) continue;
                TwinkOFFValues[i] = 0.1;
            }
            double[] TwinkONValues = new double[mo.OutputStateArray.Count() - 1];
            for (int i = 0; i < mo.OutputStateArray.Count(); i++)
            {
                if ((i + 1) >= mo.OutputStateArray.Count()) continue;
                TwinkONValues[i] = 0.1;
            }

            byte[] data3 = cmd.GetWriteOutputParamCmd(TestToolMain.App.DeviceLocalAddress, 1, 19, SaveValues, TwinkONValues, TwinkOFFValues);
            SendData(data3);

            // The combo box belongs to the UI thread, so its value is read through
            // Dispatcher.Invoke from this background thread.
            uint ADPatternValues = Dispatcher.Invoke(() => cmd.strTouints(cbADPattern.SelectedValue.ToString()));
            byte[] data4 = cmd.GetWriteADCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, 35, ADPatternValues);
            SendData(data4);
        }

        /// <summary>
        /// Gate for every command button. With isYzCK true, it needs at least one channel: a serial
        /// helper, a TCP client or a TCP server session. With false, the mode the production tests
        /// use, it refuses while the shared serial helper is open, since those tests open COM ports
        /// themselves. Then, in a fixed order, any running poll or one-key test whose flag name
        /// differs from key blocks the call, logs which one is running and moves focus to its
        /// button.
        /// </summary>
        public bool CommValidate(string key = "", bool isYzCK = true)
        {
            if (isYzCK)
            {
                if (TestToolMain.App.SerialPortHelper == null && TestToolMain.App.TcpHelper == null && !TestToolMain.App.IsTcpServerHasSession())
                {
                    TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "未打开串口或TCP或未选择TCP连接!");
                    return false;
                }
            }
            else
            {
                if (TestToolMain.App.SerialPortHelper != null)
                {
                    TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试请关闭上方串口，否则会影响一键测试的功能!");
                    return false;
                }
            }


            if (IsReadInputState && key != "IsReadInputState")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在读输入状态，请先关闭!");
                btnReadInputState.Focus();
                return false;
            }
            else if (IsReadOutputState && key != "IsReadOutputState")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在读输出状态，请先关闭!");
                btnReadOutputState.Focus();
                return false;
            }
            else if (IsReadCountValues && key != "IsReadCountValues")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在读计数值，请先关闭!");
                btnReadCount.Focus();
                return false;
            }
            else if (IsReadFxCountValues && key != "IsReadFxCountValues")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在读带方向计数值，请先关闭!");
                btnReadFxCount.Focus();
                return false;
            }
            else if (IsReadADValues && key != "IsReadADValues")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在读AD值，请先关闭!");
                btnReadAD.Focus();
                return false;
            }
            else if (IsOneTest && key != "IsOneTest")
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "正在一键测试，请先关闭!");
                btnOneTest.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set while a one-key run is active; after a run with failures it stays set until the
        /// button is clicked again.
        /// </summary>
        private bool IsOneTest = false;


        /// <summary>
        /// Counts failed checks in the current test run; each test button resets it to 0.
        /// </summary>
        private int failIndex = 0;

        /// <summary>
        /// Passing isYzCK as false requires the shared serial helper to be closed. A second click
        /// clears IsOneTest, but OneTestThread never reads that flag, so a run already started
        /// continues to its end.
        /// </summary>
        private void btnOneTest_Click(object sender, RoutedEventArgs e)
        {
            bool b = CommValidate("IsOneTest", false);
            if (!b) return;
            failIndex = 0;
            if (IsOneTest)
            {
                IsOneTest = false;
                btnOneTest.DataContext = false;
                return;
            }
            else
            {
                IsOneTest = true;
                btnOneTest.DataContext = true;
                Thread thread = new Thread(new ThreadStart(this.OneTestThread));
                thread.IsBackground = true;
                thread.Start();
            }
        }
        /// <summary>
        /// Default port names; each test assigns them again before use.
        /// </summary>
        private string PortName1 = "COM1";
        private string PortName2 = "COM2";

        /// <summary>
        /// Step one works over COM1 against the device's local address: for each channel it writes
        /// on and then off, checks the write reply, reads the matching input and then that input's
        /// counter, and adds each failure to failIndex. Step two sends text between COM1 and COM2
        /// in both directions. A run with no failures logs success and resets the button and
        /// IsOneTest; after failures both stay set.
        /// </summary>
        private void OneTestThread()
        {
            uint address = TestToolMain.App.DeviceLocalAddress;

            #region 测试（一） 232功能
            PortName1 = "COM1";


            for (uint i = 1; i < mo.OutputStateArray.Count(); i++)
            {
                for (int k = 0; k < 2; k++)
                {
                    uint[] values = new uint[1];
                    if (k == 0)
                    {
                        values[0] = 1;
                    }
                    else
                    {
                        values[0] = 0;
                    }
                    byte[] data = cmd.GetWriteOutputStateCmd(address, 1, i,  values);

                    // SendTestData goes straight to the COM port and returns the raw reply, which
                    // CheckReceiceData validates the same way as frames from the shared channels.
                    byte[] redata = SendTestData(PortName1,data);
                    string sTitle = string.Format("一键测试：写第【{0}】路状态【{1}】", i, values[0]);
                    Dictionary<string, string> res = cmd.CheckReceiceData(redata);
                    if (res["DataCorrect"] == "true")
                    {
                        //修改成功
                        mo.OutputStateArray[(int)i].State = cmd.StrToInts(values[0].ToString());

                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "成功！");
                    }
                    else
                    {
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "失败！");
                        failIndex++;
                    }
                    System.Threading.Thread.Sleep(100);

                    // Outputs 1 to 6 are checked against the inputs with the same number, while
                    // outputs 7 and 8 are checked against inputs 1 and 2.
                    uint address2 = i;
                    if (i == 7)
                    {
                        address2 = 1;
                    }
                    else if (i == 8)
                    {
                        address2 = 2;
                    }

                    byte[] redata3 = cmd.GetReadInputStateCmd(address, 1, address2);
                    byte[] redata4 = SendTestData(PortName1, redata3);
                    string sTitle3 = string.Format("一键测试：第【{0}】路", address2);
                    Dictionary<string, string> res3 = cmd.CheckReceiceData(redata4);
                    if (res3["DataCorrect"] == "true")
                    {
                        // The input byte at offset 10 is compared with k, so the write of 1 (k =
                        // 0) expects input 0 and the write of 0 (k = 1) expects input 1.
                        if (redata4[10] == k)
                        {
                            mo.InputStateArray[address2-1].State = redata4[10];
                            TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle3 + "输入状态与输出状态相符合，成功！");
                        }
                        else
                        {
                            TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle3 + "输入状态与输出状态不符合，失败！");
                            failIndex++;
                        }
                    }
                    else
                    {
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle3 + "输入状态无返回，失败！");
                        failIndex++;
                    }
                    System.Threading.Thread.Sleep(100);

                    byte[] redata5 = cmd.GetReadCountParamCmd(address, 1, address2);
                    byte[] redata6 = SendTestData(PortName1, redata5);
                    string sTitle4 = string.Format("一键测试：第【{0}】路", address2);
                    Dictionary<string, string> res4 = cmd.CheckReceiceData(redata6);
                    if (res4["DataCorrect"] == "true")
                    {
                        // The counter is rebuilt from the four data bytes at offsets 10 to 13 and
                        // stored at address2 - 1.
                        uint count = cmd.BytesToUInt(redata6[10], redata6[11], redata6[12], redata6[13]);
                        mo.CountArray[address2 - 1].Values = count;
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, string.Format("{0}计数【{1}】，成功！", sTitle4, count));
                    }
                    else
                    {
                        TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle4 + "计数无返回，失败！");
                        failIndex++;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }
            #endregion

            #region 测试 互通功能
            // Clearing both ports makes HuTong create new SerialPort objects bound to PortName1
            // and PortName2, because it sets a port name only when it creates the object.
            sp = null;
            sp2 = null;
            PortName1 = "COM1";
            PortName2 = "COM2";

            string sNr = PortName1 + "==>" + PortName2 + "互通测试";
            // A direction passes only when the bytes read on the far port convert back to exactly
            // the text sent, such as "COM1==>COM2" plus the label; a short or empty read fails it.
            byte[] redata1 = HuTong(sNr, true, PortName1, PortName2);
            if (cmd.ByteToasc(redata1) == sNr)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试：" + sNr + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试：" + sNr + "失败！");
                failIndex++;
            }
            System.Threading.Thread.Sleep(100);

            string sNr2 = PortName2 + "==>" + PortName1 + "互通测试";
            // The same text check in the other direction: isok false writes on the COM2 port and
            // reads on COM1.
            byte[] redata2 = HuTong(sNr2, false, PortName1, PortName2);
            if (cmd.ByteToasc(redata2) == sNr2)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试：" + sNr2 + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试：" + sNr2 + "失败！");
                failIndex++;
            }
            #endregion 


            if (failIndex == 0)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试成功!");

                // The button's DataContext belongs to the UI thread, so it is reset through the
                // dispatcher.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    btnOneTest.DataContext = false;
                }));
                IsOneTest = false;
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "一键测试失败!");
            }

        }

        /// <summary>
        /// 232单机测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn232Test_Click(object sender, RoutedEventArgs e)
        {
            // Single-port check on COM3: SingleTest writes the text and reads back on the same
            // port, so the check passes only when what was written comes back unchanged. failIndex
            // is reset here, but the result is only logged.
            bool b = CommValidate("", false);
            if (!b) return;
            failIndex = 0;
            #region 测试（一） 232功能
            sp = null;
            PortName1 = "COM3";

            string sNr = PortName1 + "==>" + PortName1 + "互通测试";
            byte[] redata1 = SingleTest(sNr, PortName1);
            if (cmd.ByteToasc(redata1) == sNr)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "测试(一)：" + sNr + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "测试(一)：" + sNr + "失败！");
            }
            #endregion
        }

        /// <summary>
        /// 232互通测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn34Test_Click(object sender, RoutedEventArgs e)
        {
            // Sends text from COM3 to COM4 and back from COM4 to COM3, logging each direction and
            // an overall result taken from failIndex. This runs on the UI thread, which waits
            // through both 300 ms read delays and the 100 ms pause.
            bool b = CommValidate("", false);
            if (!b) return;
            failIndex = 0;
            #region 测试（二） 232通讯
            sp = null;
            sp2 = null;
            PortName1 = "COM3";
            PortName2 = "COM4";
            string sTitle = "测试(二)";

            string sNr = PortName1 + "==>" + PortName2 + "互通测试";
            byte[] redata1 = HuTong(sNr, true, PortName1, PortName2);
            if (cmd.ByteToasc(redata1) == sNr)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "失败！");
                failIndex++;
            }
            System.Threading.Thread.Sleep(100);

            string sNr2 = PortName2 + "==>" + PortName1 + "互通测试";
            byte[] redata2 = HuTong(sNr2, false, PortName1, PortName2);
            if (cmd.ByteToasc(redata2) == sNr2)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "失败！");
                failIndex++;
            }

            if (failIndex == 0)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：失败！");
            }
            #endregion
        }

        /// <summary>
        /// /485互通
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn35Test_Click(object sender, RoutedEventArgs e)
        {
            // Same two-way text exchange as btn34Test_Click, here between COM3 and COM5.
            bool b = CommValidate("", false);
            if (!b) return;

            failIndex = 0;
            #region 测试（三） 485通讯
            sp = null;
            sp2 = null;
            PortName1 = "COM3";
            PortName2 = "COM5";
            string sTitle = "测试(三)";

            string sNr = PortName1 + "==>" + PortName2 + "互通测试";
            byte[] redata1 = HuTong(sNr, true, PortName1, PortName2);
            if (cmd.ByteToasc(redata1) == sNr)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "失败！");
                failIndex++;
            }
            System.Threading.Thread.Sleep(100);

            string sNr2 = PortName2 + "==>" + PortName1 + "互通测试";
            byte[] redata2 = HuTong(sNr2, false, PortName1, PortName2);
            if (cmd.ByteToasc(redata2) == sNr2)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "失败！");
                failIndex++;
            }

            if (failIndex == 0)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：失败！");
            }
            #endregion
        }

        /// <summary>
        /// 命令互通
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn36Test_Click(object sender, RoutedEventArgs e)
        {
            // Same two-way text exchange as btn34Test_Click, here between COM3 and COM6.
            bool b = CommValidate("", false);
            if (!b) return;

            failIndex = 0;
            #region 测试（四） 命令互通
            sp = null;
            sp2 = null;
            PortName1 = "COM3";
            PortName2 = "COM6";
            string sTitle = "测试(四)";

            string sNr = PortName1 + "==>" + PortName2 + "互通测试";
            byte[] redata1 = HuTong(sNr, true, PortName1, PortName2);
            if (cmd.ByteToasc(redata1) == sNr)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr + "失败！");
                failIndex++;
            }
            System.Threading.Thread.Sleep(100);

            string sNr2 = PortName2 + "==>" + PortName1 + "互通测试";
            byte[] redata2 = HuTong(sNr2, false, PortName1, PortName2);
            if (cmd.ByteToasc(redata2) == sNr2)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：" + sNr2 + "失败！");
                failIndex++;
            }

            if (failIndex == 0)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：成功！");
            }
            else
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, sTitle + "：失败！");
            }
            #endregion
        }

        /// <summary>
        /// Sends one index 17 AD read immediately, without the CommValidate gate; the reply updates
        /// ADArray through HandleReadAD.
        /// </summary>
        private void btnADTest_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = cmd.GetReadADCmd(TestToolMain.App.DeviceLocalAddress, TestToolMain.App.DeviceTargetAddress, 17);
            SendData(data);
        }

        /// <summary>
        /// Writes the frame on sp and, after delayTime ms, returns whatever bytes have arrived. The
        /// port is opened on first use and closed by ReceiveSport2, so each call is its own open,
        /// write, wait, read and close. ReceiveSport2 receives the PortName1 field, and it applies
        /// that name only when sp is not already open.
        /// </summary>
        public byte[] SendTestData(string PortName,byte[] data, int delayTime = 300)
        {
            SendSport2(PortName, data);
            byte[] redata = ReceiveSport2(PortName1, delayTime);
            return redata;
        }

        /// <summary>
        /// Reuses sp when it exists and opens it on PortName only if it is closed. Exceptions, such
        /// as a missing or busy port, are logged and swallowed, so the caller still goes on to
        /// read.
        /// </summary>
        public void SendSport2(string PortName, byte[] data)
        {
            try
            {
                if (sp == null)
                {
                    sp = new SerialPort();
                }
                if (!sp.IsOpen)
                {
                    sp.PortName = PortName;
                    sp.Open();
                }
                sp.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "SendSport2 错误:" + ex.Message);
            }
        }

        /// <summary>
        /// Waits delayTime ms and then reads only the bytes already buffered, so a reply slower
        /// than the delay is missed or cut short, and an empty array means nothing arrived. The
        /// port is closed but the sp object is kept; null is returned if anything throws.
        /// </summary>
        public byte[] ReceiveSport2(string PortName,int delayTime = 300)
        {
            try
            {
                if (sp == null)
                {
                    sp = new SerialPort();
                }
                if (!sp.IsOpen)
                {
                    sp.PortName = PortName;
                    sp.Open();
                }
                System.Threading.Thread.Sleep(delayTime);
                byte[] redata = new byte[sp.BytesToRead];
                sp.Read(redata, 0, redata.Length);
                sp.Close();
                return redata;
            }
            catch (Exception ex)
            {
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "ReceiveSport2 错误:"+ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Opens both ports, sends str as bytes in one direction and reads the other port after
        /// delayTime ms. With isok true it writes on sp (PortName1) and reads sp2; with false it
        /// writes on sp2 and reads sp. Port names are set only when an object is created, which is
        /// why callers clear sp and sp2 first. If opening fails, both fields are cleared and an
        /// empty array is returned.
        /// </summary>
        public byte[] HuTong(string str, bool isok, string PortName1, string PortName2, int delayTime = 300)
        {
            try
            {
                if (sp == null)
                {
                    sp = new SerialPort();
                    sp.PortName = PortName1;
                }
                if (!sp.IsOpen)
                {
                    sp.Open();
                }
                if (sp2 == null)
                {
                    sp2 = new SerialPort();
                    sp2.PortName = PortName2;
                }
                if (!sp2.IsOpen)
                {
                    sp2.Open();
                }
            }
            catch (Exception ex)
            {
                if (sp != null && sp.IsOpen)
                {
                    sp.Close();
                }
                sp = null;
                sp2 = null;
                TestToolMain.App.AddSystemLog(TestToolMain.LogEntity.LogLevelEnum.ERROR, "HuTong 错误:" + ex.Message);
                return new byte[0];
            }

            byte[] data = cmd.AscToByte(str);
            byte[] redata = null;
            if (isok)
            {
                sp.Write(data, 0, data.Length);
                System.Threading.Thread.Sleep(delayTime);
                redata = new byte[sp2.BytesToRead];
                sp2.Read(redata, 0, redata.Length);
            }
            else
            {
                sp2.Write(data, 0, data.Length);
                System.Threading.Thread.Sleep(delayTime);
                redata = new byte[sp.BytesToRead];
                sp.Read(redata, 0, redata.Length);
            }
            // Both ports are closed and both fields cleared after every exchange, so the next call
            // binds fresh objects to whatever names it is given.
            sp.Close();
            sp2.Close();
            sp = null;
            sp2 = null;
            return redata;
        }
        /// <summary>
        /// Loopback check on one port: opens sp (naming it only when the object is created), writes
        /// str, waits delayTime ms, reads whatever came back on the same port, then closes and
        /// clears sp. It has no try/catch, so a failure to open reaches the click handler.
        /// </summary>
        public byte[] SingleTest(string str,string PortName1, int delayTime = 300)
        {
            if (sp == null)
            {
                sp = new SerialPort();
                sp.PortName = PortName1;
            }
            if (!sp.IsOpen)
            {
                sp.Open();
            }
  
            byte[] data = cmd.AscToByte(str);
            byte[] redata = null;
            sp.Write(data, 0, data.Length);
            System.Threading.Thread.Sleep(delayTime);
            redata = new byte[sp.BytesToRead];
            sp.Read(redata, 0, redata.Length);
            sp.Close();
            sp = null;
            return redata;
        }
    }

    /// <summary>
    /// Numeric states shared by the device replies and OutputStateArray: OPEN is 1, CLOSE is 0,
    /// FLASH is 2 for a blinking output, and BREAK is -1 for an unknown or mixed state, which the
    /// indicator thread paints gray.
    /// </summary>
    public enum StatusEnum
    {
        OPEN = 1,
        CLOSE = 0,
        FLASH = 2,
        BREAK = -1
    }

}
