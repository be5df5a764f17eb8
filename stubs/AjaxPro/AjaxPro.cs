// Stand-in for the AjaxPro library, which no package registry here serves. It holds the AjaxMethod
// attribute and the handler that Web.config maps to ajaxpro/*.ashx: a POST to
// /ajaxpro/<Namespace.Class>,<Assembly>.ashx with the header X-AjaxPro-Method: <name> and a JSON
// object of the named arguments runs that marked method on a new instance of the class and answers
// its return value as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;

namespace AjaxPro
{
	[AttributeUsage(AttributeTargets.Method)]
	public class AjaxMethodAttribute : Attribute
	{
	}

	public class AjaxHandler : IHttpHandler, IRequiresSessionState
	{
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			JavaScriptSerializer json = new JavaScriptSerializer();
			context.Response.ContentType = "application/json";
			string typeName = Path.GetFileNameWithoutExtension(context.Request.FilePath);
			Type type = Type.GetType(typeName, false);
			MethodInfo method = type == null ? null : type.GetMethod(context.Request.Headers["X-AjaxPro-Method"] ?? "");
			if (method == null || !method.IsDefined(typeof(AjaxMethodAttribute), true))
			{
				context.Response.StatusCode = 404;
				context.Response.Write(json.Serialize(new { error = "No AjaxMethod " + context.Request.Headers["X-AjaxPro-Method"] + " in " + typeName }));
				return;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			Dictionary<string, object> named = body.Trim() == "" ? new Dictionary<string, object>() : json.Deserialize<Dictionary<string, object>>(body);
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				object value;
				if (!named.TryGetValue(parameters[i].Name, out value))
				{
					context.Response.StatusCode = 400;
					context.Response.Write(json.Serialize(new { error = "Missing argument " + parameters[i].Name }));
					return;
				}
				arguments[i] = json.ConvertToType(value, parameters[i].ParameterType);
			}
			object result = method.Invoke(Activator.CreateInstance(type), arguments);
			context.Response.Write(json.Serialize(result));
		}
	}
}
