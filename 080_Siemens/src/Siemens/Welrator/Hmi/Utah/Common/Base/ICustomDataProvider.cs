namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A member selector that provides its data itself instead of the database.
	/// </summary>
	public interface ICustomDataProvider
	{
	}
}
