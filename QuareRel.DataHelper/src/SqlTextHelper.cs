/*
 * Runs SQL text against SQL Server through five operation families: non-query, reader, scalar,
 * DataSet and DataTable. Each family's short overloads forward to one four-argument method,
 * passing null for whatever they omit. That method first fills a null connection and a null
 * transaction from LocalTransaction.Current. If no connection results, it opens one from the
 * "ConnectionString" configuration entry. Commands are built by CreateCommand, which attaches the
 * parameters and transaction, and DataSet or DataTable results are filled by a SqlDataAdapter.
 */
namespace QuareRel.DataHelper
{
    using QuareRel.Transaction;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Every public method is a thin overload or one of the five four-argument workers, so any
    /// change to connection or transaction handling has to be made in all five workers alike.
    /// </summary>
    public static class SqlTextHelper
    {
        /// <summary>
        /// The short overloads fill missing arguments with null, so ExecuteNonQuery(sql, values)
        /// becomes ExecuteNonQuery(sql, null, null, values) and reaches the same ambient and
        /// configuration lookups.
        /// </summary>
        public static void ExecuteNonQuery(string commandText)
        {
            ExecuteNonQuery(commandText, null, null, null);
        }

        public static void ExecuteNonQuery(string commandText, SqlConnection connection)
        {
            ExecuteNonQuery(commandText, connection, null, null);
        }

        public static void ExecuteNonQuery(string commandText, SqlConnection connection, SqlTransaction transaction)
        {
            ExecuteNonQuery(commandText, connection, transaction, null);
        }

        public static void ExecuteNonQuery(string commandText, SqlParameter[] values)
        {
            ExecuteNonQuery(commandText, null, null, values);
        }

        public static void ExecuteNonQuery(string commandText, SqlConnection connection, SqlParameter[] values)
        {
            ExecuteNonQuery(commandText, connection, null, values);
        }

