/*
 * Collects the parts of a cross-reference text in fields and joins them only in ToString. The
 * setters and AddAccess can therefore be called in any order, though accesses keep the order they
 * were added in. Separators and the dereference marker are fixed at construction, with null taken
 * as empty. Names are quoted as they are set or added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.Common.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// Builds the text of a cross-reference object or location: a prefix, the software unit, the root (a block or
	/// tag), its member accesses (with their indexes, a variable index as *) and the usage, each with its separator;
	/// names are quoted as asked.
	/// </summary>
	internal class XRefStringBuilder
	{
		public enum Quote
		{
			Never,
			OnSpecialCharacter,
			Always
		}

		private readonly string m_Prefix;
		private readonly string m_UnitSeparator;
		private readonly string m_PathSeparator;
		private readonly string m_DereferenceMarker;
		private readonly string m_UsageSeparator;
		/// <summary>
		/// Each entry is already formatted, with its quoting, indexes and marker.
		/// </summary>
		private readonly List<string> m_Accesses = new List<string>();
		private string m_UnitName;
		private string m_RootName;
		private string m_Usage;

		public XRefStringBuilder(string prefix, string unitSeparator, string pathSeparator, string dereferenceMarker, string usageSeparator)
		{
			m_Prefix = prefix ?? string.Empty;
			m_UnitSeparator = unitSeparator ?? string.Empty;
			m_PathSeparator = pathSeparator ?? string.Empty;
			m_DereferenceMarker = dereferenceMarker ?? string.Empty;
			m_UsageSeparator = usageSeparator ?? string.Empty;
		}

		public void SetUnitName(string unitName, Quote quote)
		{
			m_UnitName = QuoteName(unitName, quote);
		}

		public void SetRootName(string rootName, Quote quote)
		{
			m_RootName = QuoteName(rootName, quote);
		}

		/// <summary>Adds a member access; a name ending in the dereference marker keeps it after its indexes.</summary>
		public void AddAccess(AccessPathPart access, Quote quote)
		{
			string name = access.Name ?? string.Empty;
			// An empty marker is skipped, since every name ends with an empty string.
			bool dereference = m_DereferenceMarker.Length > 0 && name.EndsWith(m_DereferenceMarker);
			if (dereference)
			{
				name = name.Substring(0, name.Length - m_DereferenceMarker.Length);
			}
			var text = new StringBuilder(QuoteName(name, quote));
			int[] indices = access.ArrayIndices;
			if (indices != null && indices.Length > 0)
			{
				// Example: name p^ with marker ^ and indexes 1 and DynamicIndex gives p[1,*]^.
				text.Append('[').Append(string.Join(",", indices.Select(index => index == AccessPathPart.DynamicIndex ? "*" : index.ToString()))).Append(']');
			}
			if (dereference)
			{
				text.Append(m_DereferenceMarker);
			}
			m_Accesses.Add(text.ToString());
		}

		public void SetUsageKind(UsageKind usage)
		{
			m_Usage = usage.ToString();
		}

		public override string ToString()
		{
			var text = new StringBuilder(m_Prefix);
			// The unit separator appears only when there is a unit name.
			if (!string.IsNullOrEmpty(m_UnitName))
			{
				text.Append(m_UnitName).Append(m_UnitSeparator);
			}
			var path = new List<string>();
			// Without a root, the path starts with the first access.
			if (!string.IsNullOrEmpty(m_RootName))
			{
				path.Add(m_RootName);
			}
			path.AddRange(m_Accesses);
			text.Append(string.Join(m_PathSeparator, path));
			// The usage part is added only after SetUsageKind has been called.
			if (m_Usage != null)
			{
				text.Append(m_UsageSeparator).Append(m_Usage);
			}
			return text.ToString();
		}

		public MultilingualText ToMultilingualText()
		{
			return MultilingualTextFactory.CreateStringBased(ToString());
		}

		private static string QuoteName(string name, Quote quote)
		{
			// Null or empty names are returned unchanged, so they are never quoted.
			if (string.IsNullOrEmpty(name) || quote == Quote.Never)
			{
				return name;
			}
			// A name needs quotes when it starts with something other than a letter or underscore,
			// or holds any other character. For example, 1a and a b are quoted, but Motor_1 is
			// not.
			bool special = !(char.IsLetter(name[0]) || name[0] == '_') || name.Any(c => !(char.IsLetterOrDigit(c) || c == '_'));
			return quote == Quote.Always || special ? "\"" + name + "\"" : name;
		}
	}
}
