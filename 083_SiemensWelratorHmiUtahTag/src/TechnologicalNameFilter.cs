/*
 * Selects HMI objects whose technological name equals the filter's, ignoring case by ordinal
 * rules; a null object never matches, while a null filter name matches only objects whose name is
 * also null.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the objects of the technological name (compared without case).</summary>
	public class TechnologicalNameFilter : IMemberSelectorFilter
	{
		public TechnologicalNameFilter(string technologicalName)
		{
			this.TechnologicalName = technologicalName;
		}

		public string TechnologicalName { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && string.Equals(hmiObject.TechnologicalName, this.TechnologicalName, StringComparison.OrdinalIgnoreCase);
		}

		public string GetFilterAsString()
		{
			// Single quotes are doubled and a null name is shown as empty, so a'b becomes 'a''b'.
			return "TechnologicalName = '" + (this.TechnologicalName ?? string.Empty).Replace("'", "''") + "'";
		}

		public object Clone()
		{
			return new TechnologicalNameFilter(this.TechnologicalName);
		}
	}
}
