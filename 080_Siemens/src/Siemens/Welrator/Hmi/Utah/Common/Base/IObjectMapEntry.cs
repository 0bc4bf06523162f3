namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An entry of a copier's object map: the source object, how it is copied and how far, the
	/// object made from it, and the entry of its parent.
	/// </summary>
	public interface IObjectMapEntry
	{
		HmiObjectHandle SourceHandle { get; }

		CopyModes CopyMode { get; }

		CopyStates CopyState { get; }

		/// <summary>The object the copy made (or the one it is mapped to).</summary>
		IHmiObject BaseHmiObject { get; }

		/// <summary>The entry of the source's parent; null at the top.</summary>
		IObjectMapEntry Parent { get; }
	}
}
