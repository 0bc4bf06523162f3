namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that asks the user before it is deleted (e.g. a structure in use).
	/// </summary>
	public interface IQueryBeforeDelete
	{
		bool ShouldQueryDelete();
	}
}
