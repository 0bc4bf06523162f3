namespace Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget
{
	/// <summary>
	/// A software target: the software part of a PLC (or of a software device) that holds the units
	/// and their documents.
	/// </summary>
	public interface ISwTarget
	{
		string Name { get; }

		/// <summary>The target's id (the key of its make model and of its changes).</summary>
		ISwTargetId Id { get; }
	}
}
