using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using CommandHelper;
using SP_DP100.Base;
using SP_DP100.DAL;
using SP_DP100.Dialog;
using SP_DP100.Helpers;
using TestToolMain;
using static TestToolMain.LogEntity;

namespace SP_DP100
{
    /// <summary>
    /// SP_DP100 页面：本地从机配置（SQLite 表 Sys_Slave）与设备的轮询表、版本
    /// </summary>
    public partial class MainPage : BasePage
    {
        static MainPage()
        {
            //数据库放在程序目录下，不存在时创建
            DataAccess.ConnSqlLiteDbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SP-DP100.db");
            new DataAccess().CreateSlaveTable();
        }

        public SqLiteHelper sqLiteHelper = new SqLiteHelper(DataAccess.ConnString);

        private readonly SP_DP100Cmd cmd = new SP_DP100Cmd();

        public MainPage()
        {
            InitializeComponent();
            cbMode.ItemsSource = new List<MasterSlaveMode>
            {
                new MasterSlaveMode { ID = 0, Mode = "主机" },
                new MasterSlaveMode { ID = 1, Mode = "从机" }
            };
            cbMode.SelectedIndex = 0;
            LoadSlave();
        }

        public override byte GetProductCode()
        {
            return cmd.PRODUCT_CODE;
        }

        /// <summary>
        /// 读取本地从机配置
        /// </summary>
        private void LoadSlave()
        {
            dgSlave.ItemsSource = sqLiteHelper.ReadTable2("select * from Sys_Slave")?.DefaultView;
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (new DiaMainPage().ShowDialog() == true)
                LoadSlave();
        }

        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgSlave.SelectedItem is DataRowView row))
            {
                App.AddSystemLog(LogLevelEnum.Warn, "请选择要编辑的从机");
                return;
            }
            if (new DiaMainPage(row.Row).ShowDialog() == true)
                LoadSlave();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgSlave.SelectedItem is DataRowView row))
            {
                App.AddSystemLog(LogLevelEnum.Warn, "请选择要删除的从机");
                return;
            }
            if (new DataAccess().DeleteSlaveParam(row["SlaveID"].ToString()))
                LoadSlave();
            else
                App.AddSystemLog(LogLevelEnum.Error, "删除失败");
        }

        private void BtnReadVersion_Click(object sender, RoutedEventArgs e)
        {
            App.SendData(cmd.GetQueryDeviceVersionCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        private void BtnReadContent_Click(object sender, RoutedEventArgs e)
        {
            App.SendData(cmd.GetReadDeviceContentCmd(App.DeviceLocalAddress, App.DeviceTargetAddress));
        }

        /// <summary>
        /// 把本地从机配置写入设备轮询表：每个从机（地址、寄存器起始地址、寄存器数量）
        /// </summary>
        private void BtnWriteParam_Click(object sender, RoutedEventArgs e)
        {
            if (!uint.TryParse(txtPollingDelay.Text, out uint delay) || !uint.TryParse(txtPollingTimeout.Text, out uint timeout))
            {
                App.AddSystemLog(LogLevelEnum.Warn, "轮询延时和超时时间请输入数字");
                return;
            }
            var rtuCmd = txtModbusRtuCmd.Text.Trim();
            if (rtuCmd.Length == 0 || rtuCmd.Length > 2 || !int.TryParse(rtuCmd, System.Globalization.NumberStyles.HexNumber, null, out _))
            {
                App.AddSystemLog(LogLevelEnum.Warn, "Modbus RTU指令请输入一个字节的16进制数");
                return;
            }
            var rows = sqLiteHelper.ReadTable2("select * from Sys_Slave")?.Rows.Cast<DataRow>().ToList() ?? new List<DataRow>();
            var param = new List<uint>();
            foreach (var row in rows)
            {
                param.Add(Convert.ToUInt32(row["SlaveAddress"]));
                param.Add(Convert.ToUInt32(row["SlaveBeginAddress"]));
                param.Add(Convert.ToUInt32(row["SlaveRegisterNum"]));
            }
            //数据长度：指令码、模式、RTU指令、轮询数量、延时、超时各一字节，每个从机5字节
            var dataLength = (uint)(6 + 5 * rows.Count);
            App.SendData(cmd.GetWriteDeviceParamCmd(App.DeviceLocalAddress, App.DeviceTargetAddress, dataLength,
                (uint)(int)cbMode.SelectedValue, rtuCmd, (uint)rows.Count, delay, timeout, param));
        }

        public override void OnSerialPortDataReceive(byte[] bytes)
        {
            ReceiveData(bytes);
        }

        public override void OnTcpClientDataReceive(byte[] bytes)
        {
            ReceiveData(bytes);
        }

        public override void OnTcpServerDataReceive(IPEndPoint endPoint, byte[] bytes)
        {
            ReceiveData(bytes);
        }

        private void ReceiveData(byte[] bytes)
        {
            var check = cmd.CheckReceiceData(bytes);
            if (check[BaseCmd.KEY_DATA_IS_CORRECT] != "true")
            {
                App.AddSystemLog(LogLevelEnum.Warn, check[BaseCmd.KEY_DATA_NOT_CORRECT_REASON]);
                return;
            }
            switch (bytes[6])
            {
                case SP_DP100Cmd.ACTION_QUERY_DEVICE_VERSION:
                    var version = cmd.HandleQueryDeviceVersionResponse(bytes, "hardware", "software");
                    txtHardwareVersion.Text = version["hardware"];
                    txtSoftwareVersion.Text = version["software"];
                    App.AddSystemLog(LogLevelEnum.Success, "读版本成功");
                    break;
                case SP_DP100Cmd.ACTION_READ_DEVICE_CONTENT:
                    dgDevice.ItemsSource = cmd.HandleReadDeviceContentResponse(bytes)
                        .Select(p => new { 从机地址 = p.slaveAddress, 寄存器起始地址 = p.slaveBeginAddress, 寄存器数量 = p.slaveRegisterSum }).ToList();
                    App.AddSystemLog(LogLevelEnum.Success, "读轮询表成功");
                    break;
                case SP_DP100Cmd.ACTION_WRITE_DEVICE_PARAM:
                    App.AddSystemLog(LogLevelEnum.Success, "写轮询表成功");
                    break;
                default:
                    App.AddSystemLog(LogLevelEnum.Warn, "未知的功能码：" + bytes[6].ToString("X2"));
                    break;
            }
        }
    }
}
