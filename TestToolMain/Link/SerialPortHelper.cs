using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace TestTool.SerialPortHelper
{
    /// <summary>
    /// 串口连接：收到的字节在静默 BreakTime 毫秒后作为一帧交出
    /// </summary>
    public class SerialPortHelper : IDisposable
    {
        private readonly SerialPort port;
        private readonly List<byte> buffer = new List<byte>();
        /// <summary>
        /// Restarted by every incoming chunk, so it fires only after BreakTime ms with no new data.
        /// </summary>
        private readonly Timer breakTimer;

        /// <summary>
        /// 断帧时间（毫秒）：超过该时间没有新数据即认为一帧结束
        /// </summary>
        public int BreakTime { get; set; } = 50;

        /// <summary>
        /// 收到一帧数据
        /// </summary>
        public event Action<byte[]> DataReceived;

        /// <summary>
        /// 收发的每一帧（"发送"/"接收"，数据），供日志使用
        /// </summary>
        public event Action<string, byte[]> Traffic;

        public SerialPortHelper(string portName, int baudRate)
        {
            port = new SerialPort(portName, baudRate);
            port.DataReceived += Port_DataReceived;
            // Flush runs on a thread-pool thread, so DataReceived and Traffic are raised off the
            // UI thread.
            breakTimer = new Timer(_ => Flush());
        }

        public string PortName => port.PortName;

        public void Open()
        {
            port.Open();
        }

        public void SendData(byte[] data)
        {
            port.Write(data, 0, data.Length);
            Traffic?.Invoke("发送", data);
        }

        private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var bytes = new byte[port.BytesToRead];
            var count = port.Read(bytes, 0, bytes.Length);
            lock (buffer)
            {
                for (int i = 0; i < count; i++)
                    buffer.Add(bytes[i]);
            }
            // Restarts the countdown. With BreakTime 50, chunks at 0, 30 and 60 ms flush once at
            // about 110 ms as a single frame.
            breakTimer.Change(BreakTime, Timeout.Infinite);
        }

        private void Flush()
        {
            byte[] frame;
            lock (buffer)
            {
                // No empty frame is handed out when the timer fires with nothing buffered.
                if (buffer.Count == 0)
                    return;
                frame = buffer.ToArray();
                buffer.Clear();
            }
            Traffic?.Invoke("接收", frame);
            DataReceived?.Invoke(frame);
        }

        public void Dispose()
        {
            // Stopping the timer first means bytes still buffered and not yet flushed are dropped.
            breakTimer.Dispose();
            port.Close();
        }
    }
}
