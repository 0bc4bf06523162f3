/*
 * Wraps a non-empty instance name as a selectable instance. Display text, ToString, equality and
 * hash code all come from that one name. Two wrappers with the same name therefore compare equal,
 * using ordinal, case-sensitive string comparison.
 */
using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	public class SelectableSimpleInstance : ISelectableInstance
	{
		#region Construction

		public SelectableSimpleInstance(string instanceName)
		{
			if(string.IsNullOrEmpty(instanceName))
				throw new ArgumentNullException("instanceName");

			DisplayName = instanceName;
		}

		#endregion

		#region ISelectableInstance Member

		public string DisplayName { get; private set; }

		public override string ToString()
		{
			return DisplayName;
		}

		public override bool Equals(object obj)
		{
			var otherInstance = obj as SelectableSimpleInstance;
			return otherInstance != null && otherInstance.DisplayName.Equals(DisplayName);
		}

		public override int GetHashCode()
		{
			return DisplayName.GetHashCode();
		}

		#endregion
	}
}
