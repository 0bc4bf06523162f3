/*
 * RegisterSetUsedInFProgram and IsRegistered handle single blocks;
 * ExecuteRegisteredSetUsedInFProgram and ResetUsedInFProgram act per F-CPU,
 * SetNotCertificationRelevantInFProgram per F program.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler;

internal interface ICompilerFlagService
{
    void ResetUsedInFProgram(IFCpu fCpu);

    void SetNotCertificationRelevantInFProgram(IFProgram failsafeProgram);

    bool RegisterSetUsedInFProgram(IOfflineBlockBase block);

    bool IsRegistered(IOfflineBlockBase block);

    void ExecuteRegisteredSetUsedInFProgram(IFCpu fCpu);
}
