namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What an object allows of the edit commands (copy, cut, delete, paste, replace).
	/// </summary>
	public interface IHmiObjectCopySupport
	{
		bool CanCopy { get; }
		bool CanCut { get; }
		bool CanDelete { get; }
		bool CanPaste { get; }
		bool CanReplace { get; }

		/// <summary>
		/// The data a copy of the object carries with its handle (e.g. a folder's
		/// CopyPasteFolderInfo); null for none.
		/// </summary>
		object GetData();
	}
}
