namespace QuareRel.Common
{
	/// <summary>
	/// The base of the site's pages.
	/// </summary>
	public class ApplicationBasePage : System.Web.UI.Page
	{
	}
}
