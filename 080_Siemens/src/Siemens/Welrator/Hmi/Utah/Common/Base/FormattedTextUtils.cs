using System;
using System.Security;
using System.Text.RegularExpressions;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Helpers for the texts of formatted texts: their newlines, and the references of their fields
	/// (the tag and text list handles, by id in the project, by name in an exchanged text).
	/// </summary>
	public static class FormattedTextUtils
	{
		private static readonly Regex AnyNewline = new Regex("\r\n|\n|\r");
		private static readonly Regex FieldReference = new Regex("<(taghandle|textlisthandle)>([^<]*)</\\1>");

		public static string ReplaceAnyNewline(string text, string newline)
		{
			return text == null ? null : AnyNewline.Replace(text, newline);
		}

		/// <summary>Every newline as the one the editors show (the system's).</summary>
		public static string ReplaceAnyNewlineByDisplayNewline(string text)
		{
			return ReplaceAnyNewline(text, Environment.NewLine);
		}

		public static string ReplaceNewlineBySpace(string text)
		{
			return ReplaceAnyNewline(text, " ");
		}

		/// <summary>The ids of the fields' tags and text lists replaced by the objects' names (ids of no object stay).</summary>
		public static string ReplaceGuidByName(string text, IContext context)
		{
			return ReplaceReferences(text, context, (manager, value) =>
				Guid.TryParse(value, out Guid id) ? SecurityElement.Escape(manager.GetHmiObject(id, true)?.Name) : null);
		}

		/// <summary>The names of the fields' tags and text lists replaced by the objects' ids (names of no object stay).</summary>
		public static string ReplaceNameByGuid(string text, IContext context)
		{
			return ReplaceReferences(text, context, (manager, value) =>
				Guid.TryParse(value, out Guid _) ? null : manager.GetHmiObject(UnescapeXml(value), true)?.Id.ToString());
		}

		private static string ReplaceReferences(string text, IContext context, Func<IHmiObjects, string, string> replace)
		{
			IManagerHost managerHost = context?.GetService(typeof(IManagerHost)) as IManagerHost;
			if (string.IsNullOrEmpty(text) || managerHost == null)
			{
				return text;
			}
			return FieldReference.Replace(text, match =>
			{
				IHmiObjects manager = managerHost[match.Groups[1].Value == "taghandle" ? TypeResolver.Tag : TypeResolver.TextList];
				string replacement = manager == null ? null : replace(manager, match.Groups[2].Value);
				return replacement == null ? match.Value : "<" + match.Groups[1].Value + ">" + replacement + "</" + match.Groups[1].Value + ">";
			});
		}

		private static string UnescapeXml(string value)
		{
			return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
		}
	}
}
