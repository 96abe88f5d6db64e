using System;
using System.Collections.ObjectModel;
using System.Windows;
using TestTool.SerialPortHelper;

namespace TestToolMain
{
    /// <summary>
    /// 宿主程序：各设备页面通过这里的静态成员使用连接、地址和日志
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 串口连接，未打开时为null
        /// </summary>
        public static SerialPortHelper SerialPortHelper { get; set; }

        /// <summary>
        /// TCP客户端连接，未连接时为null
        /// </summary>
        public static TcpHelper TcpHelper { get; set; }

        /// <summary>
        /// 本程序的TCP服务端，未启动时为null
        /// </summary>
        public static TcpServerHelper TcpServer { get; set; }

        /// <summary>
        /// 设备本机地址
        /// </summary>
        public static uint DeviceLocalAddress { get; set; }

        /// <summary>
        /// 设备目标地址（上位机地址）
        /// </summary>
        public static uint DeviceTargetAddress { get; set; }

        public static ObservableCollection<LogEntity> SystemLogs { get; } = new ObservableCollection<LogEntity>();

        public static ObservableCollection<LogEntity> SerialPortLogs { get; } = new ObservableCollection<LogEntity>();

        /// <summary>
        /// 在已打开的连接（串口、TCP客户端、TCP服务端选中的会话）上发送，都未打开时提示
        /// </summary>
        public static void SendData(byte[] data)
        {
            // Warns only when no link at all is open. A server that is running with no session
            // counts as closed.
            if (SerialPortHelper == null && TcpHelper == null && !IsTcpServerHasSession())
            {
                AddSystemLog(LogEntity.LogLevelEnum.Warn, "请先打开串口或连接TCP");
                return;
            }
            // The same data goes out on every open link, so with serial and TCP both open the
            // device can receive it twice.
            SerialPortHelper?.SendData(data);
            TcpHelper?.SendDataSync(data);
            TcpServerSendData(data);
        }

        /// <summary>
        /// 向TCP服务端选中的会话发送数据
        /// </summary>
        public static void TcpServerSendData(byte[] data)
        {
            TcpServer?.SendData(data);
        }

        public static bool IsTcpServerHasSession()
        {
            return TcpServer != null && TcpServer.HasSession;
        }

        public static void AddSystemLog(LogEntity.LogLevelEnum level, string message)
        {
            AddLog(SystemLogs, level, message);
        }

        public static void AddSerialPortLog(LogEntity.LogLevelEnum level, string message)
        {
            AddLog(SerialPortLogs, level, message);
        }

        private static void AddLog(ObservableCollection<LogEntity> logs, LogEntity.LogLevelEnum level, string message)
        {
            var log = new LogEntity { Level = level, Message = message };
            // BeginInvoke lets the timer and socket threads log without touching the collection
            // off the UI thread. When Current is null the entry is dropped.
            Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                logs.Add(log);
                // Caps each log at 2000 entries by dropping the oldest one.
                if (logs.Count > 2000)
                    logs.RemoveAt(0);
            }));
        }
    }
}
