/*
 * Accepts a new guestbook entry from visitors. On POST, Page_Load reads the form fields and passes
 * them to Post, which checks them and inserts a Book. Post's status-and-message reply is rendered
 * as resultinfo. The BooksShowMustCheck setting decides whether the entry is visible at once.
 */
using QuareRel.Common;
using QuareRel.Common.Net;
using QuareRel.Common.Utility;
using NgBook.Entities;
using NgBook.Processes;
using System;
using System.Text.RegularExpressions;
using Ader.TemplateEngine;

namespace NgBook.Web
{
	public class PostBook : NgBookBasePage
	{
		private string modelFile = "PostBook.html";

		private ApplicationParam ap = null;

		private BookProcess bp = new BookProcess();

		/// <summary>
		/// With 0, new entries are saved as open; any other value saves them closed, and the reply
		/// says to wait for an admin.
		/// </summary>
		private int BooksMustCheck = ApplicationConfiguration.GetSetting("BooksShowMustCheck", 0);
		
		private TemplateManager tm = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			this.ap = new ApplicationParam(typeof(PostBook));
			string templateFile = Server.MapPath(ap.TemplatePath + modelFile);
			this.tm = TemplateManager.FromString(Utils.GetFileContentAndAddCache(templateFile));
			string resultInfo = "";
			if (NGRequest.IsPost())
			{
				string title = NGRequest.GetFormString("title");
				string content = NGRequest.GetFormString("bookcontent");
				string face = NGRequest.GetFormString("face");
				string userphoto = NGRequest.GetFormString("pic");
				string name = NGRequest.GetFormString("username");
				string email = NGRequest.GetFormString("email");
				resultInfo = this.Post(title, content, face, userphoto, name, email);
			}
			this.tm.SetValue("appParam", this.ap);
			this.tm.SetValue("resultinfo", resultInfo);
			Response.Write(this.tm.Process());
		}
		private bool IsEmail(string source)
		{
			Regex regex = new Regex("^[\\w-]+(\\.[\\w-]+)*@[\\w-]+(\\.[\\w-]+)+$");
			Match match = regex.Match(source);
			return match.Success;
		}
		public string Post(string title, string content, string face, string userphoto, string name, string email)
		{
			string message;
			// The checks run in the order name, email, title, content, and the first failure
			// decides the message. All lengths are measured after trimming, so a name of 2 to 6
			// characters passes.
			if (name.Trim().Length < 2 || name.Trim().Length > 6)
			{
				message = "false,您的名称不能为空,且长度必须在2到5字符之间";
			}
			else
			{
				// A blank email is allowed; only a non-blank one must match IsEmail.
				if (email.Trim() != "" && !this.IsEmail(email.Trim()))
				{
					message = "false,您的邮箱格式不正确";
				}
				else
				{
					if (title.Trim().Length < 5 || title.Trim().Length > 15)
					{
						message = "false,标题不能为空,且长度必须在5到15字符之间";
					}
					else
					{
						if (content.Trim().Length < 3 || content.Trim().Length > 1000)
						{
							message = "false,内容不能为空,且长度必须在3到1000字符之间";
						}
						else
						{
							message = "";
							Book newBook = new Book();
							// Decoding before encoding keeps text that is already encoded from
							// being encoded twice, so "&lt;" stays "&lt;". Newlines become <br/>
							// only after encoding, so those tags stay as markup.
							newBook.Content = Utils.HtmlEncode(Utils.HtmlDecode(content)).Replace("\n", "<br/>");
							newBook.CreateTime = DateTime.Now;
							newBook.Email = email;
							newBook.Face = face;
							newBook.IpAddress = NGRequest.GetIP();
							if (this.BooksMustCheck == 0)
							{
								newBook.IsOpen = true;
							}
							else
							{
								newBook.IsOpen = false;
							}
							newBook.NickName = name;
							newBook.State = 0;
							newBook.Title = title;
							newBook.UserPhoto = userphoto;
							try
							{
								this.bp.Insert(newBook);
								if (this.BooksMustCheck == 0)
								{
									message = "true,发布留言成功";
								}
								else
								{
									message = "true,发布留言成功,请等待管理员审核";
								}
							}
							catch (Exception ex)
							{
								// The exception's message is added to the failure reply.
								message = "false,意外错误" + ex.Message;
							}
						}
					}
				}
			}
			return message;
		}
	}
}
