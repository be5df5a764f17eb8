/*
 * Admin reply page for one guestbook entry. Page_Load sends visitors who are not signed in to the
 * login prompt and otherwise renders the Replay template with the bid query value. ReplayBook,
 * called through AjaxPro, saves the reply text.
 */
using QuareRel.Common;
using QuareRel.Common.Net;
using QuareRel.Common.Utility;
using NgBook.Entities;
using NgBook.Processes;
using System;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class Replay : NgBookBasePage
	{
		private string modelFile = "Replay.html";

		private ApplicationParam ap = null;

		private ReplayProcess rp = new ReplayProcess();

		private TemplateManager tm = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			this.ap = new ApplicationParam(typeof(Replay));
			if (!base.CheckAdminLogin())
			{
				Response.Redirect("/Index." + this.ap.ExtendFileName + "?op=login", true);
				Response.End();
			}
			int bookid = NGRequest.GetInt("bid", 0);
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);
			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			this.tm.SetValue("appParam", this.ap);
			this.tm.SetValue("bookID", bookid);
			Response.Write(this.tm.Process());
		}
		[AjaxPro.AjaxMethod]
		public string ReplayBook(int bookID, string content)
		{
			string message;
			// ReplayBook checks login itself and does not rely on the page having loaded first.
			if (!base.CheckAdminLogin())
			{
				message = "false,您不是管理员";
			}
			else
			{
				message = string.Empty;
				try
				{
					// The content is trimmed and its newlines become <br/> before it is saved;
					// unlike PostBook, no HTML encoding is applied here.
					this.rp.ReplayBack(bookID, content.Trim().Replace("\n", "<br/>"));
					message = "true,回复内容成功";
				}
				catch (Exception ex)
				{
					message = "false,意外错误" + ex.Message;
				}
			}
			return message;
		}
	}
}
