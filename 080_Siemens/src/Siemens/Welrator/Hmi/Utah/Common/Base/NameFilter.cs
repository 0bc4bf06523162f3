/*
 * Matches objects whose name equals, ignoring case, any name in a list, and renders the same test
 * as condition text. The constructor seeds the list with Name, and AddName appends more.
 * MatchesFilter, GetFilterAsString and Clone all walk that one list.
 */
using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects of the name, or of any of the names added (compared without case).</summary>
	public class NameFilter : IMemberSelectorFilter
	{
		/// <summary>
		/// Duplicates are kept, and entries are tested in insertion order.
		/// </summary>
		private readonly ArrayList names = new ArrayList();

		public NameFilter(string name)
		{
			this.Name = name;
			this.names.Add(name);
		}

		public string Name { get; }

		/// <summary>The names the filter chooses (the first is <see cref="Name"/>).</summary>
		public IList Names
		{
			get { return this.names; }
		}

		public void AddName(string name)
		{
			this.names.Add(name);
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			foreach (string name in this.names)
			{
				if (string.Equals(hmiObject.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		public string GetFilterAsString()
		{
			string[] conditions = new string[this.names.Count];
			for (int i = 0; i < conditions.Length; i++)
			{
				// Single quotes are doubled, and a null name renders as empty. For example, names
				// a'b and C give (Name = 'a''b' OR Name = 'C').
				conditions[i] = "Name = '" + ((string)this.names[i] ?? string.Empty).Replace("'", "''") + "'";
			}
			return conditions.Length == 1 ? conditions[0] : "(" + string.Join(" OR ", conditions) + ")";
		}

		public object Clone()
		{
			NameFilter clone = new NameFilter(this.Name);
			// Starts at 1 because the constructor already stored Name as entry 0.
			for (int i = 1; i < this.names.Count; i++)
			{
				clone.AddName((string)this.names[i]);
			}
			return clone;
		}
	}
}
