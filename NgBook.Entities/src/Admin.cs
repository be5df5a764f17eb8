/*
 * Maps one Admins row to an object with four values and moves it to and from SQL Server, through
 * the stored procedures AdminsInsert, AdminsUpdate, AdminsSelect and AdminsDelete or through a
 * procedure name or SQL text the caller supplies. Each operation comes in three overloads: one
 * takes a connection string, one takes a LocalTransaction, and a full form receives both. The
 * other two call the full form and pass null for the argument they lack. The full form opens and
 * disposes its own connection unless only a transaction was given; in that case it runs on the
 * transaction's connection and does not dispose it. Query methods turn the first result table into
 * Admin objects through MakeAdminByDr, and the single-object methods take the first element of
 * that list.
 */
namespace NgBook.Entities
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Reflection;
	using QuareRel.Transaction;
	using QuareRel.DataHelper;

	/// <summary>
	/// Admin 实体类。属性和字段与表Admins相同，
	/// 类实体可以用于在不同的层之间进行数据交换。
	/// </summary>
	[Serializable]
	public sealed class Admin
	{


		#region 字段

		/// <summary>
		/// 字段 iD 相应表字段 ID
		/// </summary>
		private int iD;
		/// <summary>
		/// 字段 userName 相应表字段 UserName
		/// </summary>
		private string userName;
		/// <summary>
		/// 字段 userPassword 相应表字段 UserPassword
		/// </summary>
		private string userPassword;
		/// <summary>
		/// 字段 themeForld 相应表字段 ThemeForld
		/// </summary>
		private string themeForld;

		#endregion 字段

		#region 构造函数

		/// <summary>
		/// 无参数构造函数
		/// </summary>
		public Admin()
		{}

		/// <summary>
		/// 构造函数
		/// </summary>
		public Admin(string userName, string userPassword, string themeForld)
		{
			// The ID is not set here, so it stays 0 until it is assigned. This form suits a record
			// about to go to ObjInsert, which never sends the ID.
			this.userName = userName;
			this.userPassword = userPassword;
			this.themeForld = themeForld;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public Admin(int iD, string userName, string userPassword, string themeForld)
		{
			// Use this form when the row's key is known, as Update and Delete send this ID to
			// their procedures.
			this.iD = iD;
			this.userName = userName;
			this.userPassword = userPassword;
			this.themeForld = themeForld;
		}

		#endregion 构造函数

		#region 属性

		/// <summary>
		/// 属性 ID 自动编号
		/// </summary>
		public int ID
		{
			// MakeAdmin and MakeAdminByDr set this from the ID column; a DBNull there leaves it at
			// 0.
			get{return this.iD;}
			set{this.iD = value;}
		}

		/// <summary>
		/// 属性 UserName 
		/// </summary>
		public string UserName
		{
			get{return this.userName;}
			set{this.userName = value;}
		}

		/// <summary>
		/// 属性 UserPassword 
		/// </summary>
		public string UserPassword
		{
			get{return this.userPassword;}
			set{this.userPassword = value;}
		}

		/// <summary>
		/// 属性 ThemeForld 
		/// </summary>
		public string ThemeForld
		{
			// Filled only from a column spelled exactly ThemeForld, which is the name the mapping
			// methods read.
			get{return this.themeForld;}
			set{this.themeForld = value;}
		}

		#endregion 属性

		#region 公共方法
		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public object ObjInsert(string connectionString)
		{
		    // A null transaction sends the call down the own-connection branch. A null connection
		    // string still works here, because the full overload then reads the NgBook
		    // configuration entry.
		    return ObjInsert(connectionString,null);
		}

		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public object ObjInsert(LocalTransaction lt)
		{
		    // With a null string and a non-null transaction, the full overload runs on the
		    // transaction's connection. If lt is also null, it falls back to the configured
		    // connection instead of failing.
		    return ObjInsert(null,lt);
		}

		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public object ObjInsert(string connectionString,LocalTransaction lt)
		{
			// Every full overload uses this branch rule. A non-null connection string always wins,
			// even when a transaction is also passed, and the transaction is then not used.
			// Example: (a string, lt) opens a new connection outside lt; (null, lt) runs inside
			// lt; (null, null) uses the configured string.
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    // Requires a connectionStrings entry named NgBook. If it is absent, the
				    // indexer returns null and reading ConnectionString throws
				    // NullReferenceException.
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   // The using block disposes the connection when the helper returns or throws, so the
			   // result is read before the connection closes.
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    // Only the three text values go to AdminsInsert, in this order; iD is not
				    // sent. Whatever the procedure returns comes back only as this return value
				    // and is not written into the ID property.
				    return SqlStoreHelper.ExecuteScalar("AdminsInsert",conn, userName,userPassword,themeForld);
			   }
			}
			else
			{
				// Runs inside the caller's transaction; commit, rollback and closing the
				// connection are left to whoever owns lt.
				return SqlStoreHelper.ExecuteScalar("AdminsInsert",lt.Connection,lt.Transaction, userName,userPassword,themeForld);
			}
		}


		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public static object Insert(string connectionString, string userName, string userPassword, string themeForld)
		{
		    // Static counterpart of ObjInsert for callers without an Admin instance; it uses the
		    // same procedure and the same argument order.
		    return Insert(connectionString,null, userName, userPassword, themeForld);
		}

		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public static object Insert(LocalTransaction lt, string userName, string userPassword, string themeForld)
		{
		    return Insert(null,lt, userName, userPassword, themeForld);
		}

		/// <summary>
		/// 对数据库执行插入，并返回插入行的行号。
		/// </summary>
		public static object Insert(string connectionString,LocalTransaction lt, string userName, string userPassword, string themeForld)
		{
			// Same dispatch as the instance ObjInsert: a non-null connection string takes priority
			// over lt.
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    return SqlStoreHelper.ExecuteScalar("AdminsInsert",conn, userName,userPassword,themeForld);
			   }
			}
			else
			{
				return SqlStoreHelper.ExecuteScalar("AdminsInsert",lt.Connection,lt.Transaction, userName,userPassword,themeForld);
			}
		}


		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public void Update(string connectionString)
		{
		    // Sends the current field values, so every column is written, including null or 0 for
		    // fields that were never set.
		    this.Update(connectionString,null);
		}

		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public void Update(LocalTransaction lt)
		{
		    this.Update(null,lt);
		}

		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public void Update(string connectionString, LocalTransaction lt)
		{
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    // iD is passed first, ahead of the three values, and this call relies on that
				    // parameter order. On an instance built without an ID, the value sent is 0.
				    SqlStoreHelper.ExecuteNonQuery("AdminsUpdate",conn, iD ,userName,userPassword,themeForld);
			    }
			}
			else
			{
				SqlStoreHelper.ExecuteNonQuery("AdminsUpdate",lt.Connection ,lt.Transaction, iD ,userName,userPassword,themeForld);
			}
		}


		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public static void Update(string connectionString,int iD, string userName, string userPassword, string themeForld)
		{
		    // Static form for callers that hold the values but no Admin instance; it calls the
		    // same procedure with the same argument order.
		    Update(connectionString,null,iD, userName, userPassword, themeForld);
		}

		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public static void Update(LocalTransaction lt,int iD, string userName, string userPassword, string themeForld)
		{
		    Update(null,lt,iD, userName, userPassword, themeForld);
		}

		/// <summary>
		/// 对数据库执行更新。
		/// </summary>
		public static void Update(string connectionString,LocalTransaction lt,int iD, string userName, string userPassword, string themeForld)
		{
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    SqlStoreHelper.ExecuteNonQuery("AdminsUpdate",conn, iD ,userName,userPassword,themeForld);
			    }
			}
			else
			{
				SqlStoreHelper.ExecuteNonQuery("AdminsUpdate",lt.Connection ,lt.Transaction, iD ,userName,userPassword,themeForld);
			}
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcName(string connectionString, string procName, params object[] values)
		{
		    // Passes lt as null, so the query always runs on its own connection, opened from
		    // connectionString or from the NgBook entry.
		    return GetListsByProcName(connectionString,procName,null,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcName(LocalTransaction lt, string procName, params object[] values)
		{
		    return GetListsByProcName(null,procName,lt,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// Created before the branch, so an empty result gives an empty list and never null.
			List<Admin> myList = new List<Admin>();

			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// values are handed to the helper as they are; their count and order must fit
					// procName's parameters.
					DataSet ds = SqlStoreHelper.ExecuteDataSet(procName,conn,values);
					// Only the first result table is read, and any later tables are ignored. A
					// null DataSet, zero tables or zero rows all lead to an empty list.
					if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
					{
						for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
						{
							// Each row becomes a new Admin in table order. The row must have
							// columns named ID, UserName, UserPassword and ThemeForld, or the
							// DataRow indexer throws.
							myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i]));
						}
					}
					ds = null;
				}
			}
			else
			{
				// Transaction branch: the mapping is the same, but the DataSet is filled on lt's
				// connection inside its transaction.
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName,lt.Connection,lt.Transaction,values);
            if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
					{
						myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
			}
		   // Returned even when empty, so callers can loop over it without checking for null.
		   return myList;
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
		{
		    // valueAttributes lists extra property names to reload from columns of the same name,
		    // after the standard four-column mapping.
		    return GetListsByProcNameExAttr(connectionString,procName,null,valueAttributes,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
		{
		    return GetListsByProcNameExAttr(null,procName,lt, valueAttributes, values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
		{
			List<Admin> myList = new List<Admin>();
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// valueAttributes is not sent to the procedure; it only steers the row mapping
					// below.
					DataSet ds = SqlStoreHelper.ExecuteDataSet(procName,conn,values);
					if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
					{
						for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
						{
							// The two-argument MakeAdminByDr first fills the four standard fields,
							// then copies each named column onto the matching property.
							myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i],valueAttributes));
						}
					}
					ds = null;
				}
			}
			else
			{
				DataSet ds = SqlStoreHelper.ExecuteDataSet(procName,lt.Connection,lt.Transaction,values);
            if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
					{
						myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i],valueAttributes));
					}
				}
				ds = null;
			}
		   return myList;
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcName(string connectionString, string procName, params object[] values)
		{
		    return GetOneObjectByProcName(connectionString,procName,null,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcName(LocalTransaction lt, string procName, params object[] values)
		{
		    return GetOneObjectByProcName(null,procName,lt,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
		{
			// Builds the full list and keeps its first element, so all rows are still fetched and
			// mapped. Returns null when the first table has no rows.
			List<Admin> myList = GetListsByProcName(connectionString,procName,lt,values);
		   if (myList != null && myList.Count > 0)
			{
				return myList[0];
			}
		   return null;
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询中对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
		{
		    return GetOneObjectByProcNameExAttr(connectionString,procName,null,valueAttributes,values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询中对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
		{
		    return GetOneObjectByProcNameExAttr(null,procName,lt, valueAttributes, values);
		}

		/// <summary>
		/// 执行存储过程，并返回存储过程中的第一个查询中对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
		{
			// Like GetOneObjectByProcName, but each row also goes through the valueAttributes
			// pass; only the first row's object is returned.
			List<Admin> myList = GetListsByProcNameExAttr(connectionString, procName, lt, valueAttributes ,values);
		   if (myList != null && myList.Count > 0)
			{
				return myList[0];
			}
		   return null;
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static void ExecuteProcNonQuery(string connectionString, string procName, params object[] values)
		{
		    ExecuteProcNonQuery(connectionString,procName,null,values);
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static void ExecuteProcNonQuery(LocalTransaction lt,string procName, params object[] values)
		{

		    ExecuteProcNonQuery(null,procName,lt,values);
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static void ExecuteProcNonQuery(string connectionString,string procName, LocalTransaction lt, params object[] values)
		{
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// Nothing is returned to the caller, so affected-row counts are not reported.
					SqlStoreHelper.ExecuteNonQuery(procName,conn,values);
				}
			}
			else
			{
				// Runs in lt's transaction; the work becomes permanent only when the owner of lt
				// commits.
				SqlStoreHelper.ExecuteNonQuery(procName,lt.Connection,lt.Transaction,values);
			}
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static object ExecuteProcScalar(string connectionString, string procName, params object[] values)
		{
		    return ExecuteProcScalar(connectionString, procName,null,values);
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static object ExecuteProcScalar(LocalTransaction lt,string procName, params object[] values)
		{
		    return ExecuteProcScalar(null,procName,lt,values);
		}

		/// <summary>
		/// 执行存储过程。
		/// </summary>
		public static object ExecuteProcScalar(string connectionString,string procName, LocalTransaction lt, params object[] values)
		{
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// The result is taken before the using block disposes the connection; its type
					// and meaning depend on procName.
					return SqlStoreHelper.ExecuteScalar(procName,conn,values);
				}
			}
			else
			{
				// Same call on the transaction's connection, so the value reflects uncommitted
				// changes made earlier in lt.
				return SqlStoreHelper.ExecuteScalar(procName,lt.Connection,lt.Transaction,values);
			}
		}

		/// <summary>
		/// 用给定的数据检索相应记录。
		/// </summary>
		public static Admin Select(string connectionString, int iD)
		{
		    return Select(connectionString,null, iD);
		}

		/// <summary>
		/// 用给定的数据检索相应记录。
		/// </summary>
		public static Admin Select(LocalTransaction lt, int iD)
		{
		    return Select(null,lt, iD);
		}

		/// <summary>
		/// 用给定的数据检索相应记录。
		/// </summary>
		public static Admin Select(string connectionString, LocalTransaction lt, int iD)
		{
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// The reader's using block sits inside the connection's, so the reader is
					// disposed first.
					using(SqlDataReader dataReader =SqlStoreHelper.ExecuteReader("AdminsSelect",conn, iD))
					{
						// Reads only the first row. If AdminsSelect returns several rows, the rest
						// are skipped; if it returns none, the result is null.
						if (dataReader.Read())
						{
						  return MakeAdmin(dataReader);
						}
						return  null;
					}
				}
			}
			else
			{
				// Disposing the reader frees lt's connection for its next command, because a
				// connection without multiple active result sets allows only one open reader at a
				// time.
				using(SqlDataReader dataReader =SqlStoreHelper.ExecuteReader("AdminsSelect",lt.Connection,lt.Transaction, iD))
				{
					if (dataReader.Read())
					{
					  return MakeAdmin(dataReader);
					}
					return  null;
				}
			}
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlText(string connectionString, string sqlText, SqlParameter[] values)
		{
		    return GetListsBySqlText(connectionString,sqlText,null,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
		    return GetListsBySqlText(null,sqlText,lt,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			// Same flow as GetListsByProcName, but sqlText runs as command text through
			// SqlTextHelper with ready-made SqlParameter objects.
			List<Admin> myList = new List<Admin>();

			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// The parameter array is passed as given, so the parameter names used in
					// sqlText must match it.
					DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText,conn,values);
					if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
					{
						for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
						{
							myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i]));
						}
					}
					ds = null;
				}
			}
			else
			{
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText,lt.Connection,lt.Transaction,values);
            if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
					{
						myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i]));
					}
				}
				ds = null;
			}
		   return myList;
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
		    return GetListsBySqlTextExAttr(connectionString,sqlText,null,valueAttributes,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
		    return GetListsBySqlTextExAttr(null,sqlText,lt, valueAttributes, values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询内对应的实体类的List集合对象。
		/// </summary>
		public static List<Admin> GetListsBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
		{
			List<Admin> myList = new List<Admin>();
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// Extra-property mapping as in GetListsByProcNameExAttr, applied to the rows
					// of the first table that sqlText returns.
					DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText,conn,values);
					if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
					{
						for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
						{
							myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i],valueAttributes));
						}
					}
					ds = null;
				}
			}
			else
			{
				DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText,lt.Connection,lt.Transaction,values);
            if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					for(int i = 0;i<ds.Tables[0].Rows.Count ;i++)
					{
						myList.Add(MakeAdminByDr(ds.Tables[0].Rows[i],valueAttributes));
					}
				}
				ds = null;
			}
		   return myList;
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlText(string connectionString, string sqlText, SqlParameter[] values)
		{
		    return GetOneObjectBySqlText(connectionString,sqlText,null,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
		{
		    return GetOneObjectBySqlText(null,sqlText,lt,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			// Returns the first mapped row or null. Row order comes only from sqlText, so without
			// an ORDER BY, which row comes first is not fixed.
			List<Admin> myList = GetListsBySqlText(connectionString,sqlText,lt,values);
		   if (myList != null && myList.Count > 0)
			{
				return myList[0];
			}
		   return null;
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
		    return GetOneObjectBySqlTextExAttr(connectionString,sqlText,null,valueAttributes,values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
		{
		    return GetOneObjectBySqlTextExAttr(null,sqlText,lt, valueAttributes, values);
		}

		/// <summary>
		/// 执行sqlText，并返回第一个查询对应的实体类的实例对象。
		/// </summary>
		public static Admin GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
		{
			// Mapping includes the valueAttributes pass; all rows are mapped, but only the first
			// is kept.
			List<Admin> myList = GetListsBySqlTextExAttr(connectionString, sqlText, lt, valueAttributes ,values);
		   if (myList != null && myList.Count > 0)
			{
				return myList[0];
			}
		   return null;
		}


		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static void ExecuteSqlTextNonQuery(string connectionString, string sqlText, SqlParameter[] values)
		{
		    ExecuteSqlTextNonQuery(connectionString,sqlText,null,values);
		}

		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static void ExecuteSqlTextNonQuery(LocalTransaction lt,string sqlText, SqlParameter[] values)
		{

		    ExecuteSqlTextNonQuery(null,sqlText,lt,values);
		}

		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static void ExecuteSqlTextNonQuery(string connectionString,string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// No result is returned; ExecuteSqlTextScalar is the form that hands a value
					// back.
					SqlTextHelper.ExecuteNonQuery(sqlText,conn,values);
				}
			}
			else
			{
				// Runs in lt's transaction, so the change takes effect only when lt is committed.
				SqlTextHelper.ExecuteNonQuery(sqlText,lt.Connection,lt.Transaction,values);
			}
		}

		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static object ExecuteSqlTextScalar(string connectionString, string sqlText, SqlParameter[] values)
		{
		    return ExecuteSqlTextScalar(connectionString, sqlText,null,values);
		}

		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static object ExecuteSqlTextScalar(LocalTransaction lt,string sqlText, SqlParameter[] values)
		{
		    return ExecuteSqlTextScalar(null,sqlText,lt,values);
		}

		/// <summary>
		/// 执行sqlText
		/// </summary>
		public static object ExecuteSqlTextScalar(string connectionString,string sqlText, LocalTransaction lt, SqlParameter[] values)
		{
			if(connectionString!=null || lt==null)
			{
				if(connectionString==null)
				{
					connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
				}
				using(SqlConnection conn = new SqlConnection(connectionString))
				{
					conn.Open();
					// Returns the helper's scalar for sqlText, and the caller casts it to the
					// expected type.
					return SqlTextHelper.ExecuteScalar(sqlText,conn,values);
				}
			}
			else
			{
				return SqlTextHelper.ExecuteScalar(sqlText,lt.Connection,lt.Transaction,values);
			}
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public void Delete(string connectionString)
		{
			this.Delete(connectionString,null);
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public void Delete(LocalTransaction lt)
		{
			this.Delete(null,lt);
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public void Delete(string connectionString, LocalTransaction lt)
		{
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    // Sends only the instance's current iD; the other fields play no part, and an
				    // unset iD sends 0.
				    SqlStoreHelper.ExecuteNonQuery("AdminsDelete",conn, iD);
			    }
			}
			else
			{
				// Inside lt, the delete can still be undone by rolling back the transaction.
				SqlStoreHelper.ExecuteNonQuery("AdminsDelete",lt.Connection ,lt.Transaction, iD);
			}
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public static void Delete(string connectionString, int iD)
		{
			Delete(connectionString,null, iD);
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public static void Delete(LocalTransaction lt, int iD)
		{
			Delete(null,lt, iD);
		}

		/// <summary>
		/// 从数据库删除数据
		/// </summary>
		public static void Delete(string connectionString, LocalTransaction lt, int iD)
		{
			if(connectionString!=null || lt==null)
			{
			   if(connectionString==null)
			   {
				    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
			   }
			   using(SqlConnection conn = new SqlConnection(connectionString))
			   {
				    conn.Open();
				    // Static form: the caller supplies the key directly, so no Admin instance is
				    // needed.
				    SqlStoreHelper.ExecuteNonQuery("AdminsDelete",conn, iD);
			    }
			}
			else
			{
				SqlStoreHelper.ExecuteNonQuery("AdminsDelete",lt.Connection ,lt.Transaction, iD);
			}
		}

		#endregion 公共方法

		#region 私有方法

		/// <summary>
		/// 从SqlDataReader创建对象的实例。
		/// </summary>
		internal static Admin MakeAdmin(SqlDataReader dataReader)
		{
			// Fields whose column holds DBNull keep their defaults: 0 for ID and null for the
			// strings.
			Admin admin = new Admin();
			if (dataReader["ID"]!= DBNull.Value)
			{
			  // The cast unboxes the value and needs the column to hold exactly an int; a bigint
			  // or decimal value throws InvalidCastException.
			  admin.ID  =(int)dataReader["ID"] ;
			}
			if (dataReader["UserName"]!= DBNull.Value)
			{
			  admin.UserName  =(string)dataReader["UserName"] ;
			}
			if (dataReader["UserPassword"]!= DBNull.Value)
			{
			  admin.UserPassword  =(string)dataReader["UserPassword"] ;
			}
			if (dataReader["ThemeForld"]!= DBNull.Value)
			{
			  admin.ThemeForld  =(string)dataReader["ThemeForld"] ;
			}
				return admin;
		}

		/// <summary>
		/// 从SqlDataReader创建对象的实例。
		/// </summary>
		internal static Admin MakeAdmin(SqlDataReader dataReader, object[] objects)
		{
			// The four standard columns are always read first, and the names in objects then
			// overwrite matching properties a second time.
			Admin admin = MakeAdmin(dataReader);

			Type type = admin.GetType();

			// Each public property name is compared with each entry's ToString(). The match is
			// exact and case-sensitive, so an entry "userName" matches nothing, while "UserName"
			// matches.
			foreach(PropertyInfo info in type.GetProperties())
			{
				foreach(object obj in objects)
				{
					if(info.Name == obj.ToString())
					{
						// A DBNull column keeps the value from the standard mapping instead of
						// clearing it.
						if (dataReader[obj.ToString()] != DBNull.Value)
						{
							// SetValue needs the column's runtime type to fit the property, an int
							// for ID and a string for the others, or it throws ArgumentException.
							info.SetValue(admin, dataReader[obj.ToString()],null);
						}
					}
				}
			}

			return admin;
		}

		/// <summary>
		/// 通过DataRow的相关数据创建对象实例。
		/// </summary>
		internal static Admin MakeAdminByDr(DataRow dr)
		{
			// Same mapping as MakeAdmin, but from a DataRow of a filled DataSet; every list method
			// in this class uses it.
			Admin admin = new Admin();
			if (dr["ID"]!= DBNull.Value)
			{
			  admin.ID  =(int)dr["ID"] ;
			}
			if (dr["UserName"]!= DBNull.Value)
			{
			  admin.UserName  =(string)dr["UserName"] ;
			}
			if (dr["UserPassword"]!= DBNull.Value)
			{
			  admin.UserPassword  =(string)dr["UserPassword"] ;
			}
			if (dr["ThemeForld"]!= DBNull.Value)
			{
			  admin.ThemeForld  =(string)dr["ThemeForld"] ;
			}
				return admin;
		}

		/// <summary>
		/// 通过DataRow的相关数据创建对象实例。
		/// </summary>
		internal static Admin MakeAdminByDr(DataRow dr, object[] objects)
		{
			Admin admin = MakeAdminByDr(dr);

			Type type = admin.GetType();

			// With the four public properties and n entries, the inner comparison runs 4 × n
			// times. A name listed twice is set twice with the same value.
			foreach(PropertyInfo info in type.GetProperties())
			{
				foreach(object obj in objects)
				{
					if(info.Name == obj.ToString())
					{
						// A listed name that matches a property but has no matching column makes
						// the DataRow indexer throw ArgumentException.
						if (dr[obj.ToString()] != DBNull.Value)
						{
							info.SetValue(admin, dr[obj.ToString()],null);
						}
					}
				}
			}

			// Always returns an instance and never skips a row, so the calling list grows by one
			// for each row.
			return admin;
		}

		#endregion 私有方法

	}
}
