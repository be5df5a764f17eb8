/*
 * Reads a UTF-8 text file once, serves it from the ASP.NET runtime cache after that, and hands
 * HTML encoding and decoding straight to HttpUtility.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Web.Caching;

namespace QuareRel.Common.Utility
{
	public static class Utils
	{
		/// <summary>
		/// The file's text, kept in the cache until the file changes.
		/// </summary>
		public static string GetFileContentAndAddCache(string path)
		{
			string key = "file:" + path;
			string content = HttpRuntime.Cache[key] as string;
			// A missing entry, or one that is not a string, counts as absent, so the file is read
			// again.
			if (content == null)
			{
				content = File.ReadAllText(path, Encoding.UTF8);
				HttpRuntime.Cache.Insert(key, content, new CacheDependency(path));
			}
			return content;
		}

		public static string HtmlDecode(string text)
		{
			return HttpUtility.HtmlDecode(text);
		}

		public static string HtmlEncode(string text)
		{
			return HttpUtility.HtmlEncode(text);
		}
	}
}
