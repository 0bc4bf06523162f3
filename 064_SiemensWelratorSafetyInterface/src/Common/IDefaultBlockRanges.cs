/*
 * Declares range calculation for an IFCpu, either without a RangeType or for one given RangeType.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common
{
	public interface IDefaultBlockRanges
	{
		void Calculate(IFCpu cpu);
		void Calculate(IFCpu cpu, RangeType type);
	}
}
