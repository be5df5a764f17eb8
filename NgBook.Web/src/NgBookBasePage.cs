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
			bool result;
			if (this.CurrentLoginAdmin != null)
			{
				result = true;

			}
			else
			{
				result = false;
			}
			return result;
		}
		public Admin CurrentLoginAdmin
		{
			get
			{
				Admin result;
				if (this.Session["loginuser"] != null)
				{
					result = (Admin)this.Session["loginuser"];
				}
				else
				{
					result = null;
				}
				return result;
			}
		}
	}
}
