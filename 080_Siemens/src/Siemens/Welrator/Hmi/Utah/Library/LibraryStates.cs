namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// The state of an opened library.
	/// </summary>
	public enum LibraryStates
	{
		StateOk
	}
}
