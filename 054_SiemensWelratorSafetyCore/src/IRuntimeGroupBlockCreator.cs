/*
 * Declares the block creation contracts for runtime groups. The shared interface creates the
 * default safety main block and its instance DB, a main safety code block, and instance DBs. A
 * plus variant adds CreateRtgSysinfo and CreateFob, the latter taking a programming language and a
 * cycle time.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Declared above its base interface, which C# allows because a type need not be declared
    /// before it is used.
    /// </summary>
    internal interface IPlusRuntimeGroupBlockCreator : IRuntimeGroupBlockCreator
    {
        IFInstanceDataBlock CreateRtgSysinfo(IFFunctionBlock fFunctionBlock, string name);

        IFOrganisationBlock CreateFob(IFCpu cpu, BlockClass blockType, string instanceName, int blockNumber, Lang.BlockHandling.DOLExternal.ProgrammingLanguage programmingLanguage, string blockName, int cycletime);
    }

    internal interface IRuntimeGroupBlockCreator
    {
        IFCodeBlock CreateDefaultSafetyMain(IFCpu cpu, int mainSafetyBlockNumber, BlockClass blockType);

        IFInstanceDataBlock CreateDefaultSafetyMainIDB(IFCpu cpu, int mainSafetyIDBBlockNumber, IFCodeBlock mainSafety);

        IFCodeBlock CreateMainSafetyCodeBlock(IProgramFolder progamBlockFolder, BlockClass interruptType, int interruptNumber, string interruptName, string headerName, string familyName, string author, bool knowHow);

        IFInstanceDataBlock CreateIDB(IProgramFolder progamBlockFolder, IFFunctionBlock fFunctionBlock, int instanceNumber, string instanceDbName, string headerName, string familyName, string author);
    }
}
