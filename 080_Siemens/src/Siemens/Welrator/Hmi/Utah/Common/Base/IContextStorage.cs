namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A named storage kept in a context.
	/// </summary>
	public interface IContextStorage
	{
	}
}
