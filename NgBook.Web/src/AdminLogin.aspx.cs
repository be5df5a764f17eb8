/*
 * Handles admin sign-in: every request renders the AdminLogin template, and a POST first checks
 * the submitted email and password through adminProcess.UserLogin, keeping the returned Admin in
 * the session when it is not null.
 */
using NgBook.Entities;
using NgBook.Processes;
using System;
using QuareRel.Common;
using QuareRel.Common.Net;
using QuareRel.Common.Utility;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class AdminLogin : NgBookBasePage
	{
		private string modelFile = "AdminLogin.html";

		private ApplicationParam ap = null;

		private TemplateManager tm = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			// These defaults describe a page that has not been submitted: the login form is shown,
			// the success section is set to none and there is no error text.
			string errorInfo = "";
			string logined = "false";
			string loginsuccessControl = "none";
			string loginformControl = "";
			this.ap = new ApplicationParam(typeof(AdminLogin));
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);
			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			this.tm.SetValue("appParam", this.ap);
			if (NGRequest.IsPost())
			{
				Admin u = this.adminProcess.UserLogin(NGRequest.GetFormString("useremail"), NGRequest.GetFormString("userpassword"));
				if (u != null)
				{
					// NgBookBasePage.CheckAdminLogin tests this session entry, so storing the
					// Admin here is what signs the user in on later requests.
					Session["loginuser"] = u;
					logined = "true";
					loginformControl = "none";
					loginsuccessControl = "";
				}
				else
				{
					errorInfo = "你的用户名和密码不符，请再试一次";
				}
			}
			this.tm.SetValue("logined", logined);
			this.tm.SetValue("showloginsuccess", loginsuccessControl);
			this.tm.SetValue("showloginform", loginformControl);
			this.tm.SetValue("errorinfo", errorInfo);
			Response.Write(this.tm.Process());
		}
	}
}
