/*
 * Provider contract for an F organisation block: code and data block providers as
 * IOrderedEnumerable, so callers can chain ThenBy, plus event class, cycle time, phase shift and
 * priority.
 */
using System.Linq;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFobFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> GetCodeBlocksBottomUp();
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> GetDataBlocksBottomUp();
        string EventClass { get; }
        int CycleTime { get; }
        int PhaseShift { get; }
        int Priority { get; }
    }
}
