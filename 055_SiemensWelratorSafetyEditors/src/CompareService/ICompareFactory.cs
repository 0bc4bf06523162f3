/*
 * Factory contract for the comparers of the compare service. It creates quick compare sets for a
 * failsafe CPU, including the extreme-quick variant named for an offline CPU. It also creates full
 * comparers for a CPU's program blocks, for single offline blocks, and for UDT and NVT document
 * interface signature supplements.
 */
using Siemens.Welrator.Safety.Editors.CompareService.FullComparison;
using Siemens.Welrator.Safety.Editors.CompareService.QuickComparison;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService
{
    internal interface ICompareFactory
    {
        IQuickCompare CreateQuickCompareSet(IFCpu cpu);

        IQuickCompare CreateExtremQuickButUnsafeCompareSet(IFCpu offlineCpu);

        IFullCompare<ICpuBase> CreateProgramBlocksCompare();

        IFullCompare<IOfflineBlockBase> CreateBlockCompare();

        IFullCompare<IUdtInterfaceSignatureSupplement> CreateUdtCompare();

        IFullCompare<INvtDocumentInterfaceSignatureSupplement> CreateNvtDocumentCompare();
    }
}
