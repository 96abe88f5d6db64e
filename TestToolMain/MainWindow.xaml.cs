using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommandHelper;
using TestTool.SerialPortHelper;
using TestToolMain.Model;
using TestToolMain.PclCore;
using static TestToolMain.LogEntity;

namespace TestToolMain
{
    /// <summary>
    /// 主界面：连接、设备地址、设备菜单、页面标签和日志
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly BaseCmd baseCmd = new BaseCmd();
        /// <summary>
        /// 显示中的页面，收到的数据交给它
        /// </summary>
        private BasePage currentPage;
        /// <summary>
        /// Set by the read-address button and cleared only when a reply parses as an address.
        /// Replies are still passed to the page as well.
        /// </summary>
        private bool waitReadAddress;

        public MainWindow()
        {
            InitializeComponent();
            lbSystemLog.ItemsSource = App.SystemLogs;
            lbSerialPortLog.ItemsSource = App.SerialPortLogs;
            cbPortName.ItemsSource = SerialPort.GetPortNames();
            cbPortName.SelectedIndex = 0;
            var menuFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menu.txt");
            // Menu.txt is read from the program folder.
            BuildMenu(menuDevices.Items, MenuNode.Load(menuFile), OpenMenu);
        }

        private static void BuildMenu(ItemCollection items, IEnumerable<MenuNode> nodes, MenuHandler handler)
        {
            foreach (var node in nodes)
            {
                var item = new MenuItem { Header = node.Name };
                // Nodes with children only become submenus. Only leaf nodes open something.
                if (node.Children.Count > 0)
                    BuildMenu(item.Items, node.Children, handler);
                else
                    item.Click += (s, e) => handler(node);
                items.Add(item);
            }
        }

