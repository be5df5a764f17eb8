/*
 * End-to-end tests for the guestbook site. They drive its pages over HTTP through Browser, while
 * BookProcess, ReplayProcess and AdminProcess seed rows and read them back straight from the
 * database. Each test makes its own messages and admins with unique letter-only names, so rows
 * left by earlier tests never match its assertions. The last test kills the database process,
 * restarts it in a finally block and clears this process's connection pools, so the tests that
 * follow still have a working database.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NgBook.Processes;
using QuareRel.Common.Security;
using Xunit;

// The site and its database are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NgBook.Tests
{
	/// <summary>
	/// Each job of the site, driven over HTTP through the real pages (fastcgi-mono-server4 behind
	/// nginx, the SQL Server stand-in, PostgreSQL).
	/// </summary>
	public class SiteTests
	{
		/// <summary>
		/// Used both to seed messages and to read back what the pages stored.
		/// </summary>
		private readonly BookProcess books = new BookProcess();

		private readonly ReplayProcess replays = new ReplayProcess();

		/// <summary>
		/// A unique word of letters, as ChangeInfo's name rule wants.
		/// </summary>
		private static string Unique(string prefix)
		{
			// Takes the first 12 hex digits of a fresh GUID and maps each digit 0–15 to 'a'–'p'.
			// For example, the digits "3f" become "dp", so the result is the prefix followed by 12
			// letters.
			return prefix + new string(Guid.NewGuid().ToString("N").Substring(0, 12).Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))).ToArray());
		}

		/// <summary>
		/// A new admin, stored as the site stores them, and a browser logged in as it.
		/// </summary>
		private static Browser Admin(out string name, string password = "secret")
		{
			name = Unique("adm");
			// The password is stored as its MD5.EnMD5 hash, so LogIn with the plain password
			// matches what the site compares against.
			new AdminProcess().Insert(name, MD5.EnMD5(password), "0");
			Browser browser = new Browser();
			browser.LogIn(name, password);
			return browser;
		}

		private int NewBook(string title, bool isOpen = true)
		{
			// Converts Insert's result to the new message's id. Passing isOpen false makes a
			// message that only admins see.
			return Convert.ToInt32(books.Insert("content of " + title, title, "10.0.0.1", "nick", "a@b.cn", "1", "1", DateTime.Now, 0, isOpen));
		}

		[Fact]
		public void IndexListsOpenMessagesPinnedFirstWithRepliesAndPages()
		{
			string older = Unique("older"), newer = Unique("newer"), hidden = Unique("hidden");
			int olderId = NewBook(older);
			NewBook(newer);
			NewBook(hidden, false);
			// Pins the message that was inserted first, so coming first on the page shows the pin
			// and not insertion order.
			books.TopBook(olderId, 1);
			replays.ReplayBack(olderId, "the owner's answer");

			string page = new Browser().Get("Index.aspx");
			Assert.True(page.IndexOf(older) >= 0 && page.IndexOf(older) < page.IndexOf(newer), "the pinned message comes first");
			Assert.Contains("the owner's answer", page);
			Assert.DoesNotContain(hidden, page);
			// An anonymous visitor gets no delete buttons and no login prompt, and paging starts
			// at 0.
			Assert.DoesNotContain("onclick=\"deleteBook(", page);
			Assert.DoesNotContain("loginprompt", page);
			Assert.Contains("currentPage = 0", page);

			Assert.Contains("loginprompt", new Browser().Get("Index.aspx?op=login"));
			// A page value that is not a number falls back to page 0.
			Assert.Contains("currentPage = 0", new Browser().Get("Index.aspx?page=abc"));
			page = new Browser().Get("Index.aspx?page=1");
			Assert.Contains("currentPage = 1", page);
			// The newer message is on page 0, so page 1 must not show it.
			Assert.DoesNotContain(newer, page);

			string name;
			// The admin sees hidden messages, marked with hidclass, plus the delete and reply
			// links for each message.
			page = Admin(out name).Get("Index.aspx");
			Assert.Contains(hidden, page);
			Assert.Contains("hidclass", page);
			Assert.Contains("onclick=\"deleteBook(" + olderId + ")\"", page);
			Assert.Contains("Replay.aspx?bid=" + olderId, page);
		}

		[Fact]
		public void PostBookChecksEachRuleAndStoresAGoodPost()
		{
			Browser visitor = new Browser();
			string title = Unique("t");
			// Arguments after the page name are field name and value pairs; face and pic are
			// fixed.
			Func<string, string, string, string, string> post = (user, email, t, content) =>
				visitor.Post("PostBook.aspx", "title", t, "bookcontent", content, "face", "2", "pic", "3", "username", user, "email", email);

			// Each failing post breaks one rule while the others pass, and the page answers
			// "false," followed by the message. An empty email is accepted, as the title and
			// content cases show.
			Assert.Contains("false,您的名称不能为空", post("a", "", title, "hello"));
			Assert.Contains("false,您的邮箱格式不正确", post("tom", "not-mail", title, "hello"));
			Assert.Contains("false,标题不能为空", post("tom", "", "abc", "hello"));
			Assert.Contains("false,内容不能为空", post("tom", "", title, "hi"));
			Assert.Contains("true,发布留言成功", post("tom", "tom@example.com", title, "first line\nsecond"));

			NgBook.Entities.Book stored = books.SelectAll().Single(b => b.Title == title);
			// Posts from the test browser arrive over loopback. New posts are open, and newlines
			// are stored as <br/>.
			Assert.Equal("127.0.0.1", stored.IpAddress);
			Assert.True(stored.IsOpen);
			Assert.Equal("first line<br/>second", stored.Content);
			Assert.Contains(title, visitor.Get("Index.aspx"));

			// Markup, typed encoded or not, is kept as text.
			title = Unique("t");
			// Entities typed already encoded stay as they are, while a raw < or & is encoded, so
			// no markup survives either way.
			Assert.Contains("true,发布留言成功", post("tom", "", title, "&lt;b&gt;x&lt;/b&gt; 1 < 2 & 3"));
			Assert.Equal("&lt;b&gt;x&lt;/b&gt; 1 &lt; 2 &amp; 3", books.SelectAll().Single(b => b.Title == title).Content);
		}

		[Fact]
		public void AdminLoginAcceptsTheRightPasswordOnly()
		{
			string name;
			Admin(out name);
			Browser browser = new Browser();
			// A failed login leaves no session, so Index shows no 退出 (log out) link.
			Assert.Contains("你的用户名和密码不符", browser.LogIn(name, "wrong"));
			Assert.DoesNotContain("退出", browser.Get("Index.aspx"));

			string page = browser.LogIn(name, "secret");
			Assert.Contains("id=\"loginsuccess\" style=\"display:\"", page);
			Assert.Contains("退出", browser.Get("Index.aspx"));
		}

		[Fact]
		public void LogoutEndsTheSession()
		{
			Browser visitor = new Browser();
			visitor.Get("Logout.aspx");
			// Without a session, Logout redirects to the login prompt; with one, it redirects to
			// the plain index.
			Assert.Equal("/Index.aspx?op=login", visitor.Location);

			string name;
			Browser admin = Admin(out name);
			admin.Get("Logout.aspx");
			Assert.Equal("/Index.aspx", admin.Location);
			Assert.Contains("管理员登录", admin.Get("Index.aspx"));
		}

		[Fact]
		public void ChangeInfoChecksAndChangesNameAndPassword()
		{
			Browser visitor = new Browser();
			visitor.Get("ChangeInfo.aspx");
			// ChangeInfo redirects a visitor who is not logged in to the login prompt.
			Assert.Equal("/Index.aspx?op=login", visitor.Location);

			string name, newName = Unique("new");
			Browser admin = Admin(out name);
			Func<string, string, string, string, string> change = (n, old, password, again) =>
				admin.Post("ChangeInfo.aspx", "managername", n, "oldpassword", old, "userpassword", password, "reuserpassword", again);
			Assert.Contains("value=\"" + name + "\"", admin.Get("ChangeInfo.aspx"));
			// "ab1" fails the name rule, which Unique's letter-only names pass. The name and
			// old-password checks run even with an empty new password.
			Assert.Contains("你的登陆名格式不正确", change("ab1", "secret", "", ""));
			Assert.Contains("你的旧密码不正确", change(newName, "wrong", "", ""));
			Assert.Contains("确认密码和新密码不一致", change(newName, "secret", "newpass", "other"));
			Assert.Contains("修改信息成功", change(newName, "secret", "newpass", "newpass"));

			// After the change, neither the old name nor the old password logs in.
			Assert.Contains("你的用户名和密码不符", new Browser().LogIn(name, "secret"));
			Assert.Contains("你的用户名和密码不符", new Browser().LogIn(newName, "secret"));
			Browser later = new Browser();
			later.LogIn(newName, "newpass");
			Assert.Contains("退出", later.Get("Index.aspx"));
		}

		[Fact]
		public void ReplayIsForTheAdminAndShowsUnderTheMessage()
		{
			string title = Unique("replay");
			int id = NewBook(title);
			Browser visitor = new Browser();
			visitor.Get("Replay.aspx?bid=" + id);
			Assert.Equal("/Index.aspx?op=login", visitor.Location);
			// Without a session the Ajax method refuses and the message is left without a reply.
			Assert.Equal("false,您不是管理员", visitor.Ajax("Replay", "ReplayBook", new { bookID = id, content = "no" }));

			string name;
			Browser admin = Admin(out name);
			Assert.Contains("bookID: " + id + ",", admin.Get("Replay.aspx?bid=" + id));
			Assert.Equal("true,回复内容成功", admin.Ajax("Replay", "ReplayBook", new { bookID = id, content = "first answer" }));
			// A second reply replaces the first; it is trimmed and its newline becomes <br/>.
			Assert.Equal("true,回复内容成功", admin.Ajax("Replay", "ReplayBook", new { bookID = id, content = "  thanks\nagain " }));
			string page = visitor.Get("Index.aspx");
			Assert.Contains("管理员回复：thanks<br/>again", page);
			Assert.DoesNotContain("first answer", page);
		}

		[Fact]
		public void IndexHidesPinsAndDeletesForTheAdminOnly()
		{
			string title = Unique("manage");
			int id = NewBook(title);
			replays.ReplayBack(id, "answer");
			Browser visitor = new Browser();
			// For a visitor these methods answer with the prefix "fase," as the site spells it,
			// and the row stays in place.
			Assert.StartsWith("fase,", visitor.Ajax("Index", "HidBook", new { bookid = id, openValue = false }));
			Assert.StartsWith("fase,", visitor.Ajax("Index", "TopBook", new { bookid = id, stateValue = 1 }));
			Assert.StartsWith("fase,", visitor.Ajax("Index", "DeleteBookAndReplay", new { bookID = id }));
			Assert.NotNull(books.Select(id));

			string name;
			Browser admin = Admin(out name);
			Assert.Equal("true,操作成功", admin.Ajax("Index", "HidBook", new { bookid = id, openValue = false }));
			Assert.DoesNotContain(title, visitor.Get("Index.aspx"));
			Assert.Equal("true,操作成功", admin.Ajax("Index", "HidBook", new { bookid = id, openValue = true }));
			Assert.Contains(title, visitor.Get("Index.aspx"));
			Assert.Equal("true,操作成功", admin.Ajax("Index", "TopBook", new { bookid = id, stateValue = 1 }));
			Assert.Equal(1, books.Select(id).State);

			Assert.Equal("true,删除成功", admin.Ajax("Index", "DeleteBookAndReplay", new { bookID = id }));
			Assert.Null(books.Select(id));
			// Deleting removes the message together with its replies.
			Assert.DoesNotContain(replays.SelectAll(), r => r.Book_ID == id);
		}

		[Fact]
		public void ExampleRunsItsTransactionsAndAnswersThroughAjaxPro()
		{
			Browser visitor = new Browser();
			string page = visitor.Get("Example.aspx");
			Assert.Contains("ngadmin", page);
			// The page reports whether its insert succeeded or failed; either text passes.
			Assert.Matches("id=\"operMess1\">插入(成功|失败)", page);
			// The committed unit stored its message; the rolled-back one (Face "ddd") left none.
			Assert.Contains(books.SelectAll(), b => b.Face == "121221" && b.UserPhoto == "ddd");
			Assert.DoesNotContain(books.SelectAll(), b => b.Face == "ddd");
			// Calls the page's AjaxPro method with no arguments.
			Assert.Equal("测试成功", visitor.Ajax("Example", "Test", new { }));
		}

		[Fact]
		public void AnUnhandledErrorShowsTheErrorPage()
		{
			// The database stand-in stops; Index's query fails and Global shows Error.html.
			string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
			// The repository root is five levels up from the test binaries. The database process
			// id is read from .run/sqlserver.pid and that process is killed.
			Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(root, ".run/sqlserver.pid")).Trim())).Kill();
			string page;
			try
			{
				page = new Browser().Get("Index.aspx");
			}
			finally
			{
				// Runs even if Get throws, so the tests after this one still have a database.
				Process.Start("bash", Path.Combine(root, "scripts/start-db.sh")).WaitForExit();
				// This process's pooled connections went with the old stand-in.
				System.Data.SqlClient.SqlConnection.ClearAllPools();
			}
			Assert.Contains("<h1>出错了</h1>", page);
			// The error page shows the exception type and the page method where it was raised.
			Assert.Contains("System.Data.SqlClient.SqlException", page);
			Assert.Contains("NgBook.Web.Index.Page_Load", page);
			// Once the database is restarted and the pools are cleared, Index renders messages
			// again.
			Assert.Contains("class=\"book", new Browser().Get("Index.aspx"));
		}
	}
}
