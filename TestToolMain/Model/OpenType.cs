namespace TestToolMain.Model
{
    /// <summary>
    /// 打开界面窗口类型
    /// </summary>
    public enum OpenType
    {
        /// <summary>
        /// Zero is the default, so an unset OpenType means NewForm.
        /// </summary>
        NewForm = 0,
        /// <summary>
        /// Takes the value 1 implicitly.
        /// </summary>
        TabForm
    }
}
