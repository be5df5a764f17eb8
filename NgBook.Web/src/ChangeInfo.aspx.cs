/*
 * Lets a signed-in admin change their login name and password. Page_Load redirects anyone who is
 * not signed in. On POST it checks, in this order, the new name's format, the old password against
 * the stored hash and that the two new password fields match, and it stops at the first failure.
 * Only after all three pass does it change the session's Admin and save it. The template is built
 * after that, so it shows the outcome message and the updated admin.
 */
using QuareRel.Common;
using QuareRel.Common.Net;
using QuareRel.Common.Security;
using QuareRel.Common.Utility;
using NgBook.Processes;
using System;
using System.Text;
using System.Text.RegularExpressions;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class ChangeInfo : NgBookBasePage
	{
		private string modelFile = "ChangeInfo.html";

		private ApplicationParam ap = null;

		private TemplateManager tm = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!base.CheckAdminLogin())
			{
				Response.Redirect("/Index.aspx?op=login", true);
			}
			string showerror = "false";
			string errorContent = "";
			if (NGRequest.IsPost())
			{
				string managerName = NGRequest.GetString("managername");
				string oldPassword = NGRequest.GetString("oldpassword");
				string newPassword = NGRequest.GetString("userpassword");
				string confirmPassword = NGRequest.GetString("reuserpassword");
				// The name must be 5 to 20 letters with nothing else (see IsManagerName), so
				// "admin1" is rejected here before any password check runs.
				if (this.IsManagerName(managerName))
				{
					// The typed old password is hashed with MD5.EnMD5 before the comparison,
					// because UserPassword holds the hash that is also written below.
					if (this.CurrentLoginAdmin.UserPassword == MD5.EnMD5(oldPassword))
					{
						if (newPassword == confirmPassword)
						{
							string oldName = this.CurrentLoginAdmin.UserName;
							try
							{
								// oldPassword now keeps the stored hash so that, if Update throws,
								// the catch block can put the session's Admin back to its earlier
								// name and hash.
								oldPassword = this.CurrentLoginAdmin.UserPassword;
								this.CurrentLoginAdmin.UserName = managerName;
								// A blank new password keeps the existing hash, so only the name
								// changes.
								if (newPassword.Trim() != "")
								{
									this.CurrentLoginAdmin.UserPassword = MD5.EnMD5(newPassword);
								}
								this.CurrentLoginAdmin.Update(DBConfig.ConnStrForNgBook);
								showerror = "true";
								errorContent = "修改信息成功";
							}
							catch (Exception)
							{
								this.CurrentLoginAdmin.UserPassword = oldPassword;
								this.CurrentLoginAdmin.UserName = oldName;
								showerror = "true";
								errorContent = "发生意外，修改信息失败，请重试";
							}
						}
						else
						{
							showerror = "true";
							errorContent = "确认密码和新密码不一致";
						}
					}
					else
					{
						showerror = "true";
						errorContent = "你的旧密码不正确";
					}
				}
				else
				{
					showerror = "true";
					errorContent = "你的登陆名格式不正确";
				}
			}
			this.ap = new ApplicationParam(typeof(ChangeInfo));
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);
			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			this.tm.SetValue("showerror", showerror);
			this.tm.SetValue("errorcontent", errorContent);
			this.tm.SetValue("appParam", this.ap);
			this.tm.SetValue("currentAdmin", this.CurrentLoginAdmin);
			Response.Write(this.tm.Process());
		}
		private bool IsManagerName(string source)
		{
			// The pattern is anchored at both ends and allows only A to Z in either case, 5 to 20
			// characters long: "abcd" and "admin1" fail.
			Regex regex = new Regex("^[a-zA-Z]{5,20}$");
			Match match = regex.Match(source);
			return match.Success;
		}
	}
}
