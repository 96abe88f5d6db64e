using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace TestToolMain.Helper
{
    public static class Util
    {
        /// <summary>
        /// 转换文本框内容，失败时记录提示信息并返回false
        /// </summary>
        public static bool tryParse<T>(TextBox box, string message, ref T value)
        {
            // Any conversion failure, including empty text or a type with no string converter,
            // logs the message and focuses the box. The value is left unchanged on failure.
            try
            {
                value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(box.Text.Trim());
                return true;
            }
            catch (Exception)
            {
                App.AddSystemLog(LogEntity.LogLevelEnum.Warn, message);
                box.Focus();
                return false;
            }
        }
    }
}
