// Stand-in for the Ader.TemplateEngine library, which no package registry here serves. It knows only
// the syntax the site's templates use: #name# and #name.Property# values (written as given, unset
// ones as nothing), <ad:foreach collection="#list#" var="item">...</ad:foreach> and
// <ad:if test="#value#">...<ad:else>...</ad:if>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Ader.TemplateEngine
{
	public class TemplateManager
	{
		private static readonly Regex Token = new Regex(
			"<ad:foreach\\s+collection=\"#(?<coll>[\\w.]+)#\"\\s+var=\"(?<var>\\w+)\"\\s*>|</ad:foreach>|<ad:if\\s+test=\"#(?<test>[\\w.]+)#\"\\s*>|<ad:else\\s*/?>|</ad:if>|#(?<expr>[A-Za-z_]\\w*(?:\\.\\w+)*)#");

		private readonly List<Node> nodes;

		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private TemplateManager(List<Node> nodes)
		{
			this.nodes = nodes;
		}

		public static TemplateManager FromString(string text)
		{
			int position = 0;
			MatchCollection matches = Token.Matches(text);
			int index = 0;
			List<Node> nodes = Parse(text, matches, ref index, ref position, null);
			return new TemplateManager(nodes);
		}

		public void SetValue(string name, object value)
		{
			values[name] = value;
		}

		public string Process()
		{
			StringBuilder output = new StringBuilder();
			Render(nodes, new Dictionary<string, object>(values), output);
			return output.ToString();
		}

		private class Node
		{
			public string Text;
			public string Expression;
			public string Collection;
			public string Variable;
			public string Test;
			public List<Node> Body;
			public List<Node> Else;
			public bool IsElse;
		}

		// Reads nodes up to the closing tag named by 'until' (null: the end of the text).
		private static List<Node> Parse(string text, MatchCollection matches, ref int index, ref int position, string until)
		{
			List<Node> list = new List<Node>();
			while (index < matches.Count)
			{
				Match m = matches[index++];
				list.Add(new Node { Text = text.Substring(position, m.Index - position) });
				position = m.Index + m.Length;
				if (m.Groups["expr"].Success)
				{
					list.Add(new Node { Expression = m.Groups["expr"].Value });
				}
				else if (m.Groups["coll"].Success)
				{
					list.Add(new Node { Collection = m.Groups["coll"].Value, Variable = m.Groups["var"].Value, Body = Parse(text, matches, ref index, ref position, "</ad:foreach>") });
				}
				else if (m.Groups["test"].Success)
				{
					Node node = new Node { Test = m.Groups["test"].Value, Else = new List<Node>() };
					node.Body = Parse(text, matches, ref index, ref position, "</ad:if>");
					// An <ad:else> inside the body splits it into the two branches.
					int split = node.Body.FindIndex(n => n.IsElse);
					if (split >= 0)
					{
						node.Else = node.Body.GetRange(split + 1, node.Body.Count - split - 1);
						node.Body.RemoveRange(split, node.Body.Count - split);
					}
					list.Add(node);
				}
				else if (m.Value.StartsWith("<ad:else"))
				{
					list.Add(new Node { IsElse = true });
				}
				else if (m.Value == until)
				{
					return list;
				}
				else
				{
					throw new FormatException("Unexpected " + m.Value + " at " + m.Index);
				}
			}
			if (until != null)
			{
				throw new FormatException("Missing " + until);
			}
			list.Add(new Node { Text = text.Substring(position) });
			return list;
		}

		private static void Render(List<Node> nodes, Dictionary<string, object> scope, StringBuilder output)
		{
			foreach (Node node in nodes)
			{
				if (node.Expression != null)
				{
					object value = Evaluate(node.Expression, scope);
					output.Append(value == null ? "" : Convert.ToString(value));
				}
				else if (node.Collection != null)
				{
					IEnumerable items = Evaluate(node.Collection, scope) as IEnumerable;
					if (items == null)
					{
						continue;
					}
					Dictionary<string, object> inner = new Dictionary<string, object>(scope);
					foreach (object item in items)
					{
						inner[node.Variable] = item;
						Render(node.Body, inner, output);
					}
				}
				else if (node.Test != null)
				{
					Render(IsTrue(Evaluate(node.Test, scope)) ? node.Body : node.Else, scope, output);
				}
				else if (!node.IsElse)
				{
					output.Append(node.Text);
				}
			}
		}

		private static object Evaluate(string expression, Dictionary<string, object> scope)
		{
			string[] parts = expression.Split('.');
			object value;
			if (!scope.TryGetValue(parts[0], out value))
			{
				return null;
			}
			for (int i = 1; i < parts.Length && value != null; i++)
			{
				System.Reflection.PropertyInfo property = value.GetType().GetProperty(parts[i]);
				value = property == null ? null : property.GetValue(value, null);
			}
			return value;
		}

		// null, false, "", "false" and 0 are false; anything else is true.
		private static bool IsTrue(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is int)
			{
				return (int)value != 0;
			}
			string text = value as string;
			return text == null || (text != "" && !text.Equals("false", StringComparison.OrdinalIgnoreCase) && text != "0");
		}
	}
}
