/*
 * Application hooks: at start-up the application name is passed to ApplicationConfiguration, and
 * any unhandled error is shown through the Error.html template.
 */
using QuareRel.Common;
using QuareRel.Common.Utility;
using System;
using QuareRel.Common.Net;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class Global : System.Web.HttpApplication
	{
		protected void Application_Start(object sender, EventArgs e)
		{
			ApplicationConfiguration.OnApplicationStart("NgBook.Web");
		}
		protected void Application_OnError(object sender, EventArgs e)
		{
			System.Web.HttpApplication httpApp = (System.Web.HttpApplication)sender;
			System.Web.HttpContext httpContext = httpApp.Context;
			ApplicationParam ap = new ApplicationParam(typeof(Global));
			TemplateManager tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(Server.MapPath(ap.TemplatePath + "Error.html")));
			tm.SetValue("appParam", ap);
			// The exception text is HTML-encoded before it goes into the page, so it shows as
			// plain text.
			tm.SetValue("detailErrorInfo", System.Web.HttpUtility.HtmlEncode(httpContext.Server.GetLastError().ToString()));
			httpContext.Response.Write(tm.Process());
			// Ending the response stops any further output after the error page.
			httpContext.Response.End();
		}
		protected void Application_End(object sender, EventArgs e)
		{
		}
	}
}
