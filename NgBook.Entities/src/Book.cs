/*
 * Holds one record with an ID, content, title, IP address, nickname, email, face, user photo,
 * create time, a state byte and an open flag, plus two extra values and three display strings
 * derived from state and the open flag. Static and instance methods run the fixed stored
 * procedures BooksInsert, BooksUpdate, BooksSelect and BooksDelete, or any named procedure or SQL
 * text, through SqlStoreHelper and SqlTextHelper. Read methods turn the result rows back into Book
 * objects through MakeBook (for a data reader) or MakeBookByDr (for a DataRow). Every operation
 * picks its connection the same way: a null connection string with a LocalTransaction uses that
 * transaction's connection and transaction. Otherwise the method opens and closes its own
 * connection, taken from the "NgBook" configuration entry when the string is null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Reflection; 

using QuareRel.DataHelper;
using QuareRel.Transaction;


namespace NgBook.Entities
{
    /// <summary>
    /// Book：实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public sealed class Book
    {
        #region Constructor		
        /// <summary>
        /// The read mappers build on this constructor, so every persisted field starts at its type
        /// default and replayContent starts as an empty string.
        /// </summary>
        public Book() { }
        public Book(string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
		{
			// iD is not a parameter here and stays 0; the insert calls never send iD, but Update
			// or Delete on such an object would send 0 as the ID.
			this.content = content;        
			this.title = title;       
			this.ipAddress = ipAddress;       
			this.nickName = nickName;       
			this.email = email;       
			this.face = face;       
			this.userPhoto = userPhoto;       
			this.createTime = createTime;       
			this.state = state;       
			this.isOpen = isOpen;        		
		}      
        public Book(Int32 iD, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // Sets the same fields as the insert constructor plus iD, so an object built here can
            // go straight to Update or Delete.
            this.iD = iD;
            this.content = content;
            this.title = title;
            this.ipAddress = ipAddress;
            this.nickName = nickName;
            this.email = email;
            this.face = face;
            this.userPhoto = userPhoto;
            this.createTime = createTime;
            this.state = state;
            this.isOpen = isOpen;
        }	
        #endregion

        #region Private Field
        /// <summary>
        /// The persisted columns are listed in the same order everywhere in this class: ID,
        /// Content, Title, IpAddress, NickName, Email, Face, UserPhoto, CreateTime, State, IsOpen.
        /// </summary>
        private System.Int32 iD;        
        private System.String content;        
        private System.String title;        
        private System.String ipAddress;        
        private System.String nickName;        
        private System.String email;        
        private System.String face;        
        private System.String userPhoto;        
        private System.DateTime createTime;        
        /// <summary>
        /// StateText reads only the value 1 as normal; every other byte counts as pinned.
        /// </summary>
        private System.Byte state;        
        /// <summary>
        /// Drives both HidText and SpecialClass.
        /// </summary>
        private System.Boolean isOpen;        
        #endregion

        #region --新加属性---
        /// <summary>
        /// Not sent by any insert or update call here and not read by the fixed mappers; it is
        /// filled only when an ExAttr read names it in valueAttributes, and it starts as an empty
        /// string rather than null.
        /// </summary>
        private string replayContent=string.Empty;
        /// <summary>
        /// 店主回复
        /// </summary>
        public string ReplayContent
        {
            get
            {
                return replayContent;
            }
            set
            {
                replayContent = value;
            }
        }

        /// <summary>
        /// Like replayContent, set only through the reflection path of an ExAttr read, which needs
        /// the column value to be an Int32 for SetValue to accept it.
        /// </summary>
        private int friendCount=0;
        /// <summary>
        /// 店主的朋友数
        /// </summary>
        public int FriendCount
        {
            get
            {
                return friendCount;
            }
            set
            {
                friendCount = value;
            }
        }

        /// <summary>
        /// 读取隐藏或显示文本
        /// </summary>
        public string HidText
        {
            get
            {
                // An open record returns "隐藏" (hide) and a closed one "显示" (show).
                if (isOpen)
                {
                    return "隐藏";
                }
                else
                {
                    return "显示";
                }
            }
        }
        /// <summary>
        /// 读取状态的文本
        /// </summary>
        public string StateText
        {
            get
            { 
                // Exactly 1 gives "普通" (normal); any other value, such as 0 or 2, falls through to
                // "置顶" (pinned).
                if (state == 1)
                {
                    return "普通";
                }
                else
                {
                    return "置顶";
                }
            }
        }

        /// <summary>
        /// 获取隐藏类属性
        /// </summary>
        public string SpecialClass
        {
            get
            {
                // Open records give an empty string and closed ones "hidclass", so the value can
                // be used without a further check.
                if (isOpen)
                {
                    return "";
                }
                else
                {
                    return "hidclass";
                }
            }
        }
        #endregion

        #region --属性Property---
        /// <summary>
        /// 留言ID
        /// </summary>
        public System.Int32 ID
		{
		   // The instance Update and Delete read the backing field iD directly; the insert paths
		   // never read it.
		   get{return iD;}
		   set{iD = value;}
		}

		/// <summary>
		/// 留言内容
		/// </summary>
		public System.String Content
		{
		   get{return content;}
		   set{content = value;}
		}

		/// <summary>
		/// 留言标题
		/// </summary>
		public System.String Title
		{
		   get{return title;}
		   set{title = value;}
		}

		/// <summary>
		/// IP地址
		/// </summary>
		public System.String IpAddress
		{
		   get{return ipAddress;}
		   set{ipAddress = value;}
		}

        /// <summary>
        /// 昵称
        /// </summary>
        public System.String NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }

		/// <summary>
		/// 电子邮件
		/// </summary>
		public System.String Email
		{
		   get{return email;}
		   set{email = value;}
		}

		/// <summary>
		/// 表情图标
		/// </summary>
		public System.String Face
		{
		   get{return face;}
		   set{face = value;}
		}

		/// <summary>
		/// 个性肖像
		/// </summary>
		public System.String UserPhoto
		{
		   get{return userPhoto;}
		   set{userPhoto = value;}
		}

		/// <summary>
		/// 发表时间
		/// </summary>
		public System.DateTime CreateTime
		{
		   get{return createTime;}
		   set{createTime = value;}
		}

		/// <summary>
		/// 状态
		/// </summary>
		public System.Byte State
		{
		   get{return state;}
		   // No range check is made; any byte is kept and sent as is by Update.
		   set{state = value;}
		}

		/// <summary>
		/// 是否显示
		/// </summary>
		public System.Boolean IsOpen
		{
		   get{return isOpen;}
		   set{isOpen = value;}
		}
		#endregion 
       
        #region --泛型API：(insert/update/getListByProc/../delete)---
        /// <summary>
        /// 插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public object ObjInsert(string connectionString)
        {
            // Passes a null transaction, so the main overload opens its own connection from this
            // string, or from the NgBook entry if the string is null.
            return ObjInsert(connectionString, null);
        }
        /// <summary>
        /// 带事物插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public object ObjInsert(LocalTransaction lt)
        {
            // Passes a null string so the transaction branch is taken; if lt is also null the call
            // falls back to the configured NgBook connection.
            return ObjInsert(null, lt);
        }
        /// <summary>
        /// 插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public object ObjInsert(string connectionString, LocalTransaction lt)
        {
            // The transaction branch runs only when the string is null; when both are given, the
            // string wins and the insert runs outside lt on a new connection.
            if (connectionString == null && lt != null)
            {
                // lt owns this connection and transaction; this method neither closes them nor
                // commits, so committing or rolling back is left to the caller.
                return SqlStoreHelper.ExecuteScalar("BooksInsert", lt.Connection, lt.Transaction, content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }			
			if (connectionString == null)
            {
                // ConnectionStrings returns null for an unknown name, so a missing NgBook entry
                // ends in a NullReferenceException on this line.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			// The using block closes the connection even if ExecuteScalar throws; the scalar is
			// returned as an object, unconverted.
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Sends every persisted field except iD, in declaration order, so the caller
                // decides how to read the returned value.
                return SqlStoreHelper.ExecuteScalar("BooksInsert", conn, content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }
        }
        /// <summary>
        /// 插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object Insert(string connectionString, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // Static form of ObjInsert that takes the values as arguments, so no Book object is
            // needed.
            return Insert(connectionString, null, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);
        }		
        /// <summary>
        /// 带事物插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object Insert(LocalTransaction lt, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // A null string sends the insert into lt, or into the configured connection if lt is
            // also null.
            return Insert(null, lt, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);				
        }
        /// <summary>
        /// 插入记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object Insert(string connectionString, LocalTransaction lt, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {		
			//如果连接字符串为空，且存在传入的事物对象lt，为了避免影响生成代码自动的连接字符串不为空；
			if (connectionString == null && lt != null)
            {
                // Same call as the transaction branch of ObjInsert, with argument values in place
                // of fields.
                return SqlStoreHelper.ExecuteScalar("BooksInsert", lt.Connection, lt.Transaction, content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }			
			//如果连接字符串为空，但是事务对象为空时
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here, as in ObjInsert.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection is opened just before the call and closed when the using block
                // ends, after the scalar is returned.
                return SqlStoreHelper.ExecuteScalar("BooksInsert", conn, content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }
        }
        
        /// <summary>
        /// 更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Update(string connectionString)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            this.Update(connectionString, null);
        }
        /// <summary>
        /// 带事物更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Update(LocalTransaction lt)
        {
            // A null string sends the update into lt, or into the configured connection when lt is
            // null.
            this.Update(null, lt);
        }
        /// <summary>
        /// 更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Update(string connectionString, LocalTransaction lt)
        {
            if (connectionString == null && lt != null)
            {
                // Passes iD first, followed by the same ten fields the insert sends; which row
                // changes is decided only by this object's iD.
                SqlStoreHelper.ExecuteNonQuery("BooksUpdate", lt.Connection, lt.Transaction, iD,content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
                // Returning here keeps the code below from opening a second connection and running
                // the same update outside the transaction.
                return;
            }			
			if (connectionString == null)
            {
                // Reached with lt null, or with lt ignored because a string was given.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Returns nothing, so a call for an iD with no matching row gives no sign that
                // nothing changed.
                SqlStoreHelper.ExecuteNonQuery("BooksUpdate", conn, iD,content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }
        }
        /// <summary>
        /// 更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Update(string connectionString, int iD, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // Static form of Update that takes iD and the field values as arguments.
            Update(connectionString, null, iD, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);
        }		
        /// <summary>
        /// 带事物更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Update(LocalTransaction lt, int iD, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
            // A null string routes the update to lt, or to the configured connection when lt is
            // null.
            Update(null, lt, iD, content, title, ipAddress, nickName, email, face, userPhoto, createTime, state, isOpen);				
        }
        /// <summary>
        /// 更新记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Update(string connectionString, LocalTransaction lt, int iD, string content, string title, string ipAddress, string nickName, string email, string face, string userPhoto, DateTime createTime, byte state, bool isOpen)
        {
			//如果连接字符串为空，且存在传入的事物对象lt，为了避免影响生成代码自动的连接字符串不为空；
            if (connectionString == null && lt != null)
            {
                // Same argument order as the instance Update: iD, then the ten persisted fields.
                SqlStoreHelper.ExecuteNonQuery("BooksUpdate", lt.Connection, lt.Transaction, iD,content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
                // Prevents the same update from running again on a fresh connection below.
                return;
            }			
			//如果连接字符串为空，但是事务对象为空时
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection is closed by the using block whether or not the procedure throws.
                SqlStoreHelper.ExecuteNonQuery("BooksUpdate", conn, iD,content,title,ipAddress,nickName,email,face,userPhoto,createTime,state,isOpen);
            }
        }
		/// <summary>
        /// 获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcName(string connectionString, string procName, params object[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return GetListsByProcName(connectionString, procName, null, values);
        }
        /// <summary>
        /// 带事物操作，获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcName(LocalTransaction lt, string procName, params object[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetListsByProcName(null, procName, lt, values);
        }
        /// <summary>
        /// 获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
        {
            // Starts empty, so the caller gets an empty list, never null, when there is no table
            // or no row.
            List<Book> bookList = new List<Book>();
            if (connectionString == null && lt != null)
            {
                // values are passed on unchanged as the procedure's arguments, on lt's connection
                // and transaction.
                DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, lt.Connection, lt.Transaction, values);
                // Only the first table is read; any further result sets from the procedure are
                // ignored.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // MakeBookByDr reads all eleven persisted column names, so the procedure's
                        // first result set must contain each of them; a missing column throws.
                        bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i]));
                    }
                }
                ds = null;
            }
            else
            {
                if (connectionString == null)
                {
                    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
                }
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // The DataSet is filled while the connection is open; its rows stay readable
                    // after the using block closes the connection.
                    DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, conn, values);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Rows are added in the order the procedure returns them.
                            bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i]));
                        }
                    }
                    ds = null;
                }
            }
            // Holds one Book per row of the first table, or none.
            return bookList;
        }
		/// <summary>
        /// 扩展属性获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
        {
            // Same as GetListsByProcName, except that each row also gets the columns named in
            // valueAttributes copied onto properties of the same name.
            return GetListsByProcNameExAttr(connectionString, procName, null, valueAttributes, values);
        }
        /// <summary>
        /// 带事物操作，扩展属性获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetListsByProcNameExAttr(null, procName, lt, valueAttributes, values);
        }
        /// <summary>
        /// 扩展属性获得 List`Book` 列表：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
        {
            // Empty unless the first table has rows, as in GetListsByProcName.
            List<Book> bookList = new List<Book>();
            if (connectionString == null && lt != null)
            {
                // values go to the procedure; valueAttributes is never sent to the database and is
                // only used for mapping.
                DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, lt.Connection, lt.Transaction, values);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // valueAttributes is reused for every row; if it is null, the mapper
                        // throws when it reads its Length.
                        bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i], valueAttributes));
                    }
                }
                ds = null;
            }
            else
            {
                if (connectionString == null)
                {
                    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
                }
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // Same procedure call as the transaction branch, on a connection this method
                    // owns.
                    DataSet ds = SqlStoreHelper.ExecuteDataSet(procName, conn, values);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Each row needs the eleven persisted columns plus every column named
                            // in valueAttributes that matches a property.
                            bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i], valueAttributes));
                        }
                    }
                    ds = null;
                }
            }
            // Empty when the procedure returns no rows.
            return bookList;
        }
		
		/// <summary>
        /// 用法过程获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectByProcName(string connectionString, string procName, params object[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return GetOneObjectByProcName(connectionString, procName, null, values);
        }
        /// <summary>
        /// 带事物操作，用法过程获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectByProcName(LocalTransaction lt, string procName, params object[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetOneObjectByProcName(null, procName, lt, values);
        }
        /// <summary>
        /// 用法过程获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectByProcName(string connectionString, string procName, LocalTransaction lt, params object[] values)
        {
            // Builds the whole list and keeps the first row; if three rows come back, all three
            // are mapped and two are discarded.
            List<Book> bookList = GetListsByProcName(connectionString, procName, lt, values);
            // No rows gives null, so callers must check the result before using it.
            if (bookList != null && bookList.Count > 0)
            {
                return bookList[0];
            }
            return null;
        }


        /// <summary>
        /// 用法过程获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectByProcNameExAttr(string connectionString, string procName, object[] valueAttributes, params object[] values)
        {
            // Single-object form of GetListsByProcNameExAttr.
            return GetOneObjectByProcNameExAttr(connectionString, procName, null, valueAttributes, values);
        }
        /// <summary>
        /// 带事物操作，用法过程获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectByProcNameExAttr(LocalTransaction lt, string procName, object[] valueAttributes, params object[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetOneObjectByProcNameExAttr(null, procName, lt, valueAttributes, values);
        }
        /// <summary>
        /// 用法过程获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
        /// </summary> 
        public static Book GetOneObjectByProcNameExAttr(string connectionString, string procName, LocalTransaction lt, object[] valueAttributes, params object[] values)
        {
            // As in GetOneObjectByProcName, every row is mapped, including the ExAttr columns,
            // before the first is kept.
            List<Book> bookList =  GetListsByProcNameExAttr(connectionString, procName, lt, valueAttributes, values);
            if (bookList != null && bookList.Count > 0)
            {
                return bookList[0];
            }
            // Returned when the procedure yields no rows.
            return null;
        }
        /// <summary>
        /// 执行存储过程，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteProcNonQuery(string connectionString, string procName, params object[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            ExecuteProcNonQuery(connectionString, procName, null, values);
        }
        /// <summary>
        /// 带事物操作执行存储过程，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteProcNonQuery(LocalTransaction lt, string procName, params object[] values)
        {
            // A null string routes the call into lt, or to the configured connection when lt is
            // null.
            ExecuteProcNonQuery(null, procName, lt, values);
        }
        /// <summary>
        /// 执行存储过程，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteProcNonQuery(string connectionString, string procName, LocalTransaction lt, params object[] values)
        {
            if (connectionString == null && lt != null)
            {
                // Runs any named procedure with values as its arguments; nothing is returned, so
                // an affected-row count is not available here.
                SqlStoreHelper.ExecuteNonQuery(procName, lt.Connection, lt.Transaction, values);
                // Stops the procedure from running a second time on a new connection below.
                return;
            }
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection is closed by the using block even if the procedure throws.
                SqlStoreHelper.ExecuteNonQuery(procName, conn, values);
            }
        }
        /// <summary>
        /// 执行存储过程，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteProcScalar(string connectionString, string procName, params object[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return ExecuteProcScalar(connectionString, procName, null, values);
        }
        /// <summary>
        /// 带事物操作，执行存储过程，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteProcScalar(LocalTransaction lt, string procName, params object[] values)
        {
            // A null string routes the call into lt, or to the configured connection when lt is
            // null.
            return ExecuteProcScalar(null, procName, lt, values);
        }
        /// <summary>
        /// 执行存储过程，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteProcScalar(string connectionString, string procName, LocalTransaction lt, params object[] values)
        {
            if (connectionString == null && lt != null)
            {
                // Returns whatever the helper gives back as an object; converting it is left to
                // the caller.
                return SqlStoreHelper.ExecuteScalar(procName, lt.Connection, lt.Transaction, values);
            }
			if (connectionString == null)
            {
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The value is returned before the using block closes the connection.
                return SqlStoreHelper.ExecuteScalar(procName, conn, values);
            }
        }
        
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book Select(string connectionString, int iD)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return Select(connectionString, null, iD);
        }
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book Select(LocalTransaction lt, int iD)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return Select(null, lt, iD);
        }
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book Select(string connectionString, LocalTransaction lt, int iD)
        {
            // Declared before both branches; each branch wraps it in using right after assigning
            // it, so the reader is disposed whichever path runs.
            SqlDataReader dataReader;			
			if (connectionString == null && lt != null)
            {
                // The reader uses lt's connection; disposing it before returning leaves that
                // connection free for the caller's next command.
                dataReader = SqlStoreHelper.ExecuteReader("BooksSelect", lt.Connection, lt.Transaction, iD);            
                using (dataReader)
                {
                    // Only the first row is read; any further rows for this iD are ignored.
                    if (dataReader.Read())
                    {
                        // Uses the SqlDataReader overload, which reads the eleven persisted
                        // columns straight from the current row.
                        return MakeBook(dataReader);
                    }
                    else
                    {
                        // An iD with no row gives null rather than an exception.
                        return null;
                    }
                }
            }
			//如果连接字符串为空，但是事务对象为空时
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }			
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Two using blocks nest here, so the reader closes first and then the connection.
                dataReader = SqlStoreHelper.ExecuteReader("BooksSelect", conn, iD);                
                using (dataReader)
                {
                    if (dataReader.Read())
                    {
                        // The Book is fully built from the reader before either using block
                        // disposes anything.
                        return MakeBook(dataReader);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsBySqlText(string connectionString, string sqlText, SqlParameter[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return GetListsBySqlText(connectionString, sqlText, null, values);
        }
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetListsBySqlText(null, sqlText, lt, values);
        }
        /// <summary>
        /// 单表记录详细信息查询：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static List<Book> GetListsBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
        {
            // Same flow as GetListsByProcName, but runs sqlText through SqlTextHelper with an
            // array of SqlParameter instead of a params object array.
            List<Book> bookList = new List<Book>();
            if (connectionString == null && lt != null)
            {
                // The SQL text must select all eleven persisted columns by name, since
                // MakeBookByDr reads each one.
                DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, lt.Connection, lt.Transaction, values);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i]));
                    }
                }
                // Reached with an empty list if the first table has no rows.
                ds = null;
            }
            else
            {
                if (connectionString == null)
                {
                    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
                }
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // Filled while the connection is open; the DataSet can still be read after it
                    // closes.
                    DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, conn, values);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i]));
                        }
                    }
                    ds = null;
                }
            }
            // Never null; empty when the query returns no rows.
            return bookList;
        }
		/// <summary>
		/// 单表记录详细信息查询(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
        public static List<Book> GetListsBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
        {
            // SQL text form of GetListsByProcNameExAttr.
            return GetListsBySqlTextExAttr(connectionString, sqlText, null, valueAttributes, values);
        }
		/// <summary>
		/// 单表记录详细信息查询(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
        public static List<Book> GetListsBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetListsBySqlTextExAttr(null, sqlText, lt, valueAttributes, values);
        }
		/// <summary>
		/// 单表记录详细信息查询(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
        public static List<Book> GetListsBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
        {
            // Empty unless the first table has rows.
            List<Book> bookList = new List<Book>();
            if (connectionString == null && lt != null)
            {
                // Only values reach the database; valueAttributes just picks which extra columns
                // are copied onto properties.
                DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, lt.Connection, lt.Transaction, values);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // The query must return each column named in valueAttributes that matches
                        // a property, or the mapper throws.
                        bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i], valueAttributes));
                    }
                }
                ds = null;
            }
            else
            {
                if (connectionString == null)
                {
                    connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
                }
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    // Same SQL call as the transaction branch, on a connection this method owns.
                    DataSet ds = SqlTextHelper.ExecuteDataSet(sqlText, conn, values);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            bookList.Add(MakeBookByDr(ds.Tables[0].Rows[i], valueAttributes));
                        }
                    }
                    ds = null;
                }
            }
            // Holds one Book per row of the first table.
            return bookList;
        }        
        /// <summary>
        /// 执行SQL语句，返回获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectBySqlText(string connectionString, string sqlText, SqlParameter[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return GetOneObjectBySqlText(connectionString, sqlText, null, values);
        }
        /// <summary>
        /// 带事物，执行SQL语句，返回获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectBySqlText(LocalTransaction lt, string sqlText, SqlParameter[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetOneObjectBySqlText(null, sqlText, lt, values);
        }
        /// <summary>
        /// 执行SQL语句，返回获得单个实体对象：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static Book GetOneObjectBySqlText(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
        {
            // Maps every returned row and keeps the first; add a row limit to the SQL text if only
            // one is needed.
            List<Book> bookList = GetListsBySqlText(connectionString, sqlText, lt, values);
            if (bookList != null && bookList.Count > 0)
            {
                return bookList[0];
            }
            // No rows gives null.
            return null;
        }
		/// <summary>
		/// 执行SQL语句，返回获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
	    public static Book GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, object[] valueAttributes, SqlParameter[] values)
        {
            // Single-object form of GetListsBySqlTextExAttr.
            return GetOneObjectBySqlTextExAttr(connectionString, sqlText, null, valueAttributes, values);
        }
		/// <summary>
		/// 带事物，执行SQL语句，返回获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
	    public static Book GetOneObjectBySqlTextExAttr(LocalTransaction lt, string sqlText, object[] valueAttributes, SqlParameter[] values)
        {
            // A null string routes the query into lt, or to the configured connection when lt is
            // null.
            return GetOneObjectBySqlTextExAttr(null, sqlText, lt, valueAttributes, values);
        }
		/// <summary>
		/// 执行SQL语句，返回获得单个实体对象(扩展属性)：使用传统ADO.NET数据库操作方法
		/// </summary>
	    public static Book GetOneObjectBySqlTextExAttr(string connectionString, string sqlText, LocalTransaction lt, object[] valueAttributes, SqlParameter[] values)
        {
            // Every row, extra columns included, is mapped before the first is kept.
            List<Book> bookList = GetListsBySqlTextExAttr(connectionString, sqlText, lt, valueAttributes, values);
            if (bookList != null && bookList.Count > 0)
            {
                return bookList[0];
            }
            // Returned when the query yields no rows.
            return null;
        }
        /// <summary>
        /// 执行SQL语句，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteSqlTextNonQuery(string connectionString, string sqlText, SqlParameter[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            ExecuteSqlTextNonQuery(connectionString, sqlText, null, values);
        }
        /// <summary>
        /// 带事物，执行SQL语句，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteSqlTextNonQuery(LocalTransaction lt, string sqlText, SqlParameter[] values)
        {
            // A null string routes the statement into lt, or to the configured connection when lt
            // is null.
            ExecuteSqlTextNonQuery(null, sqlText, lt, values);
        }
        /// <summary>
        /// 执行SQL语句，无返回值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void ExecuteSqlTextNonQuery(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
        {
			if (connectionString == null && lt != null)
            {
                // Runs the statement inside lt; commit or rollback stays with the caller.
                SqlTextHelper.ExecuteNonQuery(sqlText, lt.Connection, lt.Transaction, values);
                // Stops the statement from running again on a new connection below.
                return;
            }			
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection closes when the using block ends, whether the statement succeeds
                // or throws.
                SqlTextHelper.ExecuteNonQuery(sqlText, conn, values);
            }
        }
        /// <summary>
        /// 执行SQL语句，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteSqlTextScalar(string connectionString, string sqlText, SqlParameter[] values)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            return ExecuteSqlTextScalar(connectionString, sqlText, null, values);
        }
        /// <summary>
        /// 带事物，执行SQL语句，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteSqlTextScalar(LocalTransaction lt, string sqlText, SqlParameter[] values)
        {
            // A null string routes the statement into lt, or to the configured connection when lt
            // is null.
            return ExecuteSqlTextScalar(null, sqlText, lt, values);
        }
        /// <summary>
        /// 执行SQL语句，返回单个值，使用传统ADO.NET数据库操作方法
        /// </summary>
        public static object ExecuteSqlTextScalar(string connectionString, string sqlText, LocalTransaction lt, SqlParameter[] values)
        {
            if (connectionString == null && lt != null)
            {
                // Returns the helper's result as an object, unconverted.
                return SqlTextHelper.ExecuteScalar(sqlText, lt.Connection, lt.Transaction, values);
            }
			if (connectionString == null)
            {
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The value is returned before the connection is closed.
                return SqlTextHelper.ExecuteScalar(sqlText, conn, values);
            }
        }
        
        /// <summary>
        /// 删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Delete(string connectionString)
        {
            // A null transaction makes the main overload use this string or the NgBook entry.
            this.Delete(connectionString, null);
        }
        /// <summary>
        /// 带事物删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Delete(LocalTransaction lt)
        {
            // A null string routes the delete into lt, or to the configured connection when lt is
            // null.
            this.Delete(null, lt);
        }
        /// <summary>
        /// 删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public void Delete(string connectionString, LocalTransaction lt)
        {
            if (connectionString == null && lt != null)
            {
                // Only iD is sent, so the row removed is the one matching this object's iD; the
                // other fields play no part.
                SqlStoreHelper.ExecuteNonQuery("BooksDelete", lt.Connection, lt.Transaction, iD);
                // Stops the delete from running a second time outside the transaction.
                return;
            }			
			if (connectionString == null)
            {
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection closes when the using block ends, even if the procedure throws.
                SqlStoreHelper.ExecuteNonQuery("BooksDelete", conn, iD);
            }
        }
        /// <summary>
        /// 删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Delete(string connectionString, int iD)
        {
            // Static form that deletes by ID without building a Book.
            Delete(connectionString, null, iD);
        }		
        /// <summary>
        /// 带事物删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Delete(LocalTransaction lt, int iD)
        {
            // A null string routes the delete into lt, or to the configured connection when lt is
            // null.
            Delete(null, lt, iD);				
        }
        /// <summary>
        /// 删除记录：使用传统ADO.NET数据库操作方法
        /// </summary>
        public static void Delete(string connectionString, LocalTransaction lt, int iD)
        {
			//如果连接字符串为空，且存在传入的事物对象lt，为了避免影响生成代码自动的连接字符串不为空；
            if (connectionString == null && lt != null)
            {
                // Same procedure and single argument as the instance Delete.
                SqlStoreHelper.ExecuteNonQuery("BooksDelete", lt.Connection, lt.Transaction, iD);
                // Stops a second delete on a new connection below.
                return;
            }			
			//如果连接字符串为空，但是事务对象为空时
			if (connectionString == null)
            {
                // A missing NgBook entry throws a NullReferenceException here.
                connectionString = ConfigurationManager.ConnectionStrings["NgBook"].ConnectionString;
            }
			using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Returns nothing, so deleting an ID with no row gives no sign that nothing was
                // removed.
                SqlStoreHelper.ExecuteNonQuery("BooksDelete", conn, iD);
            }
        }
        #endregion
		
        #region --获得实体类(dataReader/objects/dr/dataSet)---
        /// <summary>
        /// 把数据行映射到实体类
        /// </summary>
		internal static Book MakeBook(SqlDataReader dataReader)
		{
			// Built from the empty constructor, so a DBNull column leaves its property at the
			// default: null for strings, 0 for ID and State, DateTime.MinValue for CreateTime,
			// false for IsOpen.
			Book result = new Book();					
            
			// Each column is looked up by name, so the row must contain it even when its value is
			// null; the reader throws for an absent name.
			if (dataReader["ID"] != DBNull.Value)
			{
			    // The cast unboxes, so the column must come back as an int; a bigint or decimal
			    // value throws InvalidCastException.
			    result.ID = (System.Int32)dataReader["ID"];
			}
			if (dataReader["Content"] != DBNull.Value)
			{
			    result.Content = (System.String)dataReader["Content"];
			}
			if (dataReader["Title"] != DBNull.Value)
			{
			    result.Title = (System.String)dataReader["Title"];
			}
			if (dataReader["IpAddress"] != DBNull.Value)
			{
			    result.IpAddress = (System.String)dataReader["IpAddress"];
			}
			if (dataReader["NickName"] != DBNull.Value)
			{
			    result.NickName = (System.String)dataReader["NickName"];
			}
			if (dataReader["Email"] != DBNull.Value)
			{
			    result.Email = (System.String)dataReader["Email"];
			}
			if (dataReader["Face"] != DBNull.Value)
			{
			    result.Face = (System.String)dataReader["Face"];
			}
			if (dataReader["UserPhoto"] != DBNull.Value)
			{
			    result.UserPhoto = (System.String)dataReader["UserPhoto"];
			}
			if (dataReader["CreateTime"] != DBNull.Value)
			{
			    // The column must hold a date and time value; a string column would fail the cast.
			    result.CreateTime = (System.DateTime)dataReader["CreateTime"];
			}
			if (dataReader["State"] != DBNull.Value)
			{
			    // Needs a tinyint column to unbox as Byte; a smallint or int column throws.
			    result.State = (System.Byte)dataReader["State"];
			}
			if (dataReader["IsOpen"] != DBNull.Value)
			{
			    // Needs a bit column to unbox as Boolean.
			    result.IsOpen = (System.Boolean)dataReader["IsOpen"];
			}
			return result;		
		}

        /// <summary>
        /// 把数据行映射到实体类(扩展属性)
        /// </summary>
		internal static Book MakeBook(SqlDataReader dataReader, object[] objects)
        {
            // The fixed columns are mapped first, so naming a persisted property such as "Title"
            // in objects just sets it again from the same column.
            Book result = MakeBook(dataReader);
            Type type = result.GetType();//获得类型
            PropertyInfo pInfo;//获得字段信息
            object obj;//映射扩展属性
            // GetProperties returns the public properties, so an entry can reach ReplayContent,
            // FriendCount, the persisted properties or the read-only display ones.
            PropertyInfo[] pInfos = type.GetProperties();
            for (int i = 0; i < pInfos.Length; i++)
            {
                pInfo = pInfos[i];
                // Each property is compared with each entry; entries that match no property are
                // skipped without reading the row, and a duplicate entry sets the same value
                // twice.
                for (int j = 0; j < objects.Length; j++)
                {
                    obj = objects[j];
                    // The match is exact and case-sensitive on ToString(): "FriendCount" matches,
                    // "friendcount" does not, and a null entry throws a NullReferenceException.
                    if (pInfo.Name == obj.ToString())
                    {
                        // A DBNull value leaves the property unchanged, so ReplayContent stays an
                        // empty string and FriendCount stays 0.
                        if (dataReader[obj.ToString()] != DBNull.Value)
                        {
                            // SetValue does not convert: naming HidText, StateText or SpecialClass
                            // throws because they have no setter, and a bigint FriendCount column
                            // throws because a long is not an int.
                            pInfo.SetValue(result, dataReader[obj.ToString()], null);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 把数据行映射到实体类
        /// </summary>
		internal static Book MakeBookByDr(DataRow dr)
		{
			// Same field-by-field mapping as the reader version, but over a DataRow from a filled
			// DataSet; the list and single-object read methods use this overload.
			Book result = new Book();			
            
			// The DataRow indexer throws for a column name the table lacks, so the result set must
			// contain all eleven names.
			if (dr["ID"] != DBNull.Value)
			{
			    // Unboxing cast: an int column is needed, exactly as in MakeBook.
			    result.ID = (System.Int32)dr["ID"];
			}
			if (dr["Content"] != DBNull.Value)
			{
			    result.Content = (System.String)dr["Content"];
			}
			if (dr["Title"] != DBNull.Value)
			{
			    result.Title = (System.String)dr["Title"];
			}
			if (dr["IpAddress"] != DBNull.Value)
			{
			    result.IpAddress = (System.String)dr["IpAddress"];
			}
			if (dr["NickName"] != DBNull.Value)
			{
			    result.NickName = (System.String)dr["NickName"];
			}
			if (dr["Email"] != DBNull.Value)
			{
			    result.Email = (System.String)dr["Email"];
			}
			if (dr["Face"] != DBNull.Value)
			{
			    result.Face = (System.String)dr["Face"];
			}
			if (dr["UserPhoto"] != DBNull.Value)
			{
			    result.UserPhoto = (System.String)dr["UserPhoto"];
			}
			if (dr["CreateTime"] != DBNull.Value)
			{
			    result.CreateTime = (System.DateTime)dr["CreateTime"];
			}
			if (dr["State"] != DBNull.Value)
			{
			    // Needs a tinyint column; any wider integer type fails the cast.
			    result.State = (System.Byte)dr["State"];
			}
			if (dr["IsOpen"] != DBNull.Value)
			{
			    // Needs a bit column to unbox as Boolean.
			    result.IsOpen = (System.Boolean)dr["IsOpen"];
			}
			return result;			
		}

        /// <summary>
        /// 把数据行映射到实体类(扩展属性)
        /// </summary>
		internal static Book MakeBookByDr(DataRow dr, object[] objects)
        {
            // Mirrors the reader overload: the fixed columns are mapped first, then the named
            // entries are copied by reflection, so objects { "FriendCount" } with a row value of 5
            // gives FriendCount 5.
            Book result = MakeBookByDr(dr);
            Type type = result.GetType();//获得类型
            PropertyInfo pInfo;//获得字段信息
            object obj;//映射扩展属性
            PropertyInfo[] pInfos = type.GetProperties();
            for (int i = 0; i < pInfos.Length; i++)
            {
                pInfo = pInfos[i];
                for (int j = 0; j < objects.Length; j++)
                {
                    obj = objects[j];
                    // Exact, case-sensitive name match; entries matching no property leave the row
                    // unread for that name.
                    if (pInfo.Name == obj.ToString())
                    {
                        // The named column must exist in the row's table, or the DataRow indexer
                        // throws.
                        if (dr[obj.ToString()] != DBNull.Value)
                        {
                            // The value must already have the property's type, and the property
                            // must have a setter, or SetValue throws.
                            pInfo.SetValue(result, dr[obj.ToString()], null);
                        }
                    }
                }
            }
            return result;
        }

        #endregion
 
    }
}
