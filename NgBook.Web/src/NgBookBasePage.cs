/*
 * Base class for the admin-aware pages: an admin is signed in exactly when Session["loginuser"]
 * holds an Admin, which is where AdminLogin stores it.
 */
using QuareRel.Common;
using QuareRel.Common.Security;
using QuareRel.Common.Utility;
using NgBook.Entities;
using NgBook.Processes;

namespace NgBook.Web
{
	public class NgBookBasePage : ApplicationBasePage
	{
		public AdminProcess adminProcess = new AdminProcess();

		public bool CheckAdminLogin()
		{
			return this.CurrentLoginAdmin != null;
		}
		public Admin CurrentLoginAdmin
		{
			get
			{
				return (Admin)this.Session["loginuser"];
			}
		}
	}
}
