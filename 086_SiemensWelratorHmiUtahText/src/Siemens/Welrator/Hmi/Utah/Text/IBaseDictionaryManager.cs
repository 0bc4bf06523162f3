namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The manager of a spelling dictionary of the texts (the user's or the system's), as the
	/// text views find it by its object type in the manager host.
	/// </summary>
	public interface IBaseDictionaryManager
	{
	}
}
