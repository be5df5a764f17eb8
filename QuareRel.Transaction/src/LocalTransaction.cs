using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace QuareRel.Transaction
{
	/// <summary>
	/// Controls a non-DTC transaction and manages nested transactions.
	/// </summary>
	public sealed class LocalTransaction : TransactionBase
	{
		private string connectionStringName;
		private SqlConnection connection;
		private SqlTransaction transaction;

		private IsolationLevel m_IsolationLevel;

		/// <summary>
		/// Initializes a new instance of LocalTransaction.
		/// </summary>
		public LocalTransaction() : this(IsolationLevel.ReadCommitted, "ConnectionString")
		{
		}

		/// <summary>
		/// Initializes a new instance of LocalTransaction according to the specified isolation level.
		/// </summary>
		/// <param name="isolationLevel">
		/// Specified the isolation level with which the transaction should be completed.
		/// </param>
		public LocalTransaction(IsolationLevel isolationLevel) : this(isolationLevel, "ConnectionString")
		{
		}

		/// <summary>
		/// Initializes a new instance of LocalTransaction according to the specified isolation level 
		/// and the database to connect to.
		/// </summary>
		/// <param name="isolationLevel">
		/// Specified the isolation level with which the transaction should be completed.
		/// </param>
		/// <param name="connectionStringName">
		/// Determines the database to connect to.
		/// </param>
		public LocalTransaction(IsolationLevel isolationLevel, string connectionStringName)
		{
			// Joins the thread's active unit only when it names the same connection string. The
			// isolation level argument is then not applied, because the outer transaction is
			// shared.
			if (Current != null && Current.ConnectionStringName == connectionStringName)
			{
				connection = Current.Connection;
				transaction = Current.Transaction;
				IsNested = true;
			}
			else
			{
				this.connectionStringName = connectionStringName;
				// The name must exist in the configured connection strings.
				string connectionString = ConfigurationManager.ConnectionStrings[connectionStringName].ConnectionString;
				connection = new SqlConnection(connectionString);
				connection.Open();

				transaction = connection.BeginTransaction(isolationLevel);

				m_IsolationLevel = isolationLevel;

				// Only an outermost instance registers itself, so Current always refers to the one
				// owning the connection.
				Thread.SetData(Thread.GetNamedDataSlot("LocalTransaction"), this);
			}
		}

		/// <summary>
		/// Initializes a new instance of LocalTransaction according to the specified database to connect to.
		/// </summary>
		/// <param name="connectionStringName">
		/// Determines the database to connect to.
		/// </param>
		public LocalTransaction(string connectionStringName) : this(IsolationLevel.ReadCommitted, connectionStringName)
		{
		}

		/// <summary>
		/// This is set only on an outermost instance; a nested one returns null.
		/// </summary>
		internal string ConnectionStringName
		{
			get { return connectionStringName; }
		}

		/// <summary>
		/// Gets a SqlConnection object that represents a connection to the dababase target by the current transaction.
		/// </summary>
		public SqlConnection Connection
		{
			get { return connection; }
		}

		/// <summary>
		/// Gets the active LocalTransaction instance for the current thread.
		/// </summary>
		public static LocalTransaction Current
		{
			// The slot is per thread, so a unit opened on another thread is not seen. It is null
			// when none is active.
			get { return (LocalTransaction) Thread.GetData(Thread.GetNamedDataSlot("LocalTransaction")); }
		}

		/// <summary>
		/// Ends the current transaction and commits any pending changes.
		/// </summary>
		public override void Commit()
		{
			// A nested instance leaves the commit to the outermost one.
			if (!IsNested)
			{
				transaction.Commit();
			}
		}

		/// <summary>
		/// Releases any resources used by the current instance.
		/// </summary>
		/// <param name="disposing">
		/// Resources should be explicitly released.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// This runs only on explicit disposal of the outermost instance. The finalizer path
			// and nested instances release nothing.
			if (disposing && !IsNested)
			{
				transaction.Dispose();
				connection.Dispose();

				// Clearing the slot makes a later instance on this thread open a fresh connection
				// instead of joining a disposed one.
				Thread.SetData(Thread.GetNamedDataSlot("LocalTransaction"), null);
			}
		}

		/// <summary>
		/// Gets a SqlTransaction object that represents the transaction managed by the current instance.
		/// </summary>
		public SqlTransaction Transaction
		{
			get { return transaction; }
		}

		/// <summary>
		/// Cancels the current transaction and discards any pending changes.
		/// </summary>
		public override void Rollback()
		{
			if (!IsNested)
			{
				transaction.Rollback();
			}
		}
	}
}
