/*
 * Signs the admin out by removing the loginuser session entry and redirecting to the index page; a
 * visitor who is not signed in is sent to the index with op=login instead.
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
	public class Logout : NgBookBasePage
	{
		private string modelFile = "AdminLogin.html";

		private ApplicationParam ap = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			this.ap = new ApplicationParam();
			if (!base.CheckAdminLogin())
			{
				Response.Redirect("/Index." + this.ap.ExtendFileName + "?op=login", true);
			}
			else
			{
				Session.Remove("loginuser");
				Response.Redirect("/Index." + this.ap.ExtendFileName, true);
			}
		}
	}
}
