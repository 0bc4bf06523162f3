namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object was renamed: a change of its "Name" property, with the old and the new name.
	/// </summary>
	public class ObjectRenamedEventArgs : ObjectChangedEventArgs
	{
		public ObjectRenamedEventArgs(object renamedObject, string oldName, string newName)
			: base(renamedObject, "Name", oldName)
		{
			this.OldName = oldName;
			this.NewName = newName;
		}

		public string OldName { get; }

		public string NewName { get; }
	}
}
