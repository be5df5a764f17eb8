using System.Web;

namespace QuareRel.Common.Net
{
	/// <summary>
	/// Reads the current request; an absent field reads as "".
	/// </summary>
	public static class NGRequest
	{
		private static HttpRequest Request
		{
			get { return HttpContext.Current.Request; }
		}

		public static bool IsPost()
		{
			return Request.HttpMethod == "POST";
		}

		/// <summary>
		/// A posted field.
		/// </summary>
		public static string GetFormString(string name)
		{
			return Request.Form[name] ?? "";
		}

		/// <summary>
		/// A query string value, else a posted field.
		/// </summary>
		public static string GetString(string name)
		{
			return Request.QueryString[name] ?? GetFormString(name);
		}

		/// <summary>
		/// GetString as a number; the default when it is absent or not a number.
		/// </summary>
		public static int GetInt(string name, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(name), out value) ? value : defaultValue;
		}

		/// <summary>
		/// The client's address.
		/// </summary>
		public static string GetIP()
		{
			return Request.UserHostAddress ?? "";
		}
	}
}
