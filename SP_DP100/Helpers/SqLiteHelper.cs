  /*
   * Wraps one SQLite connection, opened in the constructor, and turns table names, column arrays
   * and raw SQL strings into statements run on that connection. Most methods build SQL by
   * concatenation and pass it to ExecuteQuery, which returns an open SQLiteDataReader, or null on
   * error. The bool methods go through ExecuteQuery2 and map its 1/-1 result, while the DataTable
   * methods fill a DataSet through SQLiteDataAdapter. The command and reader of the latest call
   * are kept in shared fields, each call replacing the ones before it. CloseConnection releases
   * them together with the connection, after which the instance cannot run further statements.
   */
  using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using Logs = SP_BP375YRWRP.Log;

namespace SP_DP100.Helpers
{
    /// <summary>
    /// SQLite数据库的操作帮助类,支持SQL语法
    /// </summary>
    public class SqLiteHelper
    {
        #region Fields

        /// <summary>
        /// Opened once in the constructor and reused by every method until CloseConnection sets it
        /// to null.
        /// </summary>
        private SQLiteConnection dbConnection;

        /// <summary>
        /// Last command created by ExecuteQuery, ExecuteQuery2 or GetDataTable; CloseConnection
        /// cancels it.
        /// </summary>
        private SQLiteCommand dbCommand;

        /// <summary>
        /// Last reader handed out. A new query replaces it without closing the earlier one, so
        /// CloseConnection closes only this one.
        /// </summary>
        private SQLiteDataReader dataReader;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// SQLiteHelper构造方法
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public SqLiteHelper(string connectionString)
        {
            // A failure to create or open the connection is logged and not rethrown, so the object
            // is still built. Later methods then fail when they use the connection.
            try
            {
                dbConnection = new SQLiteConnection(connectionString);
                dbConnection.Open();
            }
            catch (Exception ex)
            {
                Logs.AppLog(ex.ToString(), "DATA_");
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="queryString">SQL字符串</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader ExecuteQuery(string queryString)
        {
            // Any failure, including a null or closed connection, is logged and turned into a null
            // return, so callers must check for null before reading. The reader stays open until
            // the caller or CloseConnection closes it.
            try
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandText = queryString;
                dataReader = dbCommand.ExecuteReader();
            }
            catch (Exception ex)
            {
                dataReader = null;
                Logs.AppLog(ex.Message, "DATA_");
            }
            return dataReader;
        }

        /// <summary>
        /// 执行带参数的SQL语句
        /// </summary>
        /// <param name="queryString">SQL字符串</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回SqliteDataReader对象</returns>
        private SQLiteDataReader ExecuteQuery(string queryString, List<SQLiteParameter> parameters)
        {
            try
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandText = queryString;
                // Values are bound as parameters instead of being put into the SQL text, so the
                // names in the list must match the @ placeholders of queryString.
                dbCommand.Parameters.AddRange(parameters.ToArray());
                dataReader = dbCommand.ExecuteReader();
            }
            catch (Exception ex)
            {
                dataReader = null;
                Logs.AppLog(ex.Message, "DATA_");
            }
            return dataReader;
        }

        /// <summary>
        /// Runs statements such as INSERT, UPDATE or DELETE. It returns 1 when ExecuteReader did
        /// not throw, and -1 after logging an error. Affected rows are not counted, so 1 also
        /// covers a WHERE that matched nothing, and the reader is kept in dataReader without being
        /// closed.
        /// </summary>
        public int ExecuteQuery2(string sqlstr)
        {
            try
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandText = sqlstr;
                  dataReader = dbCommand.ExecuteReader();
                return 1;
            }
            catch (Exception ex)
            {
                Logs.AppLog("ExecuteQuery2:" + ex.Message, "DATA_");
                return -1;
            }
        }


        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void CloseConnection()
        {
            // The command is cancelled and the reader closed before the connection is closed. All
            // three fields become null, so this instance cannot run statements afterwards.
            if (dbCommand != null)
                dbCommand.Cancel();
            dbCommand = null;
            if (dataReader != null)
                dataReader.Close();
            dataReader = null;
            if (dbConnection != null)
                dbConnection.Close();
            dbConnection = null;
        }