        /// <summary>
        /// A null connection means "use the ambient one, else open a new one". A non-null
        /// connection is used as given and must already be open, because this path neither opens
        /// nor closes it.
        /// </summary>
        public static void ExecuteNonQuery(string commandText, SqlConnection connection, SqlTransaction transaction, SqlParameter[] values)
        {
            if (connection == null)
            {
                if (LocalTransaction.Current != null)
                {
                    connection = LocalTransaction.Current.Connection;
                }
            }
            // The transaction is resolved separately from the connection. An explicit connection
            // with a null transaction therefore still gets the ambient transaction whenever
            // LocalTransaction.Current is set, and SqlClient rejects a transaction that belongs to
            // a different connection.
            if (transaction == null)
            {
                if (LocalTransaction.Current != null)
                {
                    transaction = LocalTransaction.Current.Transaction;
                }
            }
            // Connections taken from the caller or from the ambient transaction are left open for
            // their owner. Only the command is disposed here.
            if (connection != null)
            {
                SqlCommand command = CreateCommand(connection, transaction, commandText, values);
                using (command)
                {
                    command.ExecuteNonQuery();
                }
            }
            else
            {
                // If the configuration has no "ConnectionString" entry, the indexer returns null
                // and reading ConnectionString throws NullReferenceException before any connection
                // is made.
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                // The using block closes this connection even when the statement fails. Work done
                // on it outside a transaction is not undone by that close.
                using (connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    SqlCommand command2 = CreateCommand(connection, transaction, commandText, values);
                    using (command2)
                    {
                        command2.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// These overloads forward to the four-argument ExecuteReader with nulls, just as the
        /// non-query overloads do.
        /// </summary>
        public static SqlDataReader ExecuteReader(string commandText)
        {
            return ExecuteReader(commandText, null, null, null);
        }

        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection)
        {
            return ExecuteReader(commandText, connection, null, null);
        }

        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, SqlTransaction transaction)
        {
            return ExecuteReader(commandText, connection, transaction, null);
        }

        public static SqlDataReader ExecuteReader(string commandText, SqlParameter[] values)
        {
            return ExecuteReader(commandText, null, null, values);
        }

        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, SqlParameter[] values)
        {
            return ExecuteReader(commandText, connection, null, values);
        }

        /// <summary>
        /// Unlike the other workers, this one cannot dispose a connection it opens, because the
        /// returned reader still needs it. Instead, it hands ownership of that connection to the
        /// reader.
        /// </summary>
        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, SqlTransaction transaction, SqlParameter[] values)
        {
            if (connection == null)
            {
                if (LocalTransaction.Current != null)
                {
                    connection = LocalTransaction.Current.Connection;
                }
            }
            if (transaction == null)
            {
                if (LocalTransaction.Current != null)
                {
                    transaction = LocalTransaction.Current.Transaction;
                }
            }
            // This branch is reached only when neither the caller nor LocalTransaction.Current
            // supplied a connection.
            if (connection == null)
            {
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                connection = new SqlConnection(connectionString);
                connection.Open();
                try
                {
                    SqlCommand command = CreateCommand(connection, transaction, commandText, values);
                    using (command)
                    {
                        // Once a reader is returned, CloseConnection is what releases the connection
                        // opened above. The caller must close or dispose the returned reader, or the
                        // connection stays open. Disposing the command on leaving the using block
                        // does not close the reader.
                        return command.ExecuteReader(CommandBehavior.CloseConnection);
                    }
                }
                catch
                {
                    // No reader took the connection over, so it is closed here.
                    connection.Close();
                    throw;
                }
            }
            // On a caller or ambient connection, the reader is opened without CloseConnection, so
            // closing the reader leaves the connection open. Until the reader is closed, that
            // connection cannot run another command unless multiple active result sets are
            // enabled.
            SqlCommand command2 = CreateCommand(connection, transaction, commandText, values);
            using (command2)
            {
                return command2.ExecuteReader();
            }
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row. It returns null when the query
        /// yields no rows and DBNull.Value when that cell holds SQL NULL, so callers must test for
        /// both before casting.
        /// </summary>
        public static object ExecuteScalar(string commandText)
        {
            return ExecuteScalar(commandText, null, null, null);
        }

        public static object ExecuteScalar(string commandText, SqlConnection connection)
        {
            return ExecuteScalar(commandText, connection, null, null);
        }

        public static object ExecuteScalar(string commandText, SqlConnection connection, SqlTransaction transaction)
        {
            return ExecuteScalar(commandText, connection, transaction, null);
        }

        public static object ExecuteScalar(string commandText, SqlParameter[] values)
        {
            return ExecuteScalar(commandText, null, null, values);
        }

        public static object ExecuteScalar(string commandText, SqlConnection connection, SqlParameter[] values)
        {
            return ExecuteScalar(commandText, connection, null, values);
        }

        public static object ExecuteScalar(string commandText, SqlConnection connection, SqlTransaction transaction, SqlParameter[] values)
        {
            if (connection == null)
            {
                if (LocalTransaction.Current != null)
                {
                    connection = LocalTransaction.Current.Connection;
                }
            }
            if (transaction == null)
            {
                if (LocalTransaction.Current != null)
                {
                    transaction = LocalTransaction.Current.Transaction;
                }
            }
            // With no connection available, a new one is opened here. For example,
            // ExecuteScalar("SELECT COUNT(*) FROM T") would open it, return the boxed count and
            // close it on leaving the using blocks.
            if (connection == null)
            {
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                using (connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    SqlCommand command = CreateCommand(connection, transaction, commandText, values);
                    using (command)
                    {
                        return command.ExecuteScalar();
                    }
                }
            }
            // The caller or the ambient transaction owns this connection, so it stays open after
            // the value is read.
            SqlCommand command2 = CreateCommand(connection, transaction, commandText, values);
            using (command2)
            {
                return command2.ExecuteScalar();
            }
        }

        /// <summary>
        /// These overloads forward to the four-argument ExecuteDataSet with nulls in the same
        /// pattern.
        /// </summary>
        public static DataSet ExecuteDataSet(string commandText)
        {
            return ExecuteDataSet(commandText, null, null, null);
        }

        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection)
        {
            return ExecuteDataSet(commandText, connection, null, null);
        }

        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, SqlTransaction transaction)
        {
            return ExecuteDataSet(commandText, connection, transaction, null);
        }

