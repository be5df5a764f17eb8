/*
 * Exercises the data layer on one page. It adds admin accounts through the entity and field
 * overloads of AdminProcess.Insert, then runs one transaction that commits an admin and a book
 * together and another that is made to fail and roll back. Finally it lists all admins and all
 * books. Each step catches and logs its own exception so that later steps still run, and the
 * messages and lists are passed to the Example template.
 */
using QuareRel.Common;
using QuareRel.Common.Log;
using QuareRel.Common.Security;
using QuareRel.Common.Utility;
using QuareRel.Transaction;
using NgBook.Entities;
using NgBook.Processes;
using System;
using System.Collections.Generic;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class Example : System.Web.UI.Page
	{
		private string modelFile = "Example.html";

		private AdminProcess adminProcess = new AdminProcess();

		private BookProcess bookProcess = new BookProcess();

		private ApplicationParam ap = null;

		private TemplateManager tm = null;

		/// <summary>
		/// The plain password for the added accounts, read from the AdminPassword setting with
		/// "admin" passed as the fallback; only its EnMD5 hash is stored.
		/// </summary>
		private string adminPassword = ApplicationConfiguration.GetSetting("AdminPassword", "admin");

		protected void Page_Load(object sender, EventArgs e)
		{
			this.ap = new ApplicationParam(typeof(Example));
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);
			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			Admin admin = new Admin();
			admin.ThemeForld = "0";
			admin.UserName = "ngadmin";
			admin.UserPassword = MD5.EnMD5(this.adminPassword);
			try
			{
				// Insert's return value is taken as the new row's ID. On failure the ID is set to
				// 0, so the success message below is skipped and the failure message stays.
				admin.ID = Convert.ToInt32(this.adminProcess.Insert(admin));
			}
			catch (Exception ex)
			{
				admin.ID = 0;
				this.tm.SetValue("operMess1", "插入失败" + ex.Message);
				ApplicationLog.WriteLine(ex.Message);
			}
			if (admin.ID > 0)
			{
				this.tm.SetValue("operMess1", "插入成功=新产生的Id是=" + admin.ID.ToString());
			}
			int id = 0;
			try
			{
				id = Convert.ToInt32(this.adminProcess.Insert("ngadmin", MD5.EnMD5(this.adminPassword), "0"));
			}
			catch (Exception ex)
			{
				ApplicationLog.WriteLine(ex.Message);
				this.tm.SetValue("operMess2", "插入失败" + ex.Message);
			}
			if (id > 0)
			{
				this.tm.SetValue("operMess2", "插入成功=新产生的Id是=" + id.ToString());
			}
			// Both inserts use tran, so Commit writes the admin and the book together and Rollback
			// discards both.
			LocalTransaction tran = new LocalTransaction(DBConfig.ConnNameForNgBook);
			try
			{
				this.adminProcess.Insert(tran, "admin", MD5.EnMD5(this.adminPassword), "0");
				this.bookProcess.Insert(tran, "gg", "12121212", "122121", "221121", "121212", "121221", "ddd", DateTime.Now, 1, false);
				tran.Commit();
			}
			catch (Exception ex)
			{
				tran.Rollback();
				ApplicationLog.WriteLine(ex.Message);
			}
			finally
			{
				tran.Dispose();
			}
			tran = new LocalTransaction(DBConfig.ConnNameForNgBook);
			try
			{
				this.adminProcess.Insert(tran, "admin", MD5.EnMD5(this.adminPassword), "0");
				this.bookProcess.Insert(tran, "gg", "12121212", "122121", "221121", "121212", "ddd", "121221", DateTime.Now, 1, false);
				// This thrown exception always sends control to the rollback, so neither row from
				// this transaction is kept.
				throw new Exception("添加了一个错误");
			}
			catch (Exception ex)
			{
				tran.Rollback();
				ApplicationLog.WriteLine(ex.Message);
			}
			finally
			{
				tran.Dispose();
			}
			List<Admin> admins = null;
			try
			{
				admins = this.adminProcess.SelectAll();
			}
			catch (Exception ex)
			{
				ApplicationLog.WriteLine(ex.Message);
			}
			List<Book> books = null;
			try
			{
				books = this.bookProcess.SelectAll();
			}
			catch (Exception ex)
			{
				ApplicationLog.WriteLine(ex.Message);
			}
			this.tm.SetValue("appParam", this.ap);
			this.tm.SetValue("admins", admins);
			this.tm.SetValue("books", books);
			Response.Write(this.tm.Process());
		}
		/// <summary>
		/// Exposed to the browser through AjaxPro; it returns a fixed message.
		/// </summary>
		[AjaxPro.AjaxMethod]
		public string Test()
		{
			return "测试成功";
		}
	}
}
