using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Repairs a project's objects after it was opened or converted; repairs are chained by the
	/// types they act on.
	/// </summary>
	public interface IProjectRepairService
	{
		void Chain(IContext context, IList actTypes);
		void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo);
	}
}
