using System.Net;
using System.Windows.Controls;

namespace TestToolMain
{
    /// <summary>
    /// 设备测试页面基类：宿主在页面显示/隐藏时通知页面，并把各连接收到的数据交给当前页面（UI线程）
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// 产品码，用于主界面的读/写地址
        /// </summary>
        public virtual byte GetProductCode()
        {
            // Default when a page does not override it. MainWindow also uses 0xff when no page is
            // shown.
            return 0xff;
        }

        /// <summary>
        /// 写地址指令码
        /// </summary>
        public virtual byte GetOrderCode()
        {
            return 0x00;
        }

        public virtual void OnPageShow()
        {
        }

        public virtual void OnPageHide()
        {
        }

        /// <summary>
        /// Called on the UI thread, and only for the page currently shown.
        /// </summary>
        public virtual void OnSerialPortDataReceive(byte[] bytes)
        {
        }

        public virtual void OnTcpClientDataReceive(byte[] bytes)
        {
        }

        public virtual void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
        }
    }
}
