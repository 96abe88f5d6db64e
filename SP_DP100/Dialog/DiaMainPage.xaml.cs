  /*
   * Dialog window that adds a row to Sys_Slave or edits an existing one. Passing a DataRow to the
   * constructor selects edit mode: the title is set, Window_Loaded copies the row's three values
   * into the text boxes, and OK issues an UPDATE keyed by the row's SlaveID. Without a row, OK
   * issues an INSERT instead. A successful write sets DialogResult to true, which closes the
   * window and makes ShowDialog return true; cancel and close leave DialogResult unset.
   */
  using System;
using System.Data;
using System.Data.SQLite;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SP_DP100.Base;
using SP_DP100.Helpers;
using SP_DP100.MessageHelper;
using System.Windows.Threading;

namespace SP_DP100.Dialog
{
    /// <summary>
    /// DiaMainPage.xaml 的交互逻辑
    /// </summary>
    public partial class DiaMainPage : Window
    {
        /// <summary>
        /// Row being edited; null means the dialog is adding a new slave.
        /// </summary>
        private DataRow Getdr = null;
        public DiaMainPage(DataRow dr = null)
        {
            InitializeComponent();
            if (dr != null)
            {
                Getdr = dr;
                txtbTitle.Text = "编辑";
            }
            else
            {
                txtbTitle.Text = "添加";
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Getdr != null)
            {
                // Uses the column names created by DataAccess.CreateSlaveTable; a DBNull value
                // shows as an empty box.
                txtSlaveAddress.Text = Getdr["SlaveAddress"]?.ToString();
                txtSlaveBeginAddress.Text = Getdr["SlaveBeginAddress"]?.ToString();
                txtSlaveRegisterNum.Text = Getdr["SlaveRegisterNum"]?.ToString();
            }
        }
        /// <summary>
        /// 标题栏 鼠标按下 移动Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not pressed, for example on a right
                // click, so the exception is swallowed and the window stays usable.
                DragMove();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 确认按钮 保存参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Fields are checked in order and only the first empty one is reported. Nothing is
            // written until all three have text, and whether the text is numeric is not checked
            // here.
            if (string.IsNullOrEmpty(txtSlaveAddress.Text))
            {
                new MyMessageBox("请填写从机地址", false, TipsType.Tips).ShowDialog();
            }
            else if (string.IsNullOrEmpty(txtSlaveBeginAddress.Text))
            {
                new MyMessageBox("请填写从机寄存器起始地址", false, TipsType.Tips).ShowDialog();
            }
            else if (string.IsNullOrEmpty(txtSlaveRegisterNum.Text))
            {
                new MyMessageBox("请填写读取寄存器数量", false, TipsType.Tips).ShowDialog();
            }
            else
            {
                try
                {
                    // Only this MainPage's sqLiteHelper is used, to run the write.
                    MainPage page = new MainPage();
                    if (Getdr != null)
                    {
                        string SlaveID = Getdr["SlaveID"].ToString();
                        // Each field goes through TypeConvert.ToInt before it is placed in the SQL
                        // text, and the WHERE clause uses the SlaveID of the row passed in.
                        string str = string.Format("UPDATE Sys_Slave SET SlaveAddress='{0}',SlaveBeginAddress='{1}',SlaveRegisterNum='{2}' WHERE SlaveID={3}",
                            TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveAddress.Text), TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveBeginAddress.Text), TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveRegisterNum.Text), Getdr["SlaveID"].ToString());

                        // UpdateValues2 reports true whenever the statement runs without error, so
                        // an ID that matches no row still counts as saved.
                        if (page.sqLiteHelper.UpdateValues2(str))
                        {
                            // Setting DialogResult on a window shown with ShowDialog closes it and
                            // makes ShowDialog return true.
                            this.DialogResult = true;
                        }
                        else
                        {
                            new MyMessageBox("编辑失败", false, TipsType.Tips).ShowDialog();
                        }
                    }
                    else
                    {
                        // SlaveID is left out so that the AUTOINCREMENT key of Sys_Slave assigns
                        // it.
                        string str = string.Format("INSERT INTO Sys_Slave ( SlaveAddress,SlaveBeginAddress,SlaveRegisterNum ) VALUES({0},{1},{2}) ",
                            TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveAddress.Text),TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveBeginAddress.Text),TestToolMain.PclCore.TypeConvert.ToInt(txtSlaveRegisterNum.Text));

                        if (page.sqLiteHelper.InsertValues(str))
                        {
                            this.DialogResult = true;
                        }
                        else
                        {
                            new MyMessageBox("新增失败", false, TipsType.Tips).ShowDialog();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Anything thrown while creating MainPage, converting the fields or writing
                    // ends here. The message is shown and the dialog stays open.
                    new MyMessageBox("保存错误" + ex.Message, false, TipsType.Tips).ShowDialog();
                }
            }
        }
        /// <summary>
        /// 取消并关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and nothing is
            // saved.
            this.Close();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
      
    }
}
