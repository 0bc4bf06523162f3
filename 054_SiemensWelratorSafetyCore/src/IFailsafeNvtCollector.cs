/*
 * Contract for listing the FailsafeNvtData used by one F-block or by a whole F-CPU.
 */
namespace Siemens.Welrator.Safety.Core
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.FOM;

    public interface IFailsafeNvtCollector
    {
        IList<FailsafeNvtData> GetAllUsedNvts(IFBlock fBlock);

        IList<FailsafeNvtData> GetAllUsedNvts(IFCpu cpu);
    }
}
