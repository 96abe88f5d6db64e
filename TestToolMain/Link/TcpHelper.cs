using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TestToolMain
{
    /// <summary>
    /// TCP客户端连接：后台读取，把收到的每一帧交给页面；
    /// SendAndReceviceData 发送后等待一帧应答（一般先 StopAutoRead 暂停交给页面）
    /// </summary>
    public class TcpHelper : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private NetworkStream stream;
        /// <summary>
        /// Volatile because the read loop reads it while the UI thread writes it.
        /// </summary>
        private volatile bool autoRead = true;
        private TaskCompletionSource<byte[]> waiter;

        /// <summary>
        /// SendAndReceviceData 等待应答的时间（毫秒）
        /// </summary>
        public int ReceiveTimeout { get; set; } = 3000;

        /// <summary>
        /// 后台读取收到一帧数据（自动读取时）
        /// </summary>
        public event Action<byte[]> DataReceived;

        /// <summary>
        /// 收发的每一帧（"发送"/"接收"，数据），供日志使用
        /// </summary>
        public event Action<string, byte[]> Traffic;

        /// <summary>
        /// 连接被对方关闭或中断
        /// </summary>
        public event Action Disconnected;

        public async Task ConnectAsync(string ip, int port)
        {
            await client.ConnectAsync(ip, port);
            stream = client.GetStream();
            // Not awaited. Read errors end the loop and are reported through Disconnected.
            _ = Task.Run(ReadLoop);
        }

        private async Task ReadLoop()
        {
            var buf = new byte[4096];
            try
            {
                int count;
                // A frame is whatever one read returns, at most 4096 bytes. TCP may split or merge
                // device replies.
                while ((count = await stream.ReadAsync(buf, 0, buf.Length)) > 0)
                {
                    var frame = buf.Take(count).ToArray();
                    Traffic?.Invoke("接收", frame);
                    // Exchange takes the waiter atomically, so one frame answers only one
                    // SendAndReceviceData. A frame that goes to a waiter never reaches
                    // DataReceived, even when autoRead is on.
                    var w = Interlocked.Exchange(ref waiter, null);
                    if (w != null)
                        w.TrySetResult(frame);
                    else if (autoRead)
                        DataReceived?.Invoke(frame);
                }
            }
            catch (Exception)
            {
                //连接已关闭
            }
            // On close, a pending waiter gets null at once instead of waiting out the timeout.
            Interlocked.Exchange(ref waiter, null)?.TrySetResult(null);
            Disconnected?.Invoke();
        }

        public void SendDataSync(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            Traffic?.Invoke("发送", data);
        }

        /// <summary>
        /// 发送并等待一帧应答，超时返回null
        /// </summary>
        public async Task<byte[]> SendAndReceviceData(byte[] data)
        {
            // Continuations run asynchronously so the caller's code does not run on the read loop
            // and stall it.
            var w = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Set before sending, so a reply that arrives immediately is still caught.
            waiter = w;
            SendDataSync(data);
            var done = await Task.WhenAny(w.Task, Task.Delay(ReceiveTimeout));
            // Clears only this call's own waiter. A waiter installed by a later call survives, and
            // a timed-out waiter cannot take the next frame.
            Interlocked.CompareExchange(ref waiter, null, w);
            // Null on timeout or when the connection closed.
            return done == w.Task ? w.Task.Result : null;
        }

        /// <summary>
        /// 暂停把收到的数据交给页面
        /// </summary>
        public Task<bool> StopAutoRead()
        {
            autoRead = false;
            return Task.FromResult(true);
        }

        /// <summary>
        /// 恢复把收到的数据交给页面
        /// </summary>
        public Task<bool> StartAutoRead()
        {
            autoRead = true;
            return Task.FromResult(true);
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
