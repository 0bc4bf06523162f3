/*
 * Formats a type as a short brace-wrapped name for debug text, and holds a debugger-display format
 * string that shows an instance's DebugString() result without quotes.
 */
using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
	public static class DebugDisplayExtension
	{
		public const string DebugDisplay = @"{DebugString(),nq}";

		public static string GetCompactName(this Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}
			StringBuilder sb = new StringBuilder();

			sb.Append("{");
			// Cutting at the backtick drops the generic arity suffix, so
			// typeof(Dictionary<string,int>) gives {Dictionary<String,Int32>}.
			sb.Append(type.Name.Split('`')[0]);
			if (type.GenericTypeArguments.Length != 0)
			{
				sb.Append("<");
				sb.Append(type.GenericTypeArguments.Select(x => x.Name).Aggregate((x, y) => x + "," + y));
				sb.Append(">");
			}
			sb.Append("}");
			return sb.ToString();
		}
	}
}
