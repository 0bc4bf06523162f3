/*
 * Adds two classic-only operations to the shared runtime group block creator: creating a default
 * failsafe OB for a CPU by block number, and creating a standard OB in a program folder.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface IClassicRuntimeGroupBlockCreator : IRuntimeGroupBlockCreator
    {
        IOfflineBlockBase CreateDefaultFailsafeOB(IFCpu cpu, int obBlockNumber);

        IOfflineBlockBase CreateStandardOb(IProgramFolder progamBlockFolder, BlockClass interruptType, int interruptNumber, string interruptName, string headerName, string familyName, string author);
    }
}
