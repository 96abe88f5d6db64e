/*
 * Gives access to the slave configuration table Sys_Slave in the SQLite file named by
 * ConnSqlLiteDbPath. Each DataAccess owns one SqLiteHelper, opened on ConnString when the instance
 * is created. Its methods create the table, read all of its rows, or delete one row by ID through
 * that helper.
 */
using System.Data.SQLite;
using SP_DP100.Helpers;

namespace SP_DP100.DAL
{
    public class DataAccess
    {
        public static string ConnString => $"Data Source={ConnSqlLiteDbPath}";

        public static string ConnSqlLiteDbPath = "E:\\2022\\SP-DP100\\DataBase\\SP-DP100.db";
        /// <summary>
        /// Built together with the instance, so ConnSqlLiteDbPath must be set before construction;
        /// changing it later affects only new instances.
        /// </summary>
        private SqLiteHelper sqLiteHelper = new SqLiteHelper(ConnString);
        public DataAccess()
        {
        }

        /// <summary>
        /// 创建从机配置表（不存在时）
        /// </summary>
        public void CreateSlaveTable()
        {
            // The helper returns null when the statement fails, and ?.Close() then does nothing;
            // otherwise it releases the reader left open by the CREATE statement.
            sqLiteHelper.CreateTable("Sys_Slave", new[] { "SlaveID", "SlaveAddress", "SlaveBeginAddress", "SlaveRegisterNum" },
                new[] { "INTEGER PRIMARY KEY AUTOINCREMENT", "INTEGER", "INTEGER", "INTEGER" })?.Close();
        }
    
       public SQLiteDataReader GetSlaveParam()
        {
            string tableName = "Sys_Slave";

            // The reader is returned open, so the caller has to close it.
            return sqLiteHelper.ReadFullTable(tableName);
        }
        /// <summary>
        /// 删除从机配置参数
        /// </summary>
        /// <param name="slaveID"></param>
        /// <returns></returns>
        public bool DeleteSlaveParam(string slaveID)
        {
            long id;
            // Parsing first means only a number reaches the SQL text. A non-numeric ID returns
            // false without a database call, and DeleteValue reports true even when no row had
            // that ID.
            if (!long.TryParse(slaveID, out id))
            {
                return false;
            }
            string str = string.Format("DELETE FROM Sys_Slave WHERE SlaveID={0}; ", id);
            return sqLiteHelper.DeleteValue(str);

        }

    }
} ;