        /// <summary>
        /// 读取整张数据表
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader ReadFullTable(string tableName)
        {
            // tableName is placed in the SQL exactly as given.
            string queryString = "select * from " + tableName;
            return ExecuteQuery(queryString);
        }
        /// <summary>
        /// 读取数据表最后一条数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader ReadFullTableLastData(string tableName)
        {
            // Needs a column named id. Rows are sorted by it in descending order and LIMIT 0,1
            // keeps the first one, which is the row with the largest id; an empty table gives a
            // reader with no rows.
            string queryString = "select * from " + tableName + "  order by id desc limit 0,1 ";
            return ExecuteQuery(queryString);
        }
        #region 以下两个方法用于插入或修改数据

        /// <summary>
        /// 向指定数据表中插入数据
        /// </summary>
        /// <param name="sql">插入语句</param>
        /// <returns>执行成功返回true</returns>
        public bool InsertValues(string sql)
        {
            try
            {
            // Only a 1 from ExecuteQuery2 yields true; -1 means the statement failed and was
            // already logged.
            int i = ExecuteQuery2(sql);
                if (i > 0)
                {

                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.AppLog("InsertValues错误：" + ex.Message, "DATA_");
                return false;
            }

        }

        /// <summary>
        /// 更新指定表中的指定数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="colNames">字段名</param>
        /// <param name="colValues">字段名对应的数据</param>
        /// <param name="key">关键字</param>
        /// <param name="value">关键字对应的值</param>
        /// <param name="operation">运算符 默认为 =</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader UpdateValues(string tableName, string[] colNames, string[] colValues, string key, string value, string operation = "=")
        {
            // Column names and values are paired by index.
            if (colNames.Length != colValues.Length)
            {
                throw new SQLiteException("colNames.Length!=colValues.Length");
            }
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            // Table, columns, key and operation go into the text, and only the values become
            // parameters. Example: colNames {A,B}, colValues {1,null}, key ID, value 5 give UPDATE
            // T SET A=@v0, B=@v1 WHERE ID=@key, with @v1 bound to an empty string. Empty arrays
            // pass the length check and then fail at colNames[0].
            String queryString = "UPDATE " + tableName + " SET " + colNames[0] + "=@v0";
            parameters.Add(new SQLiteParameter("@v0", colValues[0] ?? ""));
            for (int i = 1; i < colValues.Length; i++)
            {
                queryString += ", " + colNames[i] + "=@v" + i;
                parameters.Add(new SQLiteParameter("@v" + i, colValues[i] ?? ""));
            }
            queryString += " WHERE " + key + operation + "@key";
            parameters.Add(new SQLiteParameter("@key", value ?? ""));
            return ExecuteQuery(queryString, parameters);
        }
        /// <summary>
        /// Uses the same 1/-1 mapping as InsertValues, so true means the statement ran, not that a
        /// row changed.
        /// </summary>
        public bool UpdateValues2(string sqlstr)
        {
            try
            {
                int i = ExecuteQuery2(sqlstr);
                if (i > 0)
                {

                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.AppLog("UpdateValues2错误：" + ex.Message, "DATA_");
                return false;
            }

        }

        public SQLiteDataReader UpdateValues(string sqlstr)
        {
            // An empty string is rejected before any database call; null passes this check.
            if (sqlstr == "")
            {
                throw new SQLiteException("colNames.Length!=colValues.Length");
            }

            return ExecuteQuery(sqlstr);
        }


        #endregion 以下两个方法用于插入或修改数据

        #region 以下两个方法则用于删除数据

        /// <summary>
        /// 在指定表中删除数据(所有语句都可以看到，就省略了)
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="colNames">执行删除所用到的字段名</param>
        /// <param name="colValues">执行删除所用到的字段名对应的值</param>
        /// <param name="operations">所用的运算符例如 'LIKE' '=' '>' '<'</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader DeleteValuesOR(string tableName, string[] colNames, string[] colValues, string[] operations)
        {
            // All three arrays must have the same length, so that each column is paired with one
            // operator and one value.
            if (!((colNames.Length == colValues.Length && operations.Length == colNames.Length) && operations.Length == colValues.Length))
            {
                throw new SQLiteException("colNames.Length!=colValues.Length || operations.Length!=colNames.Length || operations.Length!=colValues.Length");
            }
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            // Example: colNames {A,B}, operations {=,>}, colValues {1,5} give DELETE FROM T WHERE
            // A=@v0 OR B>@v1. Operators are joined without added spaces, so they appear exactly as
            // given.
            String queryString = "DELETE FROM " + tableName + " WHERE " + colNames[0] + operations[0] + "@v0";
            parameters.Add(new SQLiteParameter("@v0", colValues[0] ?? ""));
            for (int i = 1; i < colValues.Length; i++)
            {
                queryString += " OR " + colNames[i] + operations[i] + "@v" + i;
                parameters.Add(new SQLiteParameter("@v" + i, colValues[i] ?? ""));
            }
            return ExecuteQuery(queryString, parameters);
        }

        public SQLiteDataReader DeleteValuesAND(string tableName, string[] colNames, string[] colValues, string[] operations)
        {
            if (!((colNames.Length == colValues.Length && operations.Length == colNames.Length) && operations.Length == colValues.Length))
            {
                throw new SQLiteException("colNames.Length!=colValues.Length || operations.Length!=colNames.Length || operations.Length!=colValues.Length");
            }
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            // Built the same way as DeleteValuesOR, but with the conditions joined by AND, so a
            // row is deleted only when every condition holds.
            String queryString = "DELETE FROM " + tableName + " WHERE " + colNames[0] + operations[0] + "@v0";
            parameters.Add(new SQLiteParameter("@v0", colValues[0] ?? ""));
            for (int i = 1; i < colValues.Length; i++)
            {
                queryString += " AND " + colNames[i] + operations[i] + "@v" + i;
                parameters.Add(new SQLiteParameter("@v" + i, colValues[i] ?? ""));
            }
            return ExecuteQuery(queryString, parameters);
        }
        public bool DeleteValue(string sqlstr)
        {
          
                try
                {

                    // True only when ExecuteQuery2 returns 1, as in UpdateValues2.
                    int i = ExecuteQuery2(sqlstr);
                    if (i > 0)
                    {

                        return true;
                    }
                    else
                    {

                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Logs.AppLog("UpdateValues2错误：" + ex.Message, "DATA_");
                    return false;
                }
            
        }
        public bool DeleteValue2(string sqlstr)
        {

            try
            {

                // The value from ExecuteQuery2 is not checked, so true is returned once the call
                // comes back; false comes only from the catch.
                int i = ExecuteQuery2(sqlstr);
               

                    return true;
                
              
            }
            catch (Exception ex)
            {
                Logs.AppLog("UpdateValues2错误：" + ex.Message, "DATA_");
                return false;
            }

        }
        #endregion 以下两个方法则用于删除数据


        #region 以下代码用于创建表

        /// <summary>
        /// 创建一张表
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="colNames">字段名</param>
        /// <param name="colTypes">字段名类型</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader CreateTable(String tableName, string[] colNames, string[] colTypes)
        {
            // colTypes is indexed by position in colNames and must be at least as long.
            // DataAccess.CreateSlaveTable yields CREATE TABLE IF NOT EXISTS Sys_Slave( SlaveID
            // INTEGER PRIMARY KEY AUTOINCREMENT, SlaveAddress INTEGER, ... ). Index errors raised
            // here reach the caller, since they occur before ExecuteQuery.
            String queryString = "CREATE TABLE IF NOT EXISTS " + tableName + "( " + colNames[0] + " " + colTypes[0];
            for (int i = 1; i < colNames.Length; i++)
            {
                queryString += ", " + colNames[i] + " " + colTypes[i];
            }
            queryString += "  ) ";
            return ExecuteQuery(queryString);
        }
        #endregion 以下代码用于创建表
        #region 多表数据

        /// <summary>
        /// 在指定表中查找数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="items">字段名</param>
        /// <param name="colNames">所筛选的列</param>
        /// <param name="operations">逻辑运算符</param>
        /// <param name="colValues">所对应的值</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader ReadTable(String tableName, string[] items, string[] colNames,
            string[] operations, string[] colValues)
        {
            // Every part, values included, goes into the text without quotes, so string values
            // must carry their own. Example: items {SlaveAddress}, colNames {SlaveID}, operations
            // {=}, colValues {3} give SELECT SlaveAddress FROM Sys_Slave WHERE SlaveID = 3.
            // operations and colValues must be at least as long as colNames.
            String queryString = "SELECT " + items[0];
            for (int i = 1; i < items.Length; i++)
            {
                queryString += ", " + items[i];
            }
            queryString += " FROM " + tableName + " WHERE " + colNames[0] + " " + operations[0] + " " + colValues[0];
            for (int i = 1; i < colNames.Length; i++)
            {
                queryString += " AND " + colNames[i] + " " + operations[i] + " " + colValues[i] + " ";
            }
            return ExecuteQuery(queryString);
        }

        /// <summary>
        /// 直接运行查询字符串，得到返回结果
        /// </summary>
        /// <param name="queryString">SQL字符串</param>
        /// <returns>返回SqliteDataReader对象</returns>
        public SQLiteDataReader ReadTable(string queryString)
        {
            return ExecuteQuery(queryString);

        }
        #endregion
        #region 以下代码用于执行带参数的insert，update等
        public DataTable ReadTable2(string queryString)
        {

            try
            {
                // When GetDataTable throws, the SQL and the error are logged and null is returned
                // instead of the exception.
                return GetDataTable(queryString);
            }
            catch (Exception ex)
            {
                Logs.AppLog("查询表报错，sql：" + queryString + "错误：" + ex.Message, "DATA_");
                return null;
            }

        }

        /// <summary>
        /// Has no error handling of its own, so exceptions reach the caller. It replaces dbCommand,
        /// and the filled table no longer depends on the connection, unlike the readers above.
        /// </summary>
        public DataTable GetDataTable(string sqlString, params SQLiteParameter[] parameters)
        {

            dbCommand = dbConnection.CreateCommand();
            dbCommand.CommandText = sqlString;
            foreach (SQLiteParameter Parameter in parameters)
            {

                dbCommand.Parameters.Add(Parameter);
            }
            DataSet ds = new DataSet();
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(dbCommand);
            adapter.Fill(ds);
            // Only the first result set is returned.
            return ds.Tables[0];
        }

        #endregion
        /// <summary>
        /// 执行影响行数的SQL(事务提交)
        /// </summary>
        /// <param name="strs">SQL语句列表</param>
        /// <returns>提交成功返回true</returns>
        public bool ExecuteNonQueryForTran(List<string> strs)
        {
            // Runs all statements in one transaction, in list order, through a single command. The
            // first failure rolls back everything done so far, logs the message and stack trace,
            // and returns false. An empty list commits an empty transaction and returns true.
            DbTransaction tran = null;
            try
            {
                tran = dbConnection.BeginTransaction();
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                foreach (var strSQL in strs)
                {
                    cmd.CommandText = strSQL;
                    int result = cmd.ExecuteNonQuery();
                }
                tran.Commit();
            }
            catch(Exception ex)
            {
                try
                {
                    // tran is null when BeginTransaction itself failed. An error during rollback
                    // is ignored so that the original error is still logged.
                    if (tran != null)
                        tran.Rollback();
                }
                catch (Exception)
                {
                }
                Logs.AppLog("事务提交出错："+ ex.Message+","+ex.StackTrace, "DATA_");
                return false;
            }
           

            return true;
        }
        /// <summary>
        /// 执行查询并返回数据表
        /// </summary>
        /// <param name="sql">SQL字符串</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回DataTable</returns>
        public DataTable ExecuteTable(string sql, params SQLiteParameter[] parameters)
        {
            // Defaults to CommandType.Text.
            return ExecuteTable(sql, CommandType.Text, parameters);
        }
        public DataTable ExecuteTable(string sql, CommandType type, params SQLiteParameter[] parameters)
        {
            // Uses its own command instead of the dbCommand field and lets exceptions reach the
            // caller; only the first result set is returned.
            SQLiteCommand cmd = new SQLiteCommand(sql, dbConnection);
            cmd.CommandType = type;
            cmd.Parameters.AddRange(parameters);

            SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
            DataSet ds = new DataSet();

            da.Fill(ds);

            DataTable data = ds.Tables[0];
           
            return data;
        }
        #endregion Methods
    }
}
