namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// An entry of the history of opened files: the file where it is stored and the name and path the
	/// user is shown for it.
	/// </summary>
	public interface IHistoryInfo
	{
		string StorageFile { get; }
		string VisibleName { get; }
		string VisiblePath { get; }
	}
}
