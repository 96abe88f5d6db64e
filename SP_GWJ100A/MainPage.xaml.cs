/*
 * Drives a device test page: buttons and clickable ellipses build command frames with
 * SPGWJ100ACmd, and SendData pushes each frame to every open link (serial port, TCP client, TCP
 * server). Replies from any link reach ReceiveByte through the three On...DataReceive overrides.
 * ReceiveByte checks the frame, switches on the function code at byte 6 and the channel or kind at
 * byte 9, and writes the parsed values into the shared ChangeText.dataListModel that the page is
 * bound to. Output writes and their replies are paired through shared fields: the sender records
 * the intended value in scstate or scstate2 and sets CaoZuo, and the write-output reply copies
 * that value into StateWcTwo. Count polling runs on a background thread guarded by
 * IsReadCountValues, and while it is on, CommValidate refuses every other command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CommandHelper;
using TestToolMain;

namespace SP_GWJ100A {
    public partial class MainPage : BasePage {

        /// <summary>
        /// Builds every outgoing frame and parses every reply; it is shared by the UI handlers and
        /// by the background threads.
        /// </summary>
        private SPGWJ100ACmd cmd = new SPGWJ100ACmd();
        /// <summary>
        /// Card kind passed to the read-card and write-card commands; RbIDCard_Checked sets it to
        /// 1, 4, 3 or 5 according to the chosen radio button.
        /// </summary>
        uint Cardxh = 1;
        /// <summary>
        /// Zero until the first radio Checked event arrives, which RbIDCard_Checked swallows by
        /// setting this to 1.
        /// </summary>
        int index = 0;
        private bool IsReadInputState = false;
        /// <summary>
        /// True while ReadCountThread polls. It is cleared by a second click on the read-count
        /// button or by Page_Unloaded, and the loop ends after its current pass.
        /// </summary>
        private bool IsReadCountValues = false;
        private bool OutputState = true;
        /// <summary>
        /// One storyboard per ellipse, elOutState1 to elOutState64 in that order, so channel n uses
        /// index n - 1.
        /// </summary>
        List<Storyboard> sbs = new List<Storyboard>();
        int huanyuan = 0;
        /// <summary>
        /// Step of the three-click cycle in BtnWriteOutputState2_Click: 1 writes all outputs on, 2
        /// writes all off, and 3 starts the toggle thread and goes back to 1.
        /// </summary>
        int nums = 1;
        /// <summary>
        /// Value last written to each of the four outputs by the bulk writes or the toggle thread;
        /// the write-output reply copies it into StateWcTwo when CaoZuo is 0.
        /// </summary>
        uint[] scstate = new uint[4];
        /// <summary>
        /// Value last written to each output by clicking its ellipse; the write-output reply uses
        /// it when CaoZuo is 1.
        /// </summary>
        uint[] scstate2 = new uint[4];
        /// <summary>
        /// Selects which of scstate and scstate2 the write-output reply reads: 1 after an ellipse
        /// click, 0 after the read-output or bulk-write buttons.
        /// </summary>
        uint CaoZuo = 0;

        /// <summary>
        /// Each construction replaces the model's collections with fresh defaults and binds this
        /// page to that shared model, so bound controls show zeros, "0.00" and -1 until replies
        /// arrive.
        /// </summary>
        public MainPage() {
            this.InitializeComponent();
            if (App.SerialPortHelper != null) {
                // Set only when a serial link exists; the TCP helpers are not touched here.
                App.SerialPortHelper.BreakTime = 30;
            }
            //绑定数据
            this.DataContext = ChangeText.dataListModel;
            //初始化 吸合状态
            ChangeText.dataListModel.StateWcOne = new System.Collections.ObjectModel.ObservableCollection<int>() { 0, 0 };
            // Two counting channels, each starting with step 0 and both times at "0.00";
            // HandleReadJiShuParams later fills entry n - 11 for reply channel 11 or 12.
            ChangeText.dataListModel.JsParams = new System.Collections.ObjectModel.ObservableCollection<JiShuParam>();
            for (int i = 0; i < 2; i++) {
                JiShuParam jishu = new JiShuParam() {
                    BiHesValue = "0.00",
                    JianGesValue = "0.00",
                    StepsValue = 0,
                };
                ChangeText.dataListModel.JsParams.Add(jishu);
            }

            // Hidden to match the initial Cardxh of 1; only the rbICCard and rbJSCard choices show
            // it again.
            btnWriteCard.Visibility = System.Windows.Visibility.Hidden;
            //初始化输出状态
            ChangeText.dataListModel.StateWcTwo = new System.Collections.ObjectModel.ObservableCollection<int> { -1, -1, -1, -1 };
            // Fetches ellipses elOutState1 to elOutState64 by name and builds a blinking
            // storyboard for each; the four output channels use the first four.
            for (int j = 0; j < 64; j++) {
                Ellipse imagen = new Ellipse();
                imagen = (Ellipse)FindName("elOutState" + (j + 1));
                sbs.Add(DesvanecerImagen(imagen));
            }
            
            //初始化输出参数值
            ChangeText.dataListModel.ScParams = new System.Collections.ObjectModel.ObservableCollection<ShuChuParam>();
            for (int j = 0; j < 4; j++) {
                ShuChuParam shuchu = new ShuChuParam() {
                    BreakTime = "0.0",
                    OpenTime = "0.0",
                    SaveIdent = false,
                };
                ChangeText.dataListModel.ScParams.Add(shuchu);
            }

            // Five call channels, filled by HandleReadHuJiaoState for reply channels 1 to 5.
            ChangeText.dataListModel.HjStates = new System.Collections.ObjectModel.ObservableCollection<HuJiaoZhuangTai>();
            for (int i = 0; i < 5; i++) {
                HuJiaoZhuangTai hj = new HuJiaoZhuangTai() {
                    CallIndent = false,
                    CallState = -1,
                };
                ChangeText.dataListModel.HjStates.Add(hj);
            }
        }

        /// <summary>
        /// 验证通讯有效性
        /// </summary>
        public bool CommValidate(string key = "") {
            //串口和TCP均不为空，并且TCPServer也没有用上时
            if (App.SerialPortHelper == null && App.TcpHelper == null && !App.IsTcpServerHasSession()) {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未打开串口或TCP或未选择TCP连接!");
                return false;
            } else if (IsReadCountValues && key != "IsReadCountValues") {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "正在读计数值，请先关闭!");
                btnReadCount.Focus();
                return false;
            }
            return true;
        }

        ///创建动画板
        private Storyboard DesvanecerImagen(Ellipse imagen) {
            // Builds a one-second fade of the ellipse's Opacity from 1 to 0 that repeats forever,
            // which makes it blink; the storyboard is not started here.
            Storyboard sb = new Storyboard();
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = 1;
            doubleAnimation.To = 0; ;
            doubleAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
            sb.RepeatBehavior = RepeatBehavior.Forever;
            sb.Children.Add(doubleAnimation);
            Storyboard.SetTarget(doubleAnimation, imagen);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("Opacity", 0));
            return sb;
        }
        ///开始动画板
        private void startAnimateForIndex(int index) {
            // Dispatcher.Invoke runs the work on the UI thread and waits for it to finish,
            // whichever thread the reply handler is on.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                // Restarts every other channel already in state 2, so all blinking ellipses begin
                // together with the new one and fade in step.
                for (int i = 0; i < ChangeText.dataListModel.StateWcTwo.Count; i++) {
                    if (ChangeText.dataListModel.StateWcTwo[i] == 2 && i != index) {
                        sbs[i].Stop();
                        sbs[i].Begin();
                    }
                }
                sbs[index].Begin();
            }));
        }
        ///结束动画板
        private void endAnimateForIndex(int index) {
            // Stops the blink and puts the ellipse back at full opacity, so an output that is not
            // in state 2 shows steadily.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                sbs[index].Stop();
                Ellipse imagen = new Ellipse();
                imagen = (Ellipse)this.FindName("elOutState" + (index + 1));
                imagen.Opacity = 1;
            }));
        }

        /// <summary>
        /// 获取产品代码
        /// </summary>
        public override byte GetProductCode() {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// 接收到的数据
        /// </summary>
        public override void OnSerialPortDataReceive(byte[] bytes) {
            ReceiveByte(bytes);
        }

        public override void OnTcpClientDataReceive(byte[] bytes) {
            ReceiveByte(bytes);
        }

        /// <summary>
        /// All three links feed the same parser. The TCP server's sender endpoint is ignored, so
        /// replies are not told apart by where they came from.
        /// </summary>
        public override void OnTcpServerDataReceive(System.Net.IPEndPoint endPoint, byte[] bytes) {
            ReceiveByte(bytes);
        }

        private void ReceiveByte(byte[] bytes) {
            // CheckReceiceData returns a dictionary. Its "DataCorrect" entry decides the branch,
            // and its "DataNotCorrectReason" entry is logged on failure.
            Dictionary<string, string> isCorrect = cmd.CheckReceiceData(bytes);
            if (isCorrect["DataCorrect"] == "true") {
                // Byte 6 holds the function code and byte 9 the channel or card kind; both are
                // read only after the frame passes the check.
                byte functionCode = bytes[6];
                byte cardType = bytes[9];
                switch (functionCode) {
                    //读卡
                    case 68:
                        HandleReadCardContent(bytes);
                        break;
                    //写卡
                    case 100:
                        // Card kinds 4 and 5 log success; any other kind echoed in this reply logs
                        // nothing.
                        if (cardType == 4) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写ID/IC卡计数值成功");
                        } else if (cardType == 5) {
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写扫描枪计数值成功");
                        }
                        break;
                    //读计数
                    case 81:
                        // Kinds 1 and 2 carry count values, and 11 and 12 carry counting
                        // parameters; other kinds are ignored.
                        if (cardType == 1 || cardType == 2) {
                            HandleReadCountContent(bytes);
                        } else if (cardType == 11 || cardType == 12) {
                            //读计数参数
                            HandleReadJiShuParams(bytes);
                        }
                        break;
                    //写计数
                    case 113:
                        // Write-count replies log by byte 9: 1 and 2 for the two counts, 11 and 12
                        // for the two parameter sets; any other value logs nothing.
                        if (bytes[9] == 1) {
                            //写第一路计数值
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第一路计数值成功");
                        } else if (bytes[9] == 2) {
                            //写第二路计数值
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第二路计数值成功");
                        } else if (bytes[9] == 11) {
                            //写第一路计数参数
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第一路计数参数成功");
                        } else if (bytes[9] == 12) {
                            //写第二路计数参数
                            App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第二路计数参数成功");
                        }
                        break;
                    //读输出
                    case 79:
                        //读输出状态
                        if (cardType == 1 || cardType == 2 || cardType == 3 || cardType == 4) {
                            // Channels 1 to 4 are output states. Every other value is treated as a
                            // parameter reply, and HandleReadShuChuParams expects those to be 11
                            // to 14.
                            HandleReadShuChuState(bytes);
                        } else {
                            //读输出参数
                            HandleReadShuChuParams(bytes);
                        }
                        break;
                    //写输出
                    case 111:
                        if (cardType == 1 || cardType == 2 || cardType == 3 || cardType == 4) {
                            // The value comes from what was recorded when the write was sent, not
                            // from the reply: scstate2 after an ellipse click (CaoZuo 1), scstate
                            // otherwise. Example: clicking elOutState2 while StateWcTwo[1] is 0
                            // stores strTouints("1") in scstate2[1]. The reply with byte 9 equal
                            // to 2 then sets StateWcTwo[1] from that value's text through
                            // strToints.
                            if (CaoZuo == 1) {
                                ChangeText.dataListModel.StateWcTwo[cardType - 1] = cmd.strToints(scstate2[cardType - 1].ToString());
                            } else {
                                ChangeText.dataListModel.StateWcTwo[cardType - 1] = cmd.strToints(scstate[cardType - 1].ToString());
                            }
                        } else {
                            // Parameter replies for channels 11, 12 and 13 log their own message;
                            // any other kind falls through to the fourth-channel message.
                            if (bytes[9] == 11) {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第一路输出参数成功");
                            } else if (bytes[9] == 12) {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第二路输出参数成功");
                            } else if (bytes[9] == 13) {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第三路输出参数成功");
                            } else {
                                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第四路输出参数成功");
                            }
                        }
                        break;
                    //读呼叫状态
                    case 83:
                        HandleReadHuJiaoState(bytes);
                        break;
                    //写呼叫项目名称
                    case 114:
                        // The channel number from byte 9 goes straight into the log text.
                        int cardTypes = bytes[9];
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写第" + cardTypes + "路呼叫项目名称成功");
                        break;
                    //写编辑参数总开关
                    case 112:
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "写编辑参数总开光成功");
                        break;
                    //读写呼叫状态
                    case 115:
                        // A call-state frame from the device is answered at once with a
                        // write-call-state frame built from the received frame's own bytes.
                        HandleReadWRITECallState(bytes);
                        break;
                    default:
                        // A frame that passes the check but has an unknown function code is only
                        // logged.
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "未找到相关产品");
                        break;
                }
            } else {
                // On a failed check, the reason goes to the serial-port log and the raw bytes,
                // read as GB2312 text, go to the system log.
                App.AddSerialPortLog(LogEntity.LogLevelEnum.Info, isCorrect["DataNotCorrectReason"]);
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, System.Text.Encoding.GetEncoding("gb2312").GetString(bytes));
            }
        }

        ///读取呼叫状态
        private void HandleReadHuJiaoState(byte[] bytes) {
            string TongDaoKey = "TongDao";
            string SaveIdentKey = "SaveIdent";
            string CallState = "CallState";
            // A null result leaves the model unchanged.
            Dictionary<string, string> huJiaoStateContent = cmd.HandleReadHuJiaoStateResponse(bytes, TongDaoKey, SaveIdentKey, CallState);
            if (huJiaoStateContent != null) {
                // Channel 1 to 5 maps to HjStates[channel - 1]. A SaveIdent text of "0" clears
                // CallIndent and any other text sets it. Example: channel 3 with "1" and call
                // state "2" sets HjStates[2] to true and 2.
                int TongDao = int.Parse(huJiaoStateContent[TongDaoKey].ToString());
                ChangeText.dataListModel.HjStates[TongDao - 1].CallIndent = huJiaoStateContent[SaveIdentKey].ToString() == "0" ? false : true;
                ChangeText.dataListModel.HjStates[TongDao - 1].CallState = int.Parse(huJiaoStateContent[CallState].ToString());
            }
        }

        ///读取参数
        private void HandleReadShuChuParams(byte[] bytes) {
            string TongDaoKey = "TongDao";
            string SaveIdentKey = "SaveIdent";
            string OpenTime = "OpenTime";
            string BreakTime = "BreakTime";
            Dictionary<string, string> shuChuParamsContent = cmd.HandleReadShuChuParamsResponse(bytes, TongDaoKey, SaveIdentKey, OpenTime, BreakTime);
            if (shuChuParamsContent != null) {
                // Parameter replies number their channels from 11, so channel 13 lands in
                // ScParams[2]. Both times are stored as the parser's text, and only a SaveIdent of
                // "0" gives false.
                int TongDao = int.Parse(shuChuParamsContent[TongDaoKey].ToString());
                ChangeText.dataListModel.ScParams[TongDao - 11].SaveIdent = shuChuParamsContent[SaveIdentKey].ToString() == "0" ? false : true;
                ChangeText.dataListModel.ScParams[TongDao - 11].OpenTime = shuChuParamsContent[OpenTime].ToString();
                ChangeText.dataListModel.ScParams[TongDao - 11].BreakTime = shuChuParamsContent[BreakTime].ToString();
            }
        }

        ///读取计数参数
        private void HandleReadJiShuParams(byte[] bytes) {
            string TongDaoKey = "TongDao";
            string BuChangKey = "BuChang";
            string JianGeKey = "JianGe";
            string BiHeKey = "BiHe";

            Dictionary<string, string> jiShuParamsContent = cmd.HandleReadJiShuParamsResponse(bytes, TongDaoKey, BuChangKey, JianGeKey, BiHeKey);
            if (jiShuParamsContent != null) {
                // Channel 11 or 12 selects JsParams[0] or JsParams[1]. The step is parsed to an
                // int, while the interval and closing time keep the parser's text.
                int TongDao = int.Parse(jiShuParamsContent[TongDaoKey].ToString());
                ChangeText.dataListModel.JsParams[TongDao - 11].StepsValue = int.Parse(jiShuParamsContent[BuChangKey].ToString());
                ChangeText.dataListModel.JsParams[TongDao - 11].JianGesValue = jiShuParamsContent[JianGeKey].ToString();
                ChangeText.dataListModel.JsParams[TongDao - 11].BiHesValue = jiShuParamsContent[BiHeKey].ToString();
            }
        }

        ///读取输出状态
        private void HandleReadShuChuState(byte[] bytes) {
            string TongDaoKey = "TongDao";
            string OutputStateKey = "Output";
            Dictionary<string, string> outputStateContent = cmd.HandleReadShuChuStateResponse(bytes, TongDaoKey, OutputStateKey);
            if (outputStateContent != null) {
                // Channel n updates StateWcTwo[n - 1] and the blink: state 2 starts ellipse n
                // blinking, and any other state stops it. Example: channel 4 reporting 2 sets
                // StateWcTwo[3] to 2 and starts sbs[3].
                int TongDao = int.Parse(outputStateContent[TongDaoKey].ToString());
                ChangeText.dataListModel.StateWcTwo[TongDao - 1] = int.Parse(outputStateContent[OutputStateKey].ToString());
                if (ChangeText.dataListModel.StateWcTwo[TongDao - 1] == 2) {
                    startAnimateForIndex(TongDao - 1);
                } else {
                    endAnimateForIndex(TongDao - 1);
                }
            }
        }

        ///读取计数值
        private void HandleReadCountContent(byte[] bytes) {
            string TongDaoKey = "TongDao";
            string JiShuValueKey = "JiShuValue";
            Dictionary<string, string> countContent = cmd.HandleReadCountContentResponse(bytes, TongDaoKey, JiShuValueKey);
            if (countContent != null) {
                // Channel "1" fills the first count; every other channel text, not just "2", fills
                // the second.
                if (countContent[TongDaoKey].ToString() == "1") {
                    ChangeText.dataListModel.StateWcOne[0] = int.Parse(countContent[JiShuValueKey].ToString());
                } else {
                    ChangeText.dataListModel.StateWcOne[1] = int.Parse(countContent[JiShuValueKey].ToString());
                }
            }
        }

        /// <summary>
        /// 读卡号
        /// </summary>
        private void HandleReadCardContent(byte[] bytes) {
            string CardNumberKey = "CardNumber";
            Dictionary<string, string> result = cmd.HandleReadCardContentResponse(bytes, CardNumberKey);
            //更新界面
            if (result != null) {
                // The text box is updated through the dispatcher, which runs the update on the UI
                // thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                    tbCard.Text = result[CardNumberKey].ToString();
                }));
            }
        }

        ///页面离开
        private void Page_Unloaded(object sender, RoutedEventArgs e) {
            // Clearing IsReadCountValues here lets ReadCountThread leave its loop after the pass
            // it is in, so polling does not outlive the page.
            this.IsReadInputState = false;
            this.OutputState = false;
            this.IsReadCountValues = false;
        }

        ///是否输入ID/IC卡/扫描枪/输入接收
        private void RbIDCard_Checked(object sender, RoutedEventArgs e) {
            // The first Checked event the page receives only flips index to 1, so Cardxh stays 1
            // and the write button stays hidden.
            if (index == 0) {
                index = 1; return;
            }
            RadioButton rb = sender as RadioButton;
            if (rb == null) return;
            // Each radio button sets the card kind. Only rbICCard (4) and rbJSCard (5) show the
            // write button, matching the write-card replies logged for kinds 4 and 5.
            if (rb.Name == "rbIDCard") {
                Cardxh = 1;
                btnWriteCard.Visibility = System.Windows.Visibility.Hidden;
            } else if (rb.Name == "rbICCard") {
                Cardxh = 4;
                btnWriteCard.Visibility = System.Windows.Visibility.Visible;
            } else if (rb.Name == "rbSCCard") {
                Cardxh = 3;
                btnWriteCard.Visibility = System.Windows.Visibility.Hidden;
            } else if (rb.Name == "rbJSCard") {
                Cardxh = 5;
                btnWriteCard.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void SendData(byte[] redata) {
            // Every available link gets the frame: the serial port and the TCP client when they
            // exist, and the TCP server on every call.
            App.SerialPortHelper?.SendData(redata);
            App.TcpHelper?.SendDataSync(redata);
            App.TcpServerSendData(redata);
        }

        ///读取卡号
        private void BtnReadCard_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // Sends the card kind chosen by the radio buttons; the reply (code 68) puts the card
            // number into tbCard.
            var sendBytes = cmd.GetReadCardContentCmd(App.DeviceLocalAddress, 1, Cardxh);
            this.SendData(sendBytes);
        }

        ///写入卡号
        private void BtnWriteCard_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // The text must parse as a uint; empty or non-numeric text only logs a message and
            // refocuses tbCard, and nothing is sent.
            uint cardValue = 0;
            if (string.IsNullOrWhiteSpace(tbCard.Text)) {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请输入ID/IC卡/扫描枪计数值");
                tbCard.Focus();
            } else {
                bool BpCardValue = uint.TryParse(tbCard.Text, out cardValue);
                if (!BpCardValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "ID/IC卡/扫描枪计数值请输入数字");
                    tbCard.Focus();
                } else {
                    var sendBytes = cmd.GetWriteCardContentCmd(App.DeviceLocalAddress, 1, cardValue, Cardxh);
                    this.SendData(sendBytes);
                }
            }
        }

        ///还原初始值
        private void Button_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // The restore sequence sleeps between frames, so it runs on a background thread, which
            // does not keep the process alive.
            Thread threadRe = new Thread(ReductThread);
            threadRe.IsBackground = true;
            threadRe.Start();
        }

        /// <summary>
        /// Writes default values in four groups, with each frame 250 ms apart. The groups are: both
        /// counts to 0; both counting parameter sets with step 1 and times strTouints("1"); all
        /// four outputs to 1; and all four output parameter sets with identifier 0 and both times
        /// strTouints("1").
        /// </summary>
        private void ReductThread() {
            huanyuan = 1;
            //FPGA计数值
            List<uint> Zval = new List<uint>() { 0, 0 };
            var wrtieContent = cmd.GetWriteCountContentCmd(App.DeviceLocalAddress, 1, Zval);
            for (int i = 0; i < wrtieContent.Count; i++) {
                this.SendData(wrtieContent[i]);
                Thread.Sleep(250);
            }

            //计数参数
            List<uint> Jctongdao = new List<uint>() { 1, 1 };
            List<uint> JzValues = new List<uint>() { cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()) };
            List<uint> HzValues = new List<uint>() { cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()) };
            var jctContent = cmd.GetWriteJiShuParamsCmd(App.DeviceLocalAddress, 1, Jctongdao, JzValues, HzValues);
            for (int i = 0; i < jctContent.Count; i++) {
                this.SendData(jctContent[i]);
                Thread.Sleep(250);
            }

            //输出状态
            List<uint> ScTongDao = new List<uint>();
            ScTongDao.Add(1);
            ScTongDao.Add(1);
            ScTongDao.Add(1);
            ScTongDao.Add(1);
            var getshuchu = cmd.GetWriteShuChuStateCmd(App.DeviceLocalAddress, 1, ScTongDao);
            for (int i = 0; i < getshuchu.Count; i++) {
                SendData(getshuchu[i]);
                Thread.Sleep(250);
            }

            //输出参数
            List<uint> StoongDao = new List<uint>() { 0, 0, 0, 0 };
            List<uint> KaiTime = new List<uint>() { cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()) };
            List<uint> BreakTime = new List<uint>() { cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()), cmd.strTouints(1.ToString()) };
            var getScParams = cmd.GetWriteShuChuParamsCmd(App.DeviceLocalAddress, 1, StoongDao, KaiTime, BreakTime);
            for (int i = 0; i < getScParams.Count; i++) {
                this.SendData(getScParams[i]);
                Thread.Sleep(250);
            }
        }

        ///读计数值
        private void BtnReadCount_Click(object sender, RoutedEventArgs e) {
            // Passes the polling key so the check lets this click through while polling is on; a
            // second click stops polling.
            bool b = this.CommValidate("IsReadCountValues");
            if (!b) {
                return;
            }
            if (this.IsReadCountValues) {
                this.IsReadCountValues = false;
                // The button's DataContext mirrors the polling flag.
                this.btnReadCount.DataContext = false;
            } else {
                this.IsReadCountValues = true;
                this.btnReadCount.DataContext = true;
                Thread readCountThread = new Thread(ReadCountThread);
                readCountThread.IsBackground = true;
                readCountThread.Start();
            }
        }

        ///读计数值
        private void ReadCountThread() {
            // Each pass sends every read-count frame 250 ms apart and then waits 1 s; the replies
            // update StateWcOne through ReceiveByte. The flag is read only at the top of each
            // pass.
            while (IsReadCountValues) {
                var sendBytes = cmd.GetReadCountContentCmd(App.DeviceLocalAddress, 1);
                for (int i = 0; i < sendBytes.Count; i++) {
                    this.SendData(sendBytes[i]);
                    Thread.Sleep(250);
                }
                Thread.Sleep(1000);
            }
        }

        ///写计数值
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // Reads txtjs1 and txtjs2 and stops at the first empty or non-uint entry, so nothing
            // is sent unless both are valid.
            List<uint> stateValue = new List<uint>();
            for (int i = 0; i < 2; i++) {
                TextBox cxValue = new TextBox();
                cxValue = (TextBox)FindName("txtjs" + (i + 1));
                if (string.IsNullOrWhiteSpace(cxValue.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路计数值");
                    cxValue.Focus(); return;
                }
                uint jiShuValue = 0;
                bool BpJsValue = uint.TryParse(cxValue.Text, out jiShuValue);
                if (!BpJsValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写有效的第" + (i + 1) + "路计数值");
                    cxValue.Focus(); return;
                }
                if (jiShuValue < 0) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写有效的第" + (i + 1) + "路计数值");
                    cxValue.Focus(); return;
                }
                stateValue.Add(jiShuValue);
            }
            // The frames are sent from the click handler, 250 ms apart.
            var sendBytes = cmd.GetWriteCountContentCmd(App.DeviceLocalAddress, 1, stateValue);
            for (int i = 0; i < sendBytes.Count; i++) {
                this.SendData(sendBytes[i]);
                Thread.Sleep(250);
            }
        }

        ///读计数参数
        private void Button_Click_2(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // Only the first two frames are sent, so the list must hold at least two.
            List<byte[]> jiShuContent = cmd.GetReadJiShuParamsCmd(App.DeviceLocalAddress, 1);
            for (int i = 0; i < 2; i++) {
                this.SendData(jiShuContent[i]);
                Thread.Sleep(250);
            }
        }

        ///写计数参数
        private void Button_Click_3(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            List<uint> buChang = new List<uint>();
            List<uint> jianGe = new List<uint>();
            List<uint> biHe = new List<uint>();
            // For each of the two channels, txtStep, txtIntervalTime and txtCloseTime must all be
            // filled. The step must be a uint, and both times must be numbers with at most two
            // decimals. The first failure logs a message, focuses that box and sends nothing.
            for (int i = 0; i < 2; i++) {
                TextBox bfValue = new TextBox();
                bfValue = (TextBox)FindName("txtStep" + (i + 1));
                TextBox jgValue = new TextBox();
                jgValue = (TextBox)FindName("txtIntervalTime" + (i + 1));
                TextBox bhValue = new TextBox();
                bhValue = (TextBox)FindName("txtCloseTime" + (i + 1));

                if (string.IsNullOrWhiteSpace(bfValue.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路的步长");
                    bfValue.Focus(); return;
                }
                if (string.IsNullOrWhiteSpace(jgValue.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路的间隔时间");
                    jgValue.Focus(); return;
                }
                if (string.IsNullOrWhiteSpace(bhValue.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路的闭合时间");
                    bhValue.Focus(); return;
                }
                uint bfV = 0;
                double jgV = 0;
                double bhV = 0;
                bool BpbfValue = uint.TryParse(bfValue.Text, out bfV);
                if (!BpbfValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "步长请输入数字");
                    bfValue.Focus(); return;
                }
                bool BpjgValue = double.TryParse(jgValue.Text, out jgV);
                if (!BpjgValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "间隔时间请输入数字");
                    jgValue.Focus(); return;
                }
                bool BpbhValue = double.TryParse(bhValue.Text, out bhV);
                if (!BpbhValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "闭合时间请输入数字");
                    bhValue.Focus();
                    return;
                }
                // The decimal check reads the parsed double's own text, not the typed text, so a
                // typed "1.50" is checked as "1.5".
                int indexValue = jgV.ToString().IndexOf('.');
                int indexbhValue = bhV.ToString().IndexOf('.');
                if (indexValue != -1) {
                    string[] result = jgV.ToString().Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (result[1].Length > 2) {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "间隔时间只能存在两位小数");
                        jgValue.Focus();
                        return;
                    }
                }
                if (indexbhValue != -1) {
                    string[] result = bhV.ToString().Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (result[1].Length > 2) {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "闭合时间只能存在两位小数");
                        bhValue.Focus();
                        return;
                    }
                }
                buChang.Add(bfV);
                // Times are sent in hundredths: 1.25 becomes 125 after Math.Round, and 0.5 becomes
                // 50.
                jianGe.Add(uint.Parse(Math.Round(jgV * 100).ToString()));
                biHe.Add(uint.Parse(Math.Round(bhV * 100).ToString()));
            }
            var sendBytes = cmd.GetWriteJiShuParamsCmd(App.DeviceLocalAddress, 1, buChang, jianGe, biHe);
            for (int i = 0; i < sendBytes.Count; i++) {
                this.SendData(sendBytes[i]);
                Thread.Sleep(250);
            }
        }

        ///读输出状态
        private void BtnReadOutputState_Click(object sender, RoutedEventArgs e) {
            // The key passed here is not the polling key, so this button is refused while count
            // polling is on, like any other command.
            bool b = this.CommValidate("IsReadOutputState");
            if (!b) {
                return;
            }
            // Resets CaoZuo so the next write-output reply reads scstate.
            CaoZuo = 0;
            var sendBytes = cmd.GetReadShuChuStateCmd(App.DeviceLocalAddress, 1);
            for (int i = 0; i < sendBytes.Count; i++) {
                this.SendData(sendBytes[i]);
                Thread.Sleep(250);
            }
        }

        ///写输出状态
        private void BtnWriteOutputState2_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            CaoZuo = 0;
            List<uint> stateValues = null;
            List<byte[]> sendContents = null;
            // Each click advances the cycle held in nums. The first two clicks record the written
            // value in scstate before each frame goes out, so the replies copy that value into
            // StateWcTwo.
            switch (nums) {
                case 1:
                    stateValues = new List<uint>();
                    stateValues.Add(1);
                    stateValues.Add(1);
                    stateValues.Add(1);
                    stateValues.Add(1);
                    sendContents = cmd.GetWriteShuChuStateCmd(App.DeviceLocalAddress, 1, stateValues);
                    for (int i = 0; i < sendContents.Count; i++) {
                        scstate[i] = 1;
                        this.SendData(sendContents[i]);
                        Thread.Sleep(250);
                    }
                    nums++;
                    break;
                case 2:
                    stateValues = new List<uint>();
                    stateValues.Add(0);
                    stateValues.Add(0);
                    stateValues.Add(0);
                    stateValues.Add(0);
                    sendContents = cmd.GetWriteShuChuStateCmd(App.DeviceLocalAddress, 1, stateValues);
                    for (int i = 0; i < sendContents.Count; i++) {
                        scstate[i] = 0;
                        this.SendData(sendContents[i]);
                        Thread.Sleep(250);
                    }
                    nums++;
                    break;
                case 3:
                    // The third click resets the cycle and hands the long toggle sequence to a
                    // background thread.
                    nums = 1;
                    Thread writeThread = new Thread(WriteOutputStateThread);
                    writeThread.IsBackground = true;
                    writeThread.Start();
                    break;
            }
        }

        ///写输出状态
        private void WriteOutputStateThread() {
            // Runs three rounds that switch channels 1 to 4 on and then off, one at a time and 350
            // ms apart: 3 × 4 × 2 = 24 single writes, about 8.4 s in total. scstate is updated
            // before each send so that the matching reply shows the new value.
            for (int i = 0; i < 3; i++) {
                for (int j = 1; j <= 4; j++) {
                    for (int k = 0; k < 2; k++) {
                        uint value = 0;
                        if (k == 0) {
                            value = 1;
                        } else {
                            value = 0;
                        }
                        scstate[j - 1] = value;
                        var sendBytes = cmd.GetWriteShuChuStateOneCmd(App.DeviceLocalAddress, 1, cmd.strTouints(j + ""), value);
                        this.SendData(sendBytes);
                        Thread.Sleep(350);
                    }
                }
            }
        }

        ///读参数
        private void BtnReadOutputParam_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // Replies come back as channels 11 to 14 and land in ScParams.
            List<byte[]> shuChuParams = cmd.GetReadShuChuParamsCmd(App.DeviceLocalAddress, 1);
            for (int i = 0; i < shuChuParams.Count; i++) {
                this.SendData(shuChuParams[i]);
                Thread.Sleep(250);
            }
        }

        ///写输出参数
        private void BtnWriteOutputParam_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            List<uint> SaveIdent = new List<uint>();
            List<uint> KaiTime = new List<uint>();
            List<uint> BreakTime = new List<uint>();

            // For each of the four channels, both times must be filled and numeric, and the typed
            // text may have at most one digit after its first '.'. The first failure logs a
            // message, focuses that box and sends nothing.
            for (int i = 0; i < 4; i++) {
                double ktValue = 0;
                double bkValue = 0;
                CheckBox ckddValue = new CheckBox();
                ckddValue = (CheckBox)FindName("ckDd" + (i + 1));
                TextBox ktTime = new TextBox();
                ktTime = (TextBox)FindName("txtDaoTong" + (i + 1));
                TextBox bkTime = new TextBox();
                bkTime = (TextBox)FindName("txtDuanKai" + (i + 1));
                if (string.IsNullOrWhiteSpace(ktTime.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路导通时间");
                    ktTime.Focus();
                    return;
                }
                if (string.IsNullOrWhiteSpace(bkTime.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路断开时间");
                    bkTime.Focus();
                    return;
                }
                bool BpktValue = double.TryParse(ktTime.Text, out ktValue);
                if (!BpktValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "第" + (i + 1) + "路导通时间请输入数字");
                    ktTime.Focus();
                    return;
                }
                bool BpbkValue = double.TryParse(bkTime.Text, out bkValue);
                if (!BpbkValue) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "第" + (i + 1) + "断开时间请输入数字");
                    bkTime.Focus();
                    return;
                }
                // This check reads the typed text, so "2.50" is refused even though it equals 2.5.
                int indexValue = ktTime.Text.IndexOf('.');
                int indexbhValue = bkTime.Text.IndexOf('.');
                if (indexValue != -1) {
                    if (ktTime.Text.Substring(indexValue + 1).Length > 1) {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "第" + (i + 1) + "导通时间只能存在一位小数");
                        ktTime.Focus();
                        return;
                    }
                }
                if (indexbhValue != -1) {
                    if (bkTime.Text.Substring(indexbhValue + 1).Length > 1) {
                        App.AddSystemLog(LogEntity.LogLevelEnum.Info, "第" + (i + 1) + "断开时间只能存在一位小数");
                        bkTime.Focus();
                        return;
                    }
                }
                // Only a checked box gives "1"; an unchecked or indeterminate box gives "0".
                uint ccValue = cmd.strTouints(ckddValue.IsChecked == true ? "1" : "0");//是否报闭防锁
                SaveIdent.Add(ccValue);
                // Both times are scaled by ten before strTouints, so a typed 2.5 becomes the text
                // "25". The txtDuanKai value goes into KaiTime and the txtDaoTong value into
                // BreakTime, and the command call passes BreakTime before KaiTime.
                KaiTime.Add(cmd.strTouints((bkValue * 10).ToString()));
                BreakTime.Add(cmd.strTouints((ktValue * 10).ToString()));
            }
            var sendBytes = cmd.GetWriteShuChuParamsCmd(App.DeviceLocalAddress, 1, SaveIdent, BreakTime, KaiTime);
            for (int i = 0; i < sendBytes.Count; i++) {
                this.SendData(sendBytes[i]);
                Thread.Sleep(250);
            }
        }

        ///输出操作
        private void Ellipse_MouseLeftButtonDown1(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            Ellipse el = sender as Ellipse;
            if (el == null) return;
            uint TongDao = 1;
            uint value = 0;
            // Marks the next write-output reply as coming from a click, so that reply reads
            // scstate2.
            CaoZuo = 1;
            // Each ellipse toggles its own channel: a shown state of 0 sends strTouints("1"), and
            // anything else, including -1 before any read, sends strTouints("0"). Any other
            // ellipse name leaves the defaults, so channel 1 is sent with value 0.
            switch (el.Name) {
                case "elOutState1":
                    if (ChangeText.dataListModel.StateWcTwo[0] == 0) {
                        value = cmd.strTouints(1 + "");
                    } else {
                        value = cmd.strTouints(0 + "");
                    }
                    scstate2[0] = value;
                    TongDao = 1;
                    break;
                case "elOutState2":
                    if (ChangeText.dataListModel.StateWcTwo[1] == 0) {
                        value = cmd.strTouints(1 + "");
                    } else {
                        value = cmd.strTouints(0 + "");
                    }
                    scstate2[1] = value;
                    TongDao = 2;
                    break;
                case "elOutState3":
                    if (ChangeText.dataListModel.StateWcTwo[2] == 0) {
                        value = cmd.strTouints(1 + "");
                    } else {
                        value = cmd.strTouints(0 + "");
                    }
                    scstate2[2] = value;
                    TongDao = 3;
                    break;
                case "elOutState4":
                    if (ChangeText.dataListModel.StateWcTwo[3] == 0) {
                        value = cmd.strTouints(1 + "");
                    } else {
                        value = cmd.strTouints(0 + "");
                    }
                    scstate2[3] = value;
                    TongDao = 4;
                    break;
            }
            var sendBytes = cmd.GetWriteShuChuStateOneCmd(App.DeviceLocalAddress, 1, TongDao, value);
            this.SendData(sendBytes);
        }

        ///读呼叫状态
        private void BtnReadCall_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // Replies (code 83) fill HjStates for channels 1 to 5.
            List<byte[]> hujiaoState = cmd.GetReadHuJiaoStateCmd(App.DeviceLocalAddress, 1);
            for (int i = 0; i < hujiaoState.Count; i++) {
                this.SendData(hujiaoState[i]);
                Thread.Sleep(250);
            }
        }

        ///总开关
        private void BtnWriteAllData_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // One of the two radio buttons must be checked; rbSwitchPara1 sends "2" and
            // rbSwitchPara2 sends "1".
            if (rbSwitchPara1.IsChecked == false && rbSwitchPara2.IsChecked == false) {
                App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请选择参数");
                rbSwitchPara1.Focus();
                return;
            }
            uint SwitchValue = cmd.strTouints(rbSwitchPara1.IsChecked == true ? "2" : "1");//写1解锁，写2锁定
            var sendBytes = cmd.GetWriteEditParasCmd(App.DeviceLocalAddress, 1, SwitchValue);
            this.SendData(sendBytes);

        }

        ///写呼叫项目
        private void BtnWriteCallName_Click(object sender, RoutedEventArgs e) {
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            List<byte[]> CallNames = new List<byte[]>();
            // All five names, txtCallContent1 to txtCallContent5, must be non-empty and encode to
            // 1 to 12 bytes in Encoding.Default, so a character taking two bytes counts twice. The
            // first failure stops the send.
            for (int i = 0; i < 5; i++) {
                TextBox txtNames = new TextBox();
                txtNames = (TextBox)FindName("txtCallContent" + (i + 1));
                if (string.IsNullOrWhiteSpace(txtNames.Text)) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "请填写第" + (i + 1) + "路的呼叫项目名称");
                    txtNames.Focus();
                    return;
                }
                byte[] valueNames = System.Text.Encoding.Default.GetBytes(txtNames.Text);
                if (valueNames.Length < 1 || valueNames.Length > 12) {
                    App.AddSystemLog(LogEntity.LogLevelEnum.Info, "第" + (i + 1) + "路的呼叫项目名称最大为12字节");
                    txtNames.Focus();
                    return;
                }
                CallNames.Add(valueNames);
            }
            var sendBytes = cmd.GetWriteXiangMuNameCmd(App.DeviceLocalAddress, 1, CallNames);
            for (int i = 0; i < sendBytes.Count; i++) {
                this.SendData(sendBytes[i]);
                Thread.Sleep(250);
            }
        }

        ///写读呼叫状态
        private void HandleReadWRITECallState(byte[] bytes) {
            // This handler runs for a frame sent by the device, yet it still goes through
            // CommValidate, so while count polling is on the device's call-state frame gets no
            // answer.
            bool b = this.CommValidate();
            if (!b) {
                return;
            }
            // The answer reuses bytes 1 and 2 and bytes 3 and 4 of the received frame, plus its
            // byte 9.
            byte[] cardType = bytes.Skip(1).Take(2).ToArray();//通道量
            byte[] lengths = bytes.Skip(3).Take(2).ToArray();//长度
            this.SendData(cmd.GetWriteCallStateCmd(lengths, cardType, bytes[9]));
        }
    }
}