        public static DataSet ExecuteDataSet(string commandText, SqlParameter[] values)
        {
            return ExecuteDataSet(commandText, null, null, values);
        }

        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, SqlParameter[] values)
        {
            return ExecuteDataSet(commandText, connection, null, values);
        }

        /// <summary>
        /// The result is fully loaded into memory before return, so nothing returned depends on the
        /// connection staying open, unlike ExecuteReader.
        /// </summary>
        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, SqlTransaction transaction, SqlParameter[] values)
        {
            if (connection == null)
            {
                if (LocalTransaction.Current != null)
                {
                    connection = LocalTransaction.Current.Connection;
                }
            }
            if (transaction == null)
            {
                if (LocalTransaction.Current != null)
                {
                    transaction = LocalTransaction.Current.Transaction;
                }
            }
            if (connection == null)
            {
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                // The DataSet is filled inside the using block, so the connection is closed only
                // after every row has been read.
                using (connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    SqlCommand command = CreateCommand(connection, transaction, commandText, values);
                    using (command)
                    {
                        return CreateDataSet(command);
                    }
                }
            }
            // The connection is already open, so the adapter leaves it open after filling.
            SqlCommand command2 = CreateCommand(connection, transaction, commandText, values);
            using (command2)
            {
                return CreateDataSet(command2);
            }
        }

        /// <summary>
        /// These overloads forward to the four-argument ExecuteDataTable with nulls in the same
        /// pattern.
        /// </summary>
        public static DataTable ExecuteDataTable(string commandText)
        {
            return ExecuteDataTable(commandText, null, null, null);
        }

        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection)
        {
            return ExecuteDataTable(commandText, connection, null, null);
        }

        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, SqlTransaction transaction)
        {
            return ExecuteDataTable(commandText, connection, transaction, null);
        }

        public static DataTable ExecuteDataTable(string commandText, SqlParameter[] values)
        {
            return ExecuteDataTable(commandText, null, null, values);
        }

        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, SqlParameter[] values)
        {
            return ExecuteDataTable(commandText, connection, null, values);
        }

        /// <summary>
        /// This follows the same connection and transaction resolution as ExecuteDataSet but loads
        /// into a single DataTable.
        /// </summary>
        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, SqlTransaction transaction, SqlParameter[] values)
        {
            if (connection == null)
            {
                if (LocalTransaction.Current != null)
                {
                    connection = LocalTransaction.Current.Connection;
                }
            }
            if (transaction == null)
            {
                if (LocalTransaction.Current != null)
                {
                    transaction = LocalTransaction.Current.Transaction;
                }
            }
            if (connection == null)
            {
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                // The table is filled before the connection is disposed, so the returned table
                // holds all its rows already.
                using (connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    SqlCommand command = CreateCommand(connection, transaction, commandText, values);
                    using (command)
                    {
                        return CreateDataTable(command);
                    }
                }
            }
            SqlCommand command2 = CreateCommand(connection, transaction, commandText, values);
            using (command2)
            {
                return CreateDataTable(command2);
            }
        }

        /// <summary>
        /// Maps null to DBNull.Value. A SqlParameter whose Value is null is treated as not
        /// supplied, whereas DBNull.Value sends SQL NULL.
        /// </summary>
        private static object CheckValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            return value;
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string commandText)
        {
            return CreateCommand(connection, null, commandText);
        }

        /// <summary>
        /// Builds a command whose text is run as a stored procedure name. It attaches no
        /// parameters, and a null transaction leaves Transaction unset.
        /// </summary>
        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string commandText)
        {
            SqlCommand command = new SqlCommand();
            command.Connection = connection;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            return command;
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string commandText, SqlParameter[] values)
        {
            return CreateCommand(connection, null, commandText, values);
        }

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string commandText, SqlParameter[] values)
        {
            SqlCommand command = new SqlCommand();
            command.Connection = connection;
            command.CommandText = commandText;
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // The SqlParameter objects themselves are added, not copies. A parameter
                    // already held by another command's collection makes Add throw.
                    command.Parameters.Add(values[i]);
                }
            }
            command.CommandType = CommandType.Text;
            // The transaction is assigned only when one was resolved. Otherwise the command runs
            // outside any transaction on its connection.
            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            return command;
        }

        /// <summary>
        /// Fill adds one table per result set, named Table, Table1 and so on. Because the
        /// connection is already open, Fill leaves it open.
        /// </summary>
        private static DataSet CreateDataSet(SqlCommand command)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        /// <summary>
        /// Filling a single DataTable loads only the first result set the command returns. Any
        /// later result sets are not loaded.
        /// </summary>
        private static DataTable CreateDataTable(SqlCommand command)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }
    }
}
