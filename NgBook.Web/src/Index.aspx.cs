/*
 * Shows one page of guestbook entries and offers AjaxPro methods that let a signed-in admin
 * delete, hide or pin an entry. Page_Load reads the page number and op from the query, switches
 * the listing flag when an admin is signed in, and passes the list, the paging values and the
 * login state to the index template. Each AJAX method checks login itself and answers with a
 * status word, a comma and a message for the client to split.
 */
using QuareRel.Common;
using QuareRel.Common.Net;
using QuareRel.Common.Utility;
using QuareRel.Transaction;
using NgBook.Entities;
using NgBook.Processes;
using System;
using System.Collections.Generic;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class Index : NgBookBasePage
	{

		private string modelFile = "index.html";

		private ApplicationParam ap = null;
		
		private TemplateManager tm = null;

		private BookProcess bp = new BookProcess();

		private ReplayProcess rp = new ReplayProcess();

		/// <summary>
		/// Passed to GetBooks as its check flag: 1 for visitors, set to 0 in Page_Load once an
		/// admin is signed in.
		/// </summary>
		private int BooksMustCheck = 1;

		private int pageSize = ApplicationConfiguration.GetSetting("PageSize", 10);

		protected void Page_Load(object sender, EventArgs e)
		{
			// The page query value is zero-based and GetBooks is given one more, so page=2 asks
			// for page 3.
			int currentPageIndex = NGRequest.GetInt("page", 0);
			string autojs = NGRequest.GetString("op");
			if (this.CheckAdminLogin())
			{
				this.BooksMustCheck = 0;
			}
			this.ap = new ApplicationParam(typeof(Index));
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);

			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			List<Book> books = this.bp.GetBooks(currentPageIndex + 1, this.pageSize, this.BooksMustCheck);
			this.tm.SetValue("appParam", this.ap);
			this.tm.SetValue("books", books);
			this.tm.SetValue("pagesize", this.pageSize);
			// The total count is taken from FriendCount on the first returned book; a null or
			// empty list gives 0.
			this.tm.SetValue("totalcount", (books != null && books.Count > 0) ? books[0].FriendCount : 0);
			this.tm.SetValue("currentpage", currentPageIndex);
			this.tm.SetValue("loginstate", this.CheckAdminLogin());
			this.tm.SetValue("autojs", autojs);
			Response.Write(this.tm.Process());
		}
		[AjaxPro.AjaxMethod]
		public string DeleteBookAndReplay(int bookID)
		{
			string message;
			if (!base.CheckAdminLogin())
			{
				message = "fase,您还没有登陆";
			}
			else
			{
				message = string.Empty;
				// The entry and its replies are deleted in one transaction, so if either delete
				// fails both are rolled back.
				using (LocalTransaction tran = new LocalTransaction(DBConfig.ConnNameForNgBook)) { 
				try
				{
					this.bp.Delete(tran, bookID);
					this.rp.DeleteReplayByBookID(tran, bookID);
					tran.Commit();
					message = "true,删除成功";
				}
				catch (Exception)
				{
					tran.Rollback();
					message = "false,删除失败";
				}
				finally
				{
					tran.Dispose();
				}
				}
			}
			return message;
		}
		[AjaxPro.AjaxMethod]
		public string HidBook(int bookid, bool openValue)
		{
			string message;
			if (!base.CheckAdminLogin())
			{
				message = "fase,您还没有登陆";
			}
			else
			{
				message = string.Empty;
				try
				{
					this.bp.HidBook(bookid, openValue);
					message = "true,操作成功";
				}
				catch (Exception)
				{
					message = "false,操作失败";
				}
			}
			return message;
		}
		[AjaxPro.AjaxMethod]
		public string TopBook(int bookid, int stateValue)
		{
			string message;
			if (!base.CheckAdminLogin())
			{
				message = "fase,您还没有登陆";
			}
			else
			{
				message = string.Empty;
				try
				{
					this.bp.TopBook(bookid, stateValue);
					message = "true,操作成功";
				}
				catch (Exception)
				{
					message = "false,操作失败";
				}
			}
			return message;
		}
	}
}
