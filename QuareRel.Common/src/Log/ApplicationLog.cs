using System;
using System.IO;

namespace QuareRel.Common.Log
{
	/// <summary>
	/// Appends dated lines to a log file per day in a folder of the site.
	/// </summary>
	public static class ApplicationLog
	{
		private static readonly object writeLock = new object();

		public static void WriteLine(string message)
		{
			WriteLine(message, "txt", "Log");
		}

		/// <summary>
		/// Appends the message to folder/yyyy-MM-dd.extension below the site's folder.
		/// </summary>
		public static void WriteLine(string message, string extension, string folder)
		{
			string directory = Path.Combine(ApplicationConfiguration.RootPath, folder);
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ApplicationConfiguration.ApplicationName + " " + message + Environment.NewLine;
			lock (writeLock)
			{
				Directory.CreateDirectory(directory);
				File.AppendAllText(Path.Combine(directory, DateTime.Now.ToString("yyyy-MM-dd") + "." + extension), line);
			}
		}
	}
}
