using System;

namespace QuareRel.Common
{
	/// <summary>
	/// The site's paths and names, read from appSettings, that pages pass to their templates.
	/// </summary>
	public class ApplicationParam
	{
		private string templatePath = ApplicationConfiguration.GetSetting("TemplatePath", "/Templates/");

		private string extendFileName = ApplicationConfiguration.GetSetting("ExtendFileName", "aspx");

		public ApplicationParam()
		{
		}

		public ApplicationParam(Type pageType) : this()
		{
		}

		/// <summary>
		/// The URL folder of the HTML templates, ending in a slash.
		/// </summary>
		public string TemplatePath
		{
			get { return templatePath; }
		}

		/// <summary>
		/// The pages' extension, without the dot.
		/// </summary>
		public string ExtendFileName
		{
			get { return extendFileName; }
		}
	}
}
