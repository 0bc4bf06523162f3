namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that shows a name other than its own.
	/// </summary>
	public interface IDisplayName
	{
		string GetDisplayName(string name);
	}
}
