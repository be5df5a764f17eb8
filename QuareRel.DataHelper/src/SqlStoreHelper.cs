using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using QuareRel.Transaction;

namespace QuareRel.DataHelper {
    /// <summary>
    /// Methods which simplify access to SQL stored procedures and linq dataset classes.
    /// </summary>
    public static class SqlStoreHelper {
        // Static private fields ----------------------------------------------------------------
        private static Dictionary<string, SqlParameterCollection> parameterDictionary = new Dictionary<string, SqlParameterCollection>();

        #region ExecuteNonQuery

        // Static public methods ----------------------------------------------------------------

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText) {
            // An empty array rather than null is passed, so CreateCommand's loop runs over zero
            // values. The procedure must therefore take no parameters, otherwise indexing the
            // empty array throws.
            ExecuteNonQuery(commandText, null, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText, SqlConnection connection) {
            ExecuteNonQuery(commandText, connection, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText, SqlConnection connection, SqlTransaction transaction) {
            ExecuteNonQuery(commandText, connection, transaction, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the 
        /// sqlstored procedure.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText, params object[] values) {
            ExecuteNonQuery(commandText, null, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText, SqlConnection connection, params object[] values) {
            ExecuteNonQuery(commandText, connection, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedNonQuery method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteNonQuery method.</exception>
        public static void ExecuteNonQuery(string commandText, SqlConnection connection, SqlTransaction transaction, params object[] values) {
            SqlCommand command;

            // The ambient LocalTransaction supplies the connection only when the caller passed
            // none. An explicit connection always takes precedence.
            if (connection == null && LocalTransaction.Current != null) {
                connection = LocalTransaction.Current.Connection;
            }

            // The transaction is filled in independently of the connection. A caller who passes
            // only a connection still picks up the ambient transaction when one is current.
            if (transaction == null && LocalTransaction.Current != null) {
                transaction = LocalTransaction.Current.Transaction;
            }

            // Reached only when neither the caller nor an ambient LocalTransaction supplied a
            // connection. The connection is then opened and disposed inside this call.
            if (connection == null) {
                // The configuration must contain an entry named "ConnectionString". Without it,
                // the indexer returns null and reading ConnectionString throws
                // NullReferenceException.
                string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

                // The using block closes the connection even when ExecuteNonQuery throws. Nothing
                // opened here outlives the call.
                using (connection = new SqlConnection(connectionString)) {
                    connection.Open();

                    command = CreateCommand(connection, transaction, commandText, values);

                    using (command) {
                        command.ExecuteNonQuery();
                    }
                }
            } else {
                // A supplied connection must already be open, because it is not opened here. It is
                // also left open for the caller or the ambient transaction to close.
                command = CreateCommand(connection, transaction, commandText, values);

                using (command) {
                    command.ExecuteNonQuery();
                }
            }
        }

        #endregion ExecuteNonQuery

        #region ExecuteReader

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText) {
            // The reader overloads all end up in the four-argument form below. The caller always
            // owns the returned reader.
            return ExecuteReader(commandText, null, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection) {
            return ExecuteReader(commandText, connection, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, SqlTransaction transaction) {
            return ExecuteReader(commandText, connection, transaction, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the 
        /// sql stored procedure.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText, params object[] values) {
            return ExecuteReader(commandText, null, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, params object[] values) {
            return ExecuteReader(commandText, connection, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedDataReader method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>A reference to a set of rows from a data source in a forward-only, read-only manner.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteReader method.</exception>
        public static SqlDataReader ExecuteReader(string commandText, SqlConnection connection, SqlTransaction transaction, params object[] values) {
            string connectionString;
            SqlCommand command;

            if (connection == null && LocalTransaction.Current != null) {
                connection = LocalTransaction.Current.Connection;
            }

            if (transaction == null && LocalTransaction.Current != null) {
                transaction = LocalTransaction.Current.Transaction;
            }

            if (connection == null) {
                connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                // This connection is created here and not wrapped in using, because it has to stay
                // open after the method returns for the reader to be read.
                connection = new SqlConnection(connectionString);

                connection.Open();

                try {
                    command = CreateCommand(connection, transaction, commandText, values);

                    using (command) {
                        // CloseConnection ties the connection's lifetime to the reader, so the caller
                        // must close or dispose the returned reader or this connection stays open.
                        // Disposing the command on leaving the using block does not close the reader.
                        return command.ExecuteReader(CommandBehavior.CloseConnection);
                    }
                } catch {
                    // No reader took the connection over, so it is closed here.
                    connection.Close();
                    throw;
                }
            } else {
                command = CreateCommand(connection, transaction, commandText, values);

                using (command) {
                    // A caller-supplied or ambient connection is left open when the reader is
                    // closed. Until the reader is closed, that connection cannot run another
                    // command unless MARS is enabled.
                    return command.ExecuteReader();
                }
            }
        }

        #endregion ExecuteReader

        #region ExecuteScalar

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText) {
            return ExecuteScalar(commandText, null, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <returns>The first column of the first row in the result set, or a null reference if the result set is empty.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText, SqlConnection connection) {
            return ExecuteScalar(commandText, connection, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <returns>The first column of the first row in the result set, or a null reference if the 
        /// result set is empty.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText, SqlConnection connection, SqlTransaction transaction) {
            return ExecuteScalar(commandText, connection, transaction, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>The first column of the first row in the result set, or a null reference if the result set is empty.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText, params object[] values) {
            return ExecuteScalar(commandText, null, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>The first column of the first row in the result set, or a null reference if the result set is empty.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText, SqlConnection connection, params object[] values) {
            return ExecuteScalar(commandText, connection, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and calls the ExecutedScalar method of the SqlCommand object.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>The first column of the first row in the result set, or a null reference if the result set is empty.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlCommand ExecuteScalar method.</exception>
        public static object ExecuteScalar(string commandText, SqlConnection connection, SqlTransaction transaction, params object[] values) {
            string connectionString;
            SqlCommand command;

            if (connection == null && LocalTransaction.Current != null) {
                connection = LocalTransaction.Current.Connection;
            }

            if (transaction == null && LocalTransaction.Current != null) {
                transaction = LocalTransaction.Current.Transaction;
            }

            // Reached only without a caller or ambient connection. The connection is disposed
            // after ExecuteScalar has already produced its value, so the returned object does not
            // depend on it.
            if (connection == null) {
                connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

                using (connection = new SqlConnection(connectionString)) {
                    connection.Open();

                    command = CreateCommand(connection, transaction, commandText, values);

                    using (command) {
                        // ExecuteScalar returns null when the result set is empty. It returns
                        // DBNull.Value when the first column of the first row is NULL, so callers
                        // must check for both.
                        return command.ExecuteScalar();
                    }
                }
            }

            // Reached only when a connection was supplied or taken from the ambient transaction.
            // That connection is left open.
            command = CreateCommand(connection, transaction, commandText, values);

            using (command) {
                return command.ExecuteScalar();
            }
        }

        #endregion ExecuteScalar

        #region CreateDataSet

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText) {
            return ExecuteDataSet(commandText, null, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection) {
            return ExecuteDataSet(commandText, connection, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, SqlTransaction transaction) {
            return ExecuteDataSet(commandText, connection, transaction, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText, params object[] values) {
            return ExecuteDataSet(commandText, null, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, params object[] values) {
            return ExecuteDataSet(commandText, connection, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataSet.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataSet with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataSet ExecuteDataSet(string commandText, SqlConnection connection, SqlTransaction transaction, params object[] values) {
            string connectionString;
            SqlCommand command;

            if (connection == null && LocalTransaction.Current != null) {
                connection = LocalTransaction.Current.Connection;
            }

            if (transaction == null && LocalTransaction.Current != null) {
                transaction = LocalTransaction.Current.Transaction;
            }

            if (connection == null) {
                connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

                // The DataSet is filled completely before the connection is disposed, so it stays
                // usable after this method returns.
                using (connection = new SqlConnection(connectionString)) {
                    connection.Open();

                    command = CreateCommand(connection, transaction, commandText, values);

                    using (command) {
                        return CreateDataSet(command);
                    }
                }

            }

            // Reached only with a caller or ambient connection, which must already be open and is
            // left open.
            command = CreateCommand(connection, transaction, commandText, values);

            using (command) {
                return CreateDataSet(command);
            }

        }

        #endregion CreateDataSet

        #region CreateDataTable

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText) {
            return ExecuteDataTable(commandText, null, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection) {
            return ExecuteDataTable(commandText, connection, null, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, SqlTransaction transaction) {
            return ExecuteDataTable(commandText, connection, transaction, new object[] { });
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText, params object[] values) {
            return ExecuteDataTable(commandText, null, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, params object[] values) {
            return ExecuteDataTable(commandText, connection, null, values);
        }

        /// <summary>
        /// Executes the specified SQL stored procedure and returns a DataTable.
        /// </summary>
        /// <param name='commandText'>A string value containing the name of the SQL stored procedure.</param>
        /// <param name='connection'>A reference to an open SQL server database connection.</param>
        /// <param name='transaction'>A reference to an existing SqlTransaction object.</param>
        /// <param name='values'>An array of object values containing values which are mapped to the parameters of the
        /// SQL stored procedure.</param>
        /// <returns>DataTable with the resulting rows.</returns>
        /// <exception cref='SqlException'>Any exception thrown by the SqlDataAdapter Fill method.</exception>
        public static DataTable ExecuteDataTable(string commandText, SqlConnection connection, SqlTransaction transaction, params object[] values) {
            string connectionString;
            SqlCommand command;

            if (connection == null && LocalTransaction.Current != null) {
                connection = LocalTransaction.Current.Connection;
            }

            if (transaction == null && LocalTransaction.Current != null) {
                transaction = LocalTransaction.Current.Transaction;
            }

            if (connection == null) {
                connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

                // The DataTable is filled completely before the connection is disposed, so it
                // stays usable after this method returns.
                using (connection = new SqlConnection(connectionString)) {
                    connection.Open();

                    command = CreateCommand(connection, transaction, commandText, values);

                    using (command) {
                        return CreateDataTable(command);
                    }
                }

            }

            // Reached only with a caller or ambient connection, which must already be open and is
            // left open.
            command = CreateCommand(connection, transaction, commandText, values);

            using (command) {
                return CreateDataTable(command);
            }

        }

        #endregion CreateDataTable

        // Static private methods ---------------------------------------------------------------
        private static object CheckValue(object value) {
            // A parameter whose Value is null is treated by ADO.NET as not supplied, so the
            // procedure would use its default or fail for a missing argument. DBNull.Value sends
            // an explicit SQL NULL instead.
            if (value == null) {
                return DBNull.Value;
            }

            return value;
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string commandText) {
            // This overload and the one below build a command without deriving or filling any
            // parameters. They suit only procedures that take no arguments.
            return CreateCommand(connection, null, commandText);
        }

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string commandText) {
            SqlCommand command = new SqlCommand();

            command.Connection = connection;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // The transaction must belong to the same connection. SqlCommand rejects a mismatched
            // pair when it runs, not when this property is set.
            command.Transaction = transaction;

            return command;
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string commandText, params object[] values) {
            // Passes a null transaction, so the command runs outside any transaction unless one is
            // set on it afterwards.
            return CreateCommand(connection, null, commandText, values);
        }

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string commandText, params object[] values) {
            SqlCommand command = new SqlCommand();

            command.Connection = connection;
            command.CommandText = commandText;
            command.CommandType = CommandType.StoredProcedure;
            // The transaction is set before DeriveParameters runs. On a connection with a pending
            // transaction, that metadata query also needs the transaction assigned to the command.
            command.Transaction = transaction;

            // Derived parameters are cached by procedure name, so the server is queried for a
            // procedure's signature only the first time that name is seen. The key is the exact
            // commandText string; names that differ only in case or schema prefix are cached
            // separately.
            // Threads that see a name for the first time at once would both derive and add it.
            lock (parameterDictionary) {
                if (parameterDictionary.ContainsKey(commandText)) {
                    SqlParameterCollection sqlParameterColection = parameterDictionary[commandText];

                    foreach (SqlParameter sqlParameter in sqlParameterColection) {
                        // Each parameter is cloned because an SqlParameter can belong to only one
                        // parameter collection at a time. Adding a cached instance to a second command
                        // would throw, and values set on one command would show up on another.
                        command.Parameters.Add(((ICloneable)sqlParameter).Clone());
                    }
                } else {
                    // DeriveParameters needs the open connection and makes an extra round trip to the
                    // server. It runs only on the first call for a given commandText.
                    SqlCommandBuilder.DeriveParameters(command);
                    // DeriveParameters lists the return value parameter first. Removing it leaves only
                    // the procedure's declared parameters, in declaration order, which is the order
                    // the values array is mapped to.
                    command.Parameters.RemoveAt(0);

                    // The collection of this first command is what later calls clone from. This first
                    // command keeps using the derived instances themselves rather than copies.
                    parameterDictionary.Add(commandText, command.Parameters);
                }
            }

            // Values are matched to parameters by position, not by name, so callers must pass them
            // in the procedure's declaration order. For a procedure declared as (@id, @name),
            // values { 5, null } gives @id = 5 and @name = DBNull. If values has fewer entries
            // than the procedure has parameters, values[i] throws IndexOutOfRangeException; extra
            // entries are ignored.
            for (int i = 0; i < command.Parameters.Count; i++) {
                command.Parameters[i].Value = CheckValue(values[i]);
            }

            return command;
        }

        private static DataSet CreateDataSet(SqlCommand command) {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command)) {
                DataSet dataSet = new DataSet();

                // Fill adds one table per result set the procedure returns, named Table, Table1
                // and so on. A procedure returning no result set yields a DataSet with no tables.
                // The connection is already open here, so Fill leaves it open.
                adapter.Fill(dataSet);

                return dataSet;
            }
        }

        private static DataTable CreateDataTable(SqlCommand command) {
            using (SqlDataAdapter adapter = new SqlDataAdapter(command)) {
                DataTable dataTable = new DataTable();

                // Only the first result set is loaded into the table; any further result sets are
                // not read. A procedure returning no result set leaves the table with no columns
                // and no rows.
                adapter.Fill(dataTable);

                return dataTable;
            }
        }

        /// <summary>
        /// Returns true if the passed exception is caused by a violation of a SQL foreign key contraint.
        /// </summary>
        /// <param name='e'>An exception thrown by a SQL logic.  It is most likely to be generated by a LINQ entity
        /// set SubmitChanges method.</param>
        /// <returns>True if a foreign key exception is found.  Otherwise false is returned.</returns>
        public static bool IsForeignKeyContraintException(Exception e) {
            // Only the exception itself is tested; an SqlException wrapped as an InnerException is
            // not found and gives false. A null argument also gives false.
            SqlException sqlException = e as SqlException;

            // SqlException.Number reports the number of the first error in its Errors collection.
            // An exception carrying several errors is judged by that first one only. SQL Server
            // raises 547 for any constraint conflict, so a failed CHECK constraint also returns
            // true here.
            if (sqlException != null && sqlException.Number == 547) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the passed exception is caused by a violation of a SQL unique constraint.
        /// </summary>
        /// <param name='e'>An exception thrown by a SQL logic.  It is most likely to be generated by a LINQ entity
        /// set SubmitChanges method.</param>
        /// <returns>True if a unique constraint exception is found.  Otherwise false is returned.</returns>
        public static bool IsUniqueConstraintException(Exception e) {
            // As above, only the exception itself is tested. Wrapped exceptions and null both
            // return false.
            SqlException sqlException = e as SqlException;

            // Two numbers are accepted because SQL Server reports a duplicate key differently for
            // a unique or primary key constraint and for a unique index. Both count as a
            // unique-constraint violation here.
            if (sqlException != null && (sqlException.Number == 2627 || sqlException.Number == 2601)) {
                return true;
            }

            return false;
        }
    }
}
