using System;

namespace QuareRel.Transaction
{
	/// <summary>
	/// Declares the interface for a transaction to manage ADO.NET transactions in a DTC and 
	/// non-DTC style transaction.
	/// </summary>
	public abstract class TransactionBase : IDisposable
	{
		private bool isNested;

		/// <summary>
		/// Ends a transcation and commits any pending changes.
		/// </summary>
		public abstract void Commit();

		/// <summary>
		/// Releases the current transaction when it is finalized.
		/// </summary>
		~TransactionBase()
		{
			// The finalizer passes false so that subclasses touch no managed objects, which may
			// already have been finalized.
			Dispose(false);
		}

		/// <summary>
		/// Releases any resources used by the current transaction.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Explicit disposal has already released everything, so the finalizer need not run.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Cancels a transaction and discards any pending changes.
		/// </summary>
		public abstract void Rollback();

		/// <summary>
		/// Releases any resources used by the current instance.
		/// </summary>
		/// <param name="disposing">
		/// Resources should be explicitly released.
		/// </param>
		protected abstract void Dispose(bool disposing);

		/// <summary>
		/// Gets or sets whether the current transaction is a nested transaction.
		/// </summary>
		protected bool IsNested
		{
			get { return isNested; }
			set { isNested = value; }
		}
	}
}
