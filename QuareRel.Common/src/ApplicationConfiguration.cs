using System;
using System.Configuration;
using System.Web;

namespace QuareRel.Common
{
	/// <summary>
	/// The application's start-up state and its appSettings.
	/// </summary>
	public static class ApplicationConfiguration
	{
		private static string applicationName = "";

		private static string rootPath = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// The name given at start-up; it heads every log line.
		/// </summary>
		public static string ApplicationName
		{
			get { return applicationName; }
		}

		/// <summary>
		/// The physical folder of the site: logs and other files live below it.
		/// </summary>
		public static string RootPath
		{
			get { return rootPath; }
		}

		/// <summary>
		/// Called once from Application_Start: records the application's name and its physical folder.
		/// </summary>
		public static void OnApplicationStart(string name)
		{
			applicationName = name;
			if (HttpRuntime.AppDomainAppPath != null)
			{
				rootPath = HttpRuntime.AppDomainAppPath;
			}
		}

		/// <summary>
		/// The appSettings value of that name converted to the default's type; the default when it is
		/// absent or does not convert.
		/// </summary>
		public static T GetSetting<T>(string name, T defaultValue)
		{
			string value = ConfigurationManager.AppSettings[name];
			if (value == null)
			{
				return defaultValue;
			}
			try
			{
				return (T)Convert.ChangeType(value, typeof(T));
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
	}
}
