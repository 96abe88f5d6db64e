/*
 * Appends timestamped lines to hourly log files in a Logs folder under the application base
 * directory, and deletes old files. AppLog serializes writers with a lock and opens, writes and
 * closes the file on each call; ClearLog takes no lock.
 */
using System;

namespace SP_BP375YRWRP
{
    public static class Log
    {
        private static string dir = "Logs";

        private static object islock = new object();

        /// <summary>
        /// 记录日志文件
        /// </summary>
        /// <param name="logText"></param>
        public static void AppLog(string logText, string prefix = "DATA_")
        {
            lock (islock)
            {

                if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\" + dir)) System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\" + dir);
                // Month, day and hour are not zero-padded, so each hour of each day gets its own
                // file, and repeated calls within that hour append to it.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\" + dir + "\\" + prefix + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + "_" + DateTime.Now.Hour.ToString() + ".log", true);
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff") + " " + logText);
                sw.Close();
                sw.Dispose();

            }
        }

        /// <summary>
        /// 清除日志
        /// </summary>
        public static void ClearLog()
        {
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory+dir)) System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory+dir);
            System.IO.DirectoryInfo dir1 = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory+dir);
            System.IO.FileInfo[] files = dir1.GetFiles();
            //判断Logs文件夹下的文件是否为空。
            if (files.Length != 0)
            {
                // TimeSpan.Days counts whole days, truncated, so a file last written 10.9 days ago
                // survives and one written 11 days ago is deleted.
                foreach (System.IO.FileInfo file1 in files)
                {
                    //判断日志生成时间是否超过10天
                    if ((DateTime.Now - file1.LastWriteTime).Days > 10)
                    {
                        System.IO.File.Delete(file1.FullName);
                    }
                }
            }
        }
    }
}
