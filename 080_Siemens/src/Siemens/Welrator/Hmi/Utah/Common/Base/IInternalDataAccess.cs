using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager whose objects are read through a data access, for internal use.
	/// </summary>
	public interface IInternalDataAccess
	{
		HmiDataAccess DataAccess { get; }
	}
}
