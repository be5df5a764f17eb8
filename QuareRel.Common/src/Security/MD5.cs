using System.Text;

namespace QuareRel.Common.Security
{
	public static class MD5
	{
		/// <summary>
		/// The MD5 digest of the text's UTF-8 bytes, as 32 lower-case hex digits.
		/// </summary>
		public static string EnMD5(string text)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				StringBuilder hex = new StringBuilder(32);
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
				{
					hex.Append(b.ToString("x2"));
				}
				return hex.ToString();
			}
		}
	}
}