        /// <summary>
        /// 打开菜单项对应的页面或窗口
        /// </summary>
        private void OpenMenu(MenuNode node)
        {
            object obj;
            try
            {
                // Both a missing DLL and a missing class (GetType with throwOnError) fall into the
                // catch below. Constructor errors arrive wrapped, hence InnerException.
                var assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, node.AssemblyName + ".dll"));
                obj = Activator.CreateInstance(assembly.GetType(node.ClassName, true));
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogLevelEnum.Error, "打开" + node.Name + "失败：" + (ex.InnerException ?? ex).Message);
                return;
            }
            // A plain Window is shown non-modally and never becomes currentPage, so it receives no
            // data.
            if (obj is Window window)
            {
                window.Owner = this;
                window.Show();
                return;
            }
            // Anything that is neither a Window nor a BasePage throws here, outside the try.
            var page = (BasePage)obj;
            if (node.OpenType == OpenType.NewForm)
            {
                var form = new Window { Title = node.Name, Content = new Frame { Content = page }, Owner = this };
                // Activating the separate window makes its page current so it gets the data.
                // Closing it hands the data back to the selected tab's page.
                form.Activated += (s, e) => ShowPage(page);
                form.Closed += (s, e) => ShowPage((tabPages.SelectedItem as TabItem)?.Tag as BasePage);
                form.Show();
                return;
            }
            // Tag holds the page so selection changes can find it.
            var tab = new TabItem { Header = node.Name, Tag = page, Content = new Frame { Content = page } };
            tabPages.Items.Add(tab);
            // Selecting the tab raises SelectionChanged, which shows the page.
            tabPages.SelectedItem = tab;
        }

        /// <summary>
        /// 切换显示中的页面：旧页面 OnPageHide，新页面 OnPageShow
        /// </summary>
        private void ShowPage(BasePage page)
        {
            // Repeated Activated events for the same page do not hide and re-show it.
            if (page == currentPage)
                return;
            currentPage?.OnPageHide();
            currentPage = page;
            currentPage?.OnPageShow();
        }

        private void TabPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside pages. Only the tab control's own
            // changes switch pages.
            if (e.OriginalSource == tabPages)
                ShowPage((tabPages.SelectedItem as TabItem)?.Tag as BasePage);
        }

        private static void LogTraffic(string direction, byte[] bytes)
        {
            App.AddSerialPortLog(LogLevelEnum.Info, direction + "：" + TypeConvert.ToHexString2(bytes));
        }

        /// <summary>
        /// 收到的数据在UI线程交给显示中的页面；读地址的应答填入地址
        /// </summary>
        private void Receive(byte[] bytes, Action<BasePage> handOn)
        {
            // The links raise this from timer or socket threads. currentPage is read when the UI
            // thread runs the action, not when the data arrived.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (waitReadAddress)
                {
                    // The reply is checked for an address and is still passed to the page.
                    var address = baseCmd.HandleReadAddressResponse(bytes, "Target", "Local");
                    if (address != null)
                    {
                        waitReadAddress = false;
                        txtTargetAddress.Text = address["Target"].ToString();
                        txtLocalAddress.Text = address["Local"].ToString();
                        App.AddSystemLog(LogLevelEnum.Success, "读地址成功");
                    }
                }
                if (currentPage != null)
                    handOn(currentPage);
            }));
        }

        private void BtnSerial_Click(object sender, RoutedEventArgs e)
        {
            if (App.SerialPortHelper != null)
            {
                // Closed before being cleared so that App.SendData no longer uses it.
                App.SerialPortHelper.Dispose();
                App.SerialPortHelper = null;
                btnSerial.Content = "打开串口";
                return;
            }
            try
            {
                // A bad baud-rate text lands in the same catch as a port error.
                var helper = new SerialPortHelper(cbPortName.Text, int.Parse(cbBaudRate.Text));
                helper.Traffic += LogTraffic;
                helper.DataReceived += bytes => Receive(bytes, page => page.OnSerialPortDataReceive(bytes));
                helper.Open();
                // Stored only after Open succeeds, so a failed open leaves the link null.
                App.SerialPortHelper = helper;
                btnSerial.Content = "关闭串口";
                App.AddSystemLog(LogLevelEnum.Info, "串口" + helper.PortName + "已打开");
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogLevelEnum.Error, "打开串口失败：" + ex.Message);
            }
        }

        private async void BtnTcpClient_Click(object sender, RoutedEventArgs e)
        {
            if (App.TcpHelper != null)
            {
                App.TcpHelper.Dispose();
                App.TcpHelper = null;
                btnTcpClient.Content = "连接";
                return;
            }
            try
            {
                var helper = new TcpHelper();
                helper.Traffic += LogTraffic;
                helper.DataReceived += bytes => Receive(bytes, page => page.OnTcpClientDataReceive(bytes));
                helper.Disconnected += () => App.AddSystemLog(LogLevelEnum.Warn, "TCP连接已断开");
                // Stored only after connecting, so a failed connect leaves App.TcpHelper null.
                await helper.ConnectAsync(txtTcpIp.Text.Trim(), int.Parse(txtTcpPort.Text));
                App.TcpHelper = helper;
                btnTcpClient.Content = "断开";
                App.AddSystemLog(LogLevelEnum.Info, "TCP已连接");
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogLevelEnum.Error, "TCP连接失败：" + ex.Message);
            }
        }

        private void BtnTcpServer_Click(object sender, RoutedEventArgs e)
        {
            if (App.TcpServer != null)
            {
                App.TcpServer.Stop();
                App.TcpServer = null;
                cbSessions.ItemsSource = null;
                btnTcpServer.Content = "启动";
                return;
            }
            try
            {
                var server = new TcpServerHelper();
                server.Traffic += LogTraffic;
                server.DataReceived += (endPoint, bytes) => Receive(bytes, page => page.OnTcpServerDataReceive(endPoint, bytes));
                // Raised from accept and read threads, so the update is moved to the UI thread.
                server.SessionsChanged += () => Dispatcher.BeginInvoke(new Action(() =>
                {
                    cbSessions.ItemsSource = server.Sessions;
                    // Setting this also runs CbSessions_SelectionChanged, which writes back the
                    // same endpoint.
                    cbSessions.SelectedItem = server.SelectedSession;
                }));
                // The server is stored only after Start succeeds. A bad port text is caught below.
                server.Start(int.Parse(txtServerPort.Text));
                App.TcpServer = server;
                btnTcpServer.Content = "停止";
                App.AddSystemLog(LogLevelEnum.Info, "TCP服务已启动，端口" + server.Port);
            }
            catch (Exception ex)
            {
                App.AddSystemLog(LogLevelEnum.Error, "TCP服务启动失败：" + ex.Message);
            }
        }

        private void CbSessions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (App.TcpServer != null && cbSessions.SelectedItem is IPEndPoint endPoint)
                App.TcpServer.SelectedSession = endPoint;
        }

        private void Address_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before both boxes exist.
            if (txtTargetAddress == null || txtLocalAddress == null)
                return;
            // Text that is not a valid uint keeps the previous address.
            if (uint.TryParse(txtTargetAddress.Text, out uint target))
                App.DeviceTargetAddress = target;
            if (uint.TryParse(txtLocalAddress.Text, out uint local))
                App.DeviceLocalAddress = local;
        }

        private void BtnReadAddress_Click(object sender, RoutedEventArgs e)
        {
            // Set before sending so that a fast reply is recognised. If nothing is open, the flag
            // stays set.
            waitReadAddress = true;
            // Uses 0xff when no page is shown, matching the BasePage default.
            App.SendData(baseCmd.GetReadAddressCmd(currentPage?.GetProductCode() ?? 0xff));
        }

        private void BtnWriteAddress_Click(object sender, RoutedEventArgs e)
        {
            App.SendData(baseCmd.GetWriteAddressCmd(App.DeviceTargetAddress, App.DeviceLocalAddress,
                currentPage?.GetProductCode() ?? 0xff, currentPage?.GetOrderCode() ?? 0x00));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The page is told it is hidden before the links close.
            currentPage?.OnPageHide();
            App.SerialPortHelper?.Dispose();
            App.TcpHelper?.Dispose();
            App.TcpServer?.Stop();
        }
    }
}
