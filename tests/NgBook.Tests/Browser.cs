/*
 * Drives the running site over HTTP for the tests. Each instance owns one HttpClient whose cookie
 * container keeps the session, so a LogIn holds for later calls. Every call blocks on its task and
 * records the status and redirect target before it returns the body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Script.Serialization;

namespace NgBook.Tests
{
	/// <summary>
	/// One visitor of the site at 127.0.0.1:8080: keeps its session cookie and does not follow redirects.
	/// </summary>
	public class Browser
	{
		private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
		{
			BaseAddress = new Uri("http://127.0.0.1:8080/")
		};

		public HttpStatusCode Status;

		public string Location;

		public string Get(string path)
		{
			return Read(client.GetAsync(path).Result);
		}

		public string Post(string path, params string[] fields)
		{
			var pairs = new List<KeyValuePair<string, string>>();
			// Fields alternate name and value, so ("a", "1", "b", "2") sends a=1&b=2; an odd count
			// throws on the missing value.
			for (int i = 0; i < fields.Length; i += 2)
			{
				pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			}
			return Read(client.PostAsync(path, new FormUrlEncodedContent(pairs)).Result);
		}

		/// <summary>
		/// Calls an [AjaxMethod] of a page class as the templates' script does; returns its answer.
		/// </summary>
		public string Ajax(string pageClass, string method, object arguments)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/NgBook.Web." + pageClass + ",NgBook.Web.ashx")
			{
				Content = new StringContent(new JavaScriptSerializer().Serialize(arguments), Encoding.UTF8, "application/json")
			};
			request.Headers.Add("X-AjaxPro-Method", method);
			// The reply body is parsed as one JSON string, so a method that answers anything else
			// fails here.
			return new JavaScriptSerializer().Deserialize<string>(Read(client.SendAsync(request).Result));
		}

		public string LogIn(string name, string password)
		{
			return Post("AdminLogin.aspx", "useremail", name, "userpassword", password);
		}

		private string Read(HttpResponseMessage response)
		{
			Status = response.StatusCode;
			// Because redirects are not followed, a 302 leaves Status at Found and Location
			// holding the target as sent.
			Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString;
			return response.Content.ReadAsStringAsync().Result;
		}
	}
}
