/*
 * Turns reply rows into serializable objects with four values. It wraps the stored procedures
 * ReplaysInsert, ReplaysUpdate, ReplaysSelect and ReplaysDelete, and it also runs procedures and
 * SQL text that the caller names. Each database operation is a set of overloads: the short forms
 * pass null for either the connection string or the LocalTransaction and forward to a full form.
 * The full form runs inside the caller's transaction when only a transaction is given. Otherwise
 * it opens and disposes its own SqlConnection, using the "NgBook" connection string from
 * configuration when none is passed. Rows that come back in DataSet tables or data readers become
 * objects through MakeReplay and MakeReplayByDr, and the ExAttr variants then rewrite named
 * properties through reflection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Configuration;
using System.Collections.Generic;
using System.Reflection;
 
using QuareRel.Transaction;
using QuareRel.DataHelper;

using NgBook.Entities;

namespace NgBook.Entities
{
	/// <summary>
	/// Replay
	/// </summary>
	[Serializable]
	public sealed class Replay
	{
		#region 字段
		/// <summary>
		/// Backing fields for the four mapped columns. The instance Insert, Update and Delete
		/// methods read these fields directly rather than through the properties, so what they send
		/// is whatever the fields hold at call time.
		/// </summary>
		private int iD;
		private string content;
		private DateTime createTime;
		private int book_ID;
		#endregion

		#region 构造函数
		/// <summary>
		/// Leaves each field at its default: ID 0, Content null, CreateTime DateTime.MinValue and
		/// Book_ID 0. MakeReplay and MakeReplayByDr start from this state and overwrite only the
		/// columns that are not DBNull.
		/// </summary>
		public Replay()
		{
		}

		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		public Replay(string content, DateTime createTime, int book_ID)
		{
			// ID stays 0 here. ObjInsert never sends the ID, so these three values are everything
			// an insert passes to ReplaysInsert.
			this.content = content;
			this.createTime = createTime;
			this.book_ID = book_ID;
		}

		/// <param name="iD">iD</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		public Replay(int iD, string content, DateTime createTime, int book_ID)
		{
			// Use this form when the row's ID is known, because Update and Delete pick the row
			// with the iD field alone.
			this.iD = iD;
			this.content = content;
			this.createTime = createTime;
			this.book_ID = book_ID;
		}
		#endregion

		#region 属性
		/// <summary>
		/// iD
		/// </summary>
		public int ID
		{
			// Plain pass-through. The reflection step in the ExAttr helpers matches
			// valueAttributes against property names such as this one, so renaming a property
			// changes which names match.
			get { return iD; }
			set { iD = value; }
		}

		/// <summary>
		/// 内容
		/// </summary>
		public string Content
		{
			get { return content; }
			set { content = value; }
		}

		/// <summary>
		/// 回复时间
		/// </summary>
		public DateTime CreateTime
		{
			get { return createTime; }
			set { createTime = value; }
		}

		/// <summary>
		/// book_ID
		/// </summary>
		public int Book_ID
		{
			get { return book_ID; }
			set { book_ID = value; }
		}
		#endregion

		#region 添加数据方法
		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <returns>返回新ID</returns>
		public object ObjInsert(string connectionString)
		{
			// Passes a null transaction, so the full overload opens its own connection. A null
			// connectionString passed here as well makes it use the configured NgBook string.
			return this.ObjInsert(connectionString, null);
		}

		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <returns>返回新ID</returns>
		public object ObjInsert(LocalTransaction lt)
		{
			// The null connectionString sends the call into the transaction branch. If lt is also
			// null, the full overload opens a fresh connection on the configured NgBook string
			// instead.
			return this.ObjInsert(null, lt);
		}

		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <returns>返回新ID</returns>
		public object ObjInsert(string connectionString, LocalTransaction lt)
		{
			// The transaction branch is taken only when no connection string is given. If a caller
			// passes both, the connection string wins and lt is ignored. This method neither
			// closes nor disposes the transaction's connection; lt keeps it.
			if (connectionString == null && lt != null)
			{
				// Sends content, createTime and book_ID in that order, without the ID. The scalar
				// comes back as an object and is not copied into iD, so this object's ID is still
				// 0 after the call unless it was set earlier.
				return SqlStoreHelper.ExecuteScalar("ReplaysInsert", lt.Connection, lt.Transaction, content, createTime, book_ID);
			}

			if (connectionString == null)
			{
				// Falls back to the NgBook entry in the application's configuration. If that entry
				// is absent, the collection indexer yields null and reading ConnectionString
				// throws NullReferenceException.
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			// The using block disposes the connection even when the call throws, and returning
			// from inside it still closes the connection before the value reaches the caller.
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Same value order as the transaction branch, only without a transaction.
				return SqlStoreHelper.ExecuteScalar("ReplaysInsert", conn, content, createTime, book_ID);
			}
		}

		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		/// <returns>返回新ID</returns>
		public static object Insert(string connectionString, string content, DateTime createTime, int book_ID)
		{
			// Static counterpart of ObjInsert for values that are not held in an object. It
			// forwards with no transaction.
			return Insert(connectionString, null, content, createTime, book_ID);
		}

		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		/// <returns>返回新ID</returns>
		public static object Insert(LocalTransaction lt, string content, DateTime createTime, int book_ID)
		{
			// Routes into the transaction branch when lt is non-null; with a null lt it falls back
			// to a new connection on the NgBook string.
			return Insert(null, lt, content, createTime, book_ID);
		}

		/// <summary>
		/// 插入数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		/// <returns>返回新ID</returns>
		public static object Insert(string connectionString, LocalTransaction lt, string content, DateTime createTime, int book_ID)
		{
			// Routing is the same as in ObjInsert. A call that passes both a connection string and
			// a transaction opens its own connection, so its insert does not join that
			// transaction.
			if (connectionString == null && lt != null)
			{
				return SqlStoreHelper.ExecuteScalar("ReplaysInsert", lt.Connection, lt.Transaction, content, createTime, book_ID);
			}

			if (connectionString == null)
			{
				// Read on each call rather than cached, so a change to the NgBook entry applies to
				// the next call.
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The scalar is read before the connection is disposed; the caller receives only
				// the returned object.
				return SqlStoreHelper.ExecuteScalar("ReplaysInsert", conn, content, createTime, book_ID);
			}
		}
		#endregion

		#region 更新数据方法
		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		public void Update(string connectionString)
		{
			// Forwards with no transaction, so the update runs on a connection opened and closed
			// within the full overload.
			this.Update(connectionString, null);
		}

		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		public void Update(LocalTransaction lt)
		{
			// Forwards into the transaction branch when lt is set, so the update joins that
			// transaction and is committed or rolled back with it.
			this.Update(null, lt);
		}

		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		public void Update(string connectionString, LocalTransaction lt)
		{
			// As with the insert, a non-null connectionString takes precedence, and lt is used
			// only when the string is null.
			if (connectionString == null && lt != null)
			{
				// iD is sent ahead of the three data values, unlike the insert call. An object
				// built with the three-argument constructor therefore sends ID 0 here.
				SqlStoreHelper.ExecuteNonQuery("ReplaysUpdate", lt.Connection, lt.Transaction, iD, content, createTime, book_ID);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Same four values in the same order as the transaction branch, on a connection
				// that the using block closes.
				SqlStoreHelper.ExecuteNonQuery("ReplaysUpdate", conn, iD, content, createTime, book_ID);
			}
		}

		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="iD">iD</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		public static void Update(string connectionString, int iD, string content, DateTime createTime, int book_ID)
		{
			// Static form that takes all four values explicitly, so no object has to be loaded
			// before updating a row.
			Update(connectionString, null, iD, content, createTime, book_ID);
		}

		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		public static void Update(LocalTransaction lt, int iD, string content, DateTime createTime, int book_ID)
		{
			// Transaction-bound static update; lt carries both the connection and the transaction.
			Update(null, lt, iD, content, createTime, book_ID);
		}

		/// <summary>
		/// 更新数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		/// <param name="content">内容</param>
		/// <param name="createTime">回复时间</param>
		/// <param name="book_ID">book_ID</param>
		public static void Update(string connectionString, LocalTransaction lt, int iD, string content, DateTime createTime, int book_ID)
		{
			// Identical routing to the instance Update, but it reads the parameters instead of the
			// fields.
			if (connectionString == null && lt != null)
			{
				// Value order is iD, content, createTime, book_ID, matching the instance form, so
				// both forms reach ReplaysUpdate the same way.
				SqlStoreHelper.ExecuteNonQuery("ReplaysUpdate", lt.Connection, lt.Transaction, iD, content, createTime, book_ID);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// No result is read back; the method gives callers no way to learn how many rows
				// changed.
				SqlStoreHelper.ExecuteNonQuery("ReplaysUpdate", conn, iD, content, createTime, book_ID);
			}
		}
		#endregion

		#region 获取集合方法
		/// <summary>
		/// 通过指定的存储过程获取数据集合方法
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcName(string connectionString, string procName, params object[] values)
		{
			// values is passed on unchanged as the procedure's arguments, and no transaction is
			// used.
			return Replay.GetListsByProcName(connectionString, procName, null, values);
		}

		/// <summary>
		/// 通过指定的存储过程获取数据集合方法
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcName(LocalTransaction lt, string procName, params object[] values)
		{
			// Runs the named procedure inside lt so that it sees that transaction's uncommitted
			// work.
			return Replay.GetListsByProcName(null, procName, lt, values);
		}

		/// <summary>
		/// 通过指定的存储过程获取数据集合方法
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// Starts empty and is returned as it is when there is no DataSet, no table or no rows,
			// so callers get an empty list rather than null.
			List<Replay> objects = new List<Replay>();

			// A null connectionString with a non-null lt selects the transaction's connection; any
			// other combination opens a new connection below.
			if (connectionString == null && lt != null)
			{
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, lt.Connection, lt.Transaction, values);
				// Only the first table is read, and any further result sets from the procedure are
				// ignored. Rows are added in table order, so the list order is the order the
				// procedure returns.
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						// MakeReplayByDr reads the ID, Content, CreateTime and Book_ID columns by
						// name, so the first result set must include all four. A missing column
						// makes the DataRow indexer throw ArgumentException.
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
				return objects;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The DataSet is filled while the connection is open. The Replay objects keep only
				// values copied out of the rows, so they stay usable after the connection is
				// disposed.
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, conn, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
			}
			// Reached whether or not any rows were found. With three rows in the first table, the
			// list holds three objects in row order.
			return objects;
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象集合
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
		{
			// valueAttributes lists the property names to read again by reflection, while values
			// goes to the procedure unchanged.
			return Replay.GetListsByProcNameExAttr(connectionString, procName, null, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象集合
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
		{
			// Transaction-bound form; note that lt comes before valueAttributes in the forwarded
			// argument order.
			return Replay.GetListsByProcNameExAttr(null, procName, lt, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象集合
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
		{
			// Empty on no data, as in GetListsByProcName. Only the row mapping differs.
			List<Replay> objects = new List<Replay>();

			if (connectionString == null && lt != null)
			{
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, lt.Connection, lt.Transaction, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						// Each row first gets the fixed four-column mapping. MakeReplayByDr then
						// overwrites each property named in valueAttributes with the column of the
						// same name.
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i], valueAttributes));
					}
				}
				ds = null;
				return objects;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The procedure receives only values; valueAttributes is used solely on the client
				// side while rows are mapped.
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, conn, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i], valueAttributes));
					}
				}
				ds = null;
			}
			return objects;
		}
		#endregion
		
		#region 返回对象方法
		/// <summary>
		/// 通过指定的存储过程获取一个对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcName(string connectionString, string procName, params object[] values)
		{
			// Forwards with no transaction to the three-part overload, which builds the full list.
			return Replay.GetOneObjectByProcName(connectionString, procName, null, values);
		}

		/// <summary>
		/// 通过指定的存储过程获取一个对象
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcName(LocalTransaction lt, string procName, params object[] values)
		{
			// Transaction form of the single-object lookup.
			return Replay.GetOneObjectByProcName(null, procName, lt, values);
		}

		/// <summary>
		/// 通过指定的存储过程获取一个对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// Maps the whole first table and keeps row 0. For a procedure returning three rows,
			// the second and third are still built and then discarded.
			List<Replay> tempLists = Replay.GetListsByProcName(connectionString, procName, lt, values);
			if (tempLists != null && tempLists.Count > 0)
			{
				return tempLists[0];
			}
			else
			{
				// Null means the first table was absent or empty, which callers must check before
				// use.
				return null;
			}
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
		{
			// Single-object form of GetListsByProcNameExAttr without a transaction.
			return Replay.GetOneObjectByProcNameExAttr(connectionString, procName, null, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
		{
			// Same, but the procedure runs inside lt.
			return Replay.GetOneObjectByProcNameExAttr(null, procName, lt, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态存储过程返回的数据集合生成对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
		{
			// Every row gets the reflection mapping before all but the first are dropped, so a
			// large result costs the full mapping even though one object is returned.
			List<Replay> tempLists = Replay.GetListsByProcNameExAttr(connectionString, procName, lt, valueAttributes, values);
			if (tempLists != null && tempLists.Count > 0)
			{
				return tempLists[0];
			}
			else
			{
				// Returned when no row came back; there is no distinction between an empty table
				// and no table.
				return null;
			}
		}
		#endregion

		#region 执行方法
		/// <summary>
		/// 通过指定的存储过程执行
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		public static void ExecuteProcNonQuery(string connectionString, string procName, params object[] values)
		{
			// Runs an arbitrary procedure with no result mapping, outside any transaction.
			Replay.ExecuteProcNonQuery(connectionString, procName, null, values);
		}

		/// <summary>
		/// 通过指定的存储过程执行
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		public static void ExecuteProcNonQuery(LocalTransaction lt, string procName, params object[] values)
		{
			// Runs the procedure on lt's connection and transaction.
			Replay.ExecuteProcNonQuery(null, procName, lt, values);
		}

		/// <summary>
		/// 通过指定的存储过程执行
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		public static void ExecuteProcNonQuery(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// Same precedence rule as the other full overloads: lt is used only when
			// connectionString is null.
			if (connectionString == null && lt != null)
			{
				// values goes straight to SqlStoreHelper and nothing is mapped back, so neither
				// result rows nor affected counts reach the caller.
				SqlStoreHelper.ExecuteNonQuery(procName, lt.Connection, lt.Transaction, values);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The connection is disposed as soon as the procedure finishes, including when it
				// throws.
				SqlStoreHelper.ExecuteNonQuery(procName, conn, values);
			}
		}

		/// <summary>
		/// 通过指定的存储过程执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteProcScalar(string connectionString, string procName, params object[] values)
		{
			// Scalar form without a transaction, for example a count from an aggregate procedure.
			return Replay.ExecuteProcScalar(connectionString, procName, null, values);
		}

		/// <summary>
		/// 通过指定的存储过程执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteProcScalar(LocalTransaction lt, string procName, params object[] values)
		{
			// Scalar form inside lt.
			return Replay.ExecuteProcScalar(null, procName, lt, values);
		}

		/// <summary>
		/// 通过指定的存储过程执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="procName">存储过程名称</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteProcScalar(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// When lt supplies the connection, this method leaves its lifetime to the
			// transaction's owner.
			if (connectionString == null && lt != null)
			{
				// The raw object is returned uncast; a count may arrive as int, and a missing
				// value may be null or DBNull depending on SqlStoreHelper.
				return SqlStoreHelper.ExecuteScalar(procName, lt.Connection, lt.Transaction, values);
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Returning from inside the using block disposes the connection after the scalar
				// has been read.
				return SqlStoreHelper.ExecuteScalar(procName, conn, values);
			}
		}
		#endregion

		#region 特殊方法
		/// <summary>
		/// 查询单个对象数据
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="iD">iD</param>
		/// <returns>返回对象</returns>
		public static Replay Select(string connectionString, int iD)
		{
			// Looks up one row by ID through ReplaysSelect, on its own connection.
			return Select(connectionString, null, iD);
		}

		/// <summary>
		/// 查询单个对象数据
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		/// <returns>返回对象</returns>
		public static Replay Select(LocalTransaction lt, int iD)
		{
			// Same lookup inside lt, so rows changed but not yet committed in that transaction are
			// visible to it.
			return Select(null, lt, iD);
		}

		/// <summary>
		/// 查询单个对象数据
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		/// <returns>返回对象</returns>
		public static Replay Select(string connectionString, LocalTransaction lt, int iD)
		{
			// Unlike the list methods, this one streams through a SqlDataReader instead of filling
			// a DataSet.
			if (connectionString == null && lt != null)
			{
				// The using block disposes only the reader; the transaction's connection stays
				// with lt for later commands.
				using (SqlDataReader dataReader = SqlStoreHelper.ExecuteReader("ReplaysSelect", lt.Connection, lt.Transaction, iD))
				{
					// Only the first row is read. Any further rows from ReplaysSelect are skipped,
					// and no row yields null.
					if (dataReader.Read())
					{
						// MakeReplay reads from the reader while it is still open, which is why
						// the object is built inside the using block.
						return MakeReplay(dataReader);
					}
					return null;
				}
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Disposal order on return is the reader first, then the connection, both through
				// the nested using blocks.
				using (SqlDataReader dataReader = SqlStoreHelper.ExecuteReader("ReplaysSelect", conn, iD))
				{
					if (dataReader.Read())
					{
						return MakeReplay(dataReader);
					}
					return null;
				}
			}
		}
		#endregion
	
		#region Sql文方式
		#region 获取集合方法
		/// <summary>
		/// 通过指定的Sql文获取数据集合方法
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlText(string connectionString, string sqlText, SqlParameter[] values)
		{
			// SQL-text counterpart of GetListsByProcName. It takes a SqlParameter array instead of
			// a params object list.
			return Replay.GetListsBySqlText(connectionString, sqlText, null, values);
		}

		/// <summary>
		/// 通过指定的Sql文获取数据集合方法
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
			// Transaction form of the SQL-text list query.
			return Replay.GetListsBySqlText(null, sqlText, lt, values);
		}

		/// <summary>
		/// 通过指定的Sql文获取数据集合方法
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			// Empty when the statement returns no table or no rows, matching the stored-procedure
			// variant.
			List<Replay> objects = new List<Replay>();

			if (connectionString == null && lt != null)
			{
				// sqlText is sent as written through SqlTextHelper, and values carries the
				// SqlParameter objects it refers to.
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, lt.Connection, lt.Transaction, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						// The statement's first result set must expose ID, Content, CreateTime and
						// Book_ID columns, because MakeReplayByDr reads all four by name.
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
				return objects;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// As in the procedure path, the DataSet is filled before the connection is
				// disposed, so the list outlives it.
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, conn, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
			}
			return objects;
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象集合
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
			// SQL-text form with reflection mapping, without a transaction.
			return Replay.GetListsBySqlTextExAttr(connectionString, sqlText, null, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象集合
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
			// Same inside lt.
			return Replay.GetListsBySqlTextExAttr(null, sqlText, lt, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象集合
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回集合</returns>
		public static List<Replay> GetListsBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
		{
			// valueAttributes affects only row mapping; the statement sees just values.
			List<Replay> objects = new List<Replay>();

			if (connectionString == null && lt != null)
			{
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, lt.Connection, lt.Transaction, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						// Each row takes the fixed mapping, then each property named in
						// valueAttributes is rewritten from its same-named column.
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i], valueAttributes));
					}
				}
				ds = null;
				return objects;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Only the first table of the statement's output is mapped.
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, conn, values);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{
						objects.Add(MakeReplayByDr(ds.Tables[0].Rows[i], valueAttributes));
					}
				}
				ds = null;
			}
			return objects;
		}
		#endregion

		#region 返回对象方法
		/// <summary>
		/// 通过指定的Sql文获取一个对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlText(string connectionString, string sqlText, SqlParameter[] values)
		{
			// Single-object lookup by SQL text, on a new connection.
			return Replay.GetOneObjectBySqlText(connectionString, sqlText, null, values);
		}

		/// <summary>
		/// 通过指定的Sql文获取一个对象
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
			// Single-object lookup by SQL text, inside lt.
			return Replay.GetOneObjectBySqlText(null, sqlText, lt, values);
		}

		/// <summary>
		/// 通过指定的Sql文获取一个对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			// Builds the full list and returns its first element, so adding ORDER BY in sqlText
			// decides which row wins.
			List<Replay> tempLists = Replay.GetListsBySqlText(connectionString, sqlText, lt, values);
			if (tempLists != null && tempLists.Count > 0)
			{
				return tempLists[0];
			}
			else
			{
				// No rows produce null rather than an empty object.
				return null;
			}
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
			// Reflection-mapped single-object lookup by SQL text.
			return Replay.GetOneObjectBySqlTextExAttr(connectionString, sqlText, null, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
			// Same inside lt.
			return Replay.GetOneObjectBySqlTextExAttr(null, sqlText, lt, valueAttributes, values);
		}

		/// <summary>
		/// 通过动态Sql文返回的数据集合生成对象
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="valueAttributes">属性参数集</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static Replay GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
		{
			// The first mapped row is returned, and the others are built and dropped.
			List<Replay> tempLists = Replay.GetListsBySqlTextExAttr(connectionString, sqlText, lt, valueAttributes, values);
			if (tempLists != null && tempLists.Count > 0)
			{
				return tempLists[0];
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region 执行方法
		/// <summary>
		/// 通过指定的Sql文执行
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		public static void ExecuteSqlTextNonQuery(string connectionString, string sqlText, SqlParameter[] values)
		{
			// Runs a non-query SQL statement on a new connection.
			Replay.ExecuteSqlTextNonQuery(connectionString, sqlText, null, values);
		}

		/// <summary>
		/// 通过指定的Sql文执行
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		public static void ExecuteSqlTextNonQuery(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
			// Runs a non-query SQL statement inside lt.
			Replay.ExecuteSqlTextNonQuery(null, sqlText, lt, values);
		}

		/// <summary>
		/// 通过指定的Sql文执行
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		public static void ExecuteSqlTextNonQuery(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			// lt is used only when no connection string is passed.
			if (connectionString == null && lt != null)
			{
				SqlTextHelper.ExecuteNonQuery(sqlText, lt.Connection, lt.Transaction, values);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// Nothing is read back from the statement.
				SqlTextHelper.ExecuteNonQuery(sqlText, conn, values);
			}
		}

		/// <summary>
		/// 通过指定的Sql文执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteSqlTextScalar(string connectionString, string sqlText, SqlParameter[] values)
		{
			// Single-value SQL text on a new connection, for example an aggregate.
			return Replay.ExecuteSqlTextScalar(connectionString, sqlText, null, values);
		}

		/// <summary>
		/// 通过指定的Sql文执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteSqlTextScalar(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
			// Single-value SQL text inside lt.
			return Replay.ExecuteSqlTextScalar(null, sqlText, lt, values);
		}

		/// <summary>
		/// 通过指定的Sql文执行返回单个值(聚合函数等)
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="sqlText">Sql文</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="values">参数值</param>
		/// <returns>返回对象</returns>
		public static object ExecuteSqlTextScalar(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			if (connectionString == null && lt != null)
			{
				// The raw scalar is returned uncast, as in ExecuteProcScalar.
				return SqlTextHelper.ExecuteScalar(sqlText, lt.Connection, lt.Transaction, values);
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}
				
			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The scalar is read before the using block disposes the connection.
				return SqlTextHelper.ExecuteScalar(sqlText, conn, values);
			}
		}
		#endregion
		#endregion

		#region 删除方法
		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		public void Delete(string connectionString)
		{
			// Deletes the row matching this object's iD on a connection opened for the call.
			this.Delete(connectionString, null);
		}
		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		public void Delete(LocalTransaction lt)
		{
			// Deletes inside lt, so the removal is undone if the transaction is rolled back.
			this.Delete(null, lt);
		}

		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		public void Delete(string connectionString, LocalTransaction lt)
		{
			// Same precedence as elsewhere: connectionString non-null means lt is ignored.
			if (connectionString == null && lt != null)
			{
				// Only iD is sent, so the other fields play no part. An object whose ID was never
				// set sends 0.
				SqlStoreHelper.ExecuteNonQuery("ReplaysDelete", lt.Connection, lt.Transaction, iD);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The connection-based branch passes the same single value.
				SqlStoreHelper.ExecuteNonQuery("ReplaysDelete", conn, iD);
			}
		}
		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="iD">iD</param>
		public static void Delete(string connectionString, int iD)
		{
			// Static delete by explicit ID, with no object required.
			Delete(connectionString, null, iD);
		}

		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		public static void Delete(LocalTransaction lt, int iD)
		{
			// Static delete by ID inside lt.
			Delete(null, lt, iD);
		}

		/// <summary>
		/// 删除数据表记录
		/// </summary>
		/// <param name="connectionString">数据连接</param>
		/// <param name="lt">事务管理类</param>
		/// <param name="iD">iD</param>
		public static void Delete(string connectionString, LocalTransaction lt, int iD)
		{
			// Mirrors the instance Delete but takes iD as a parameter instead of reading the
			// field.
			if (connectionString == null && lt != null)
			{
				SqlStoreHelper.ExecuteNonQuery("ReplaysDelete", lt.Connection, lt.Transaction, iD);
				return ;
			}

			if (connectionString == null)
			{
				connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			}

			using (SqlConnection conn = new SqlConnection(connectionString))
			{
				conn.Open();
				// The using block closes the connection whether or not the delete succeeds.
				SqlStoreHelper.ExecuteNonQuery("ReplaysDelete", conn, iD);
			}
		}
		#endregion

		#region 生成对象方法
		/// <summary>
		/// Builds an object from the reader's current row, so the caller must have called Read and
		/// received true. Each column is checked for DBNull, and a null column leaves that field at
		/// its default from the parameterless constructor.
		/// </summary>
		internal static Replay MakeReplay(SqlDataReader dataReader)
		{
			Replay tempReplay = new Replay();
			if (dataReader["ID"] != DBNull.Value)
			{
				// Direct casts need the columns to be int, string, DateTime and int. A bigint ID,
				// for example, arrives boxed as long and throws InvalidCastException when unboxed
				// to int.
				tempReplay.ID = (int)dataReader["ID"];
			}
			if (dataReader["Content"] != DBNull.Value)
			{
				tempReplay.Content = (string)dataReader["Content"];
			}
			if (dataReader["CreateTime"] != DBNull.Value)
			{
				tempReplay.CreateTime = (DateTime)dataReader["CreateTime"];
			}
			if (dataReader["Book_ID"] != DBNull.Value)
			{
				tempReplay.Book_ID = (int)dataReader["Book_ID"];
			}
			return tempReplay;
		}

		/// <summary>
		/// Applies the fixed mapping, then walks the public properties and rewrites those whose
		/// names appear in objects from the reader's same-named columns.
		/// </summary>
		internal static Replay MakeReplay(SqlDataReader dataReader, object[] objects)
		{
			Replay tempReplay = MakeReplay(dataReader);
			Type replayType = tempReplay.GetType();
			// GetProperties returns the public properties ID, Content, CreateTime and Book_ID, so
			// only those names can ever match.
			PropertyInfo[] property = replayType.GetProperties();

			for (int i = 0;i < property.Length;i++)
			{
				PropertyInfo info = property[i];
				// objects must be non-null for the foreach. Each element is compared through
				// ToString with a case-sensitive ==, so "Content" matches the Content property and
				// "content" matches nothing.
				foreach (object valueAttribute in objects)
				{
					if (info.Name == valueAttribute.ToString())
					{
						// The column is looked up by the same name. A DBNull value leaves the
						// value from the fixed mapping in place.
						if (dataReader[valueAttribute.ToString()] != DBNull.Value)
						{
							// SetValue needs the column's runtime type to be assignable to the
							// property type, or it throws ArgumentException. A name listed twice
							// just sets the same value twice.
							info.SetValue(tempReplay, dataReader[valueAttribute.ToString()], null);
						}
					}
				}
			}
			return tempReplay;
		}

		/// <summary>
		/// DataRow version of MakeReplay, used by every list and single-object method in this
		/// class. The same DBNull rules and cast requirements apply.
		/// </summary>
		internal static Replay MakeReplayByDr(DataRow dr)
		{
			Replay tempReplay = new Replay();
			// The DataRow indexer throws ArgumentException if the row's table has no ID column, so
			// result sets must include all four columns, even when some are null.
			if (dr["ID"] != DBNull.Value)
			{
				tempReplay.ID = (int)dr["ID"];
			}
			if (dr["Content"] != DBNull.Value)
			{
				tempReplay.Content = (string)dr["Content"];
			}
			if (dr["CreateTime"] != DBNull.Value)
			{
				tempReplay.CreateTime = (DateTime)dr["CreateTime"];
			}
			if (dr["Book_ID"] != DBNull.Value)
			{
				tempReplay.Book_ID = (int)dr["Book_ID"];
			}
			return tempReplay;
		}
		/// <summary>
		/// Reflection pass over a DataRow, used by the ExAttr list methods. Each row costs four
		/// properties times the length of objects in name comparisons.
		/// </summary>
		internal static Replay MakeReplayByDr(DataRow dr, object[] objects)
		{
			// The fixed mapping runs first, so properties not named in objects still get their
			// column values.
			Replay tempReplay = MakeReplayByDr(dr);
			Type replayType = tempReplay.GetType();
			PropertyInfo[] property = replayType.GetProperties();

			for (int i = 0;i < property.Length;i++)
			{
				PropertyInfo info = property[i];
				// As in the reader version, objects must be non-null, and its elements are matched
				// through ToString case-sensitively.
				foreach (object valueAttribute in objects)
				{
					if (info.Name == valueAttribute.ToString())
					{
						// A DBNull column keeps the value already set by the fixed mapping instead
						// of clearing it.
						if (dr[valueAttribute.ToString()] != DBNull.Value)
						{
							// Writes through the property setter, so the value lands in the same
							// backing field that the constructors use.
							info.SetValue(tempReplay, dr[valueAttribute.ToString()], null);
						}
					}
				}
			}
			return tempReplay;
		}
		#endregion
	}
}
