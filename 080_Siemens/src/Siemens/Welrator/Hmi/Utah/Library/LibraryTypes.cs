namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// The kinds of libraries.
	/// </summary>
	public enum LibraryTypes
	{
		TypeSystem
	}
}
