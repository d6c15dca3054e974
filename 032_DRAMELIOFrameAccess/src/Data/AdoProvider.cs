/*
 * Runs SQL for a SqlSugarClient on one shared SQLite connection, which is opened lazily and, when
 * the config asks for auto-close, disposed after each statement unless a transaction is open.
 * Every execution helper goes through Use, which gets the connection, runs the work, and closes
 * the connection afterwards if no transaction holds it. CreateCommand attaches the current
 * transaction to each command and reports each statement to the Aop logging hook. The transaction
 * field is the shared state: BeginTran sets it, CommitTran and RollbackTran clear it and release
 * the connection, and UseTran either joins an open transaction or wraps its work in a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库连接、事务和SQL执行（SQLite，Mono.Data.Sqlite）
    /// </summary>
    public class AdoProvider
    {
        private readonly SqlSugarClient _context;
        private SqliteConnection _connection;
        private SqliteTransaction _transaction;

        internal AdoProvider(SqlSugarClient context)
        {
            _context = context;
        }

        #region 事务

        /// <summary>
        /// 开启事务，提交或回滚前的所有操作都在同一连接和事务中
        /// </summary>
        public void BeginTran()
        {
            // A second BeginTran while one is open is ignored, so begins do not nest; the first
            // commit or rollback ends the one transaction.
            if (_transaction != null) return;
            _transaction = GetConnection().BeginTransaction();
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void CommitTran()
        {
            if (_transaction == null) return;
            try
            {
                _transaction.Commit();
            }
            finally
            {
                // EndTran runs even if Commit throws, so the field is cleared and a later
                // BeginTran can start again.
                EndTran();
            }
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void RollbackTran()
        {
            if (_transaction == null) return;
            try
            {
                _transaction.Rollback();
            }
            finally
            {
                EndTran();
            }
        }

        private void EndTran()
        {
            // EndTran assumes _transaction is set; both of its callers check for null first.
            _transaction.Dispose();
            _transaction = null;
            // The connection was kept open through the transaction and is released here when
            // auto-close is on.
            CloseIfAuto();
        }

        /// <summary>
        /// 在事务中执行一组操作：已有事务则加入，否则自行开启并提交，出错回滚
        /// </summary>
        internal TResult UseTran<TResult>(Func<TResult> work)
        {
            // Inside an existing transaction the work gets no commit or rollback of its own, so an
            // exception propagates and the outer owner decides.
            if (_transaction != null) return work();
            BeginTran();
            try
            {
                TResult result = work();
                CommitTran();
                return result;
            }
            catch
            {
                // The rollback comes before the bare throw, which rethrows the original exception
                // with its stack.
                RollbackTran();
                throw;
            }
        }

        #endregion

        #region 执行

        /// <summary>
        /// 执行SQL，返回影响行数
        /// </summary>
        internal int ExecuteCommand(string sql, params SugarParameter[] pars)
        {
            return Use(connection =>
            {
                using (var command = CreateCommand(connection, sql, pars))
                {
                    return command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// 执行插入SQL，返回生成的rowid
        /// </summary>
        internal long ExecuteReturnRowId(string sql, params SugarParameter[] pars)
        {
            return Use(connection =>
            {
                using (var command = CreateCommand(connection, sql, pars))
                {
                    command.ExecuteNonQuery();
                }
                // last_insert_rowid belongs to the connection, so it runs right after the insert
                // inside the same Use call, on the same connection.
                using (var command = CreateCommand(connection, "SELECT last_insert_rowid()"))
                {
                    return Convert.ToInt64(command.ExecuteScalar());
                }
            });
        }

        /// <summary>
        /// 执行查询SQL，逐行回调
        /// </summary>
        internal void Read(string sql, SugarParameter[] pars, Action<IDataRecord> onRow)
        {
            Use(connection =>
            {
                // Each row is handed to onRow as the live reader, which moves on to the next row
                // after the callback returns.
                using (var command = CreateCommand(connection, sql, pars))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read()) onRow(reader);
                }
                // The value is unused and only satisfies Use's Func signature.
                return 0;
            });
        }

        /// <summary>
        /// 执行查询SQL，返回第一行第一列
        /// </summary>
        internal object GetScalar(string sql, params SugarParameter[] pars)
        {
            return Use(connection =>
            {
                using (var command = CreateCommand(connection, sql, pars))
                {
                    return command.ExecuteScalar();
                }
            });
        }

        private TResult Use<TResult>(Func<SqliteConnection, TResult> work)
        {
            SqliteConnection connection = GetConnection();
            try
            {
                return work(connection);
            }
            finally
            {
                // Inside a transaction the connection stays open until commit or rollback.
                if (_transaction == null) CloseIfAuto();
            }
        }

        private SqliteCommand CreateCommand(SqliteConnection connection, string sql, params SugarParameter[] pars)
        {
            // A null parameter array becomes an empty one, so logging and the loop need no null
            // checks.
            pars = pars ?? new SugarParameter[0];
            _context.Aop.OnLogExecuting?.Invoke(sql, pars);
            var command = new SqliteCommand(sql, connection) { Transaction = _transaction };
            foreach (var par in pars)
            {
                // A null parameter value is bound as DBNull.Value, which is SQL NULL.
                command.Parameters.Add(new SqliteParameter(par.ParameterName, par.Value ?? DBNull.Value));
            }
            return command;
        }

        #endregion

        #region 连接

        private SqliteConnection GetConnection()
        {
            if (_connection == null)
            {
                // The connection is created once and reused until CloseIfAuto disposes it; its
                // connection string is normalised first.
                _connection = new SqliteConnection(GetConnectionString(_context.CurrentConnectionConfig.ConnectionString));
            }
            // Opens the connection on first use, and again if it has been closed since.
            if (_connection.State != ConnectionState.Open) _connection.Open();
            return _connection;
        }

        private void CloseIfAuto()
        {
            // Without auto-close, the connection stays open for the provider's whole life.
            if (!_context.CurrentConnectionConfig.IsAutoCloseConnection || _connection == null) return;
            _connection.Dispose();
            _connection = null;
        }

        /// <summary>
        /// 连接字符串：非Windows系统下把文件路径中的反斜杠换成路径分隔符；不用连接池
        /// （Mono下池中的连接句柄可能正被终结器关闭，再取用时会卡住）
        /// </summary>
        private static string GetConnectionString(string connectionString)
        {
            var builder = new SqliteConnectionStringBuilder(connectionString);
            // On systems whose separator is '/', a data source such as data\a.db becomes
            // data/a.db.
            if (Path.DirectorySeparatorChar != '\\' && builder.DataSource != null)
            {
                builder.DataSource = builder.DataSource.Replace('\\', Path.DirectorySeparatorChar);
            }
            builder.Pooling = false;
            return builder.ConnectionString;
        }

        #endregion
    }
}
