using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The type a type control edits changed (e.g. a tag picked instead of a constant).
	/// </summary>
	public class TypeEditorChangedEventArgs : EventArgs
	{
		public TypeEditorChangedEventArgs(Type editingType)
		{
			this.EditingType = editingType;
		}

		public Type EditingType { get; }
	}
}
