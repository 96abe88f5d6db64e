using System;

namespace TestToolMain
{
    /// <summary>
    /// 一条日志（时间、级别、内容）
    /// </summary>
    public class LogEntity
    {
        /// <summary>
        /// 日志级别；同一级别的不同写法取同一个值
        /// </summary>
        public enum LogLevelEnum
        {
            /// <summary>
            /// Aliases share one value, so comparison is by value. Which alias name ToString prints
            /// is not fixed.
            /// </summary>
            DEBUG = 0, Debug = DEBUG,
            INFO = 1, Info = INFO, Information = INFO, 普通 = INFO,
            WARN = 2, Warn = WARN, Warning = WARN,
            ERROR = 3, Error = ERROR,
            Success = 4,
            Alert = 5
        }

        /// <summary>
        /// Stamped when the entity is created, not when it reaches the list.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.Now;
        public LogLevelEnum Level { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return string.Format("[{0:HH:mm:ss.fff}] [{1}] {2}", Time, Level, Message);
        }
    }
}
