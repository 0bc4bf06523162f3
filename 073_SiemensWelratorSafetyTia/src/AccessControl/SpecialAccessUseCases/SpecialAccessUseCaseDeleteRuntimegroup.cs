using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases
{
    /// <summary>
    /// Special UMAC use case implementation,
    /// that checks if the "S7FP.DeleteRuntimegroup" command is affecting CPUs.
    ///
    /// In case there are affected CPUs, the UMAC check will return
    /// that the command is currently not executable.
    /// </summary>
    internal class SpecialAccessUseCaseDeleteRuntimegroup : SpecialAccessUseCaseBase
    {
        /// <summary>
        /// The command ID of the responsible command
        /// </summary>
        private const string ResponsibleCommand = "S7FP.DeleteRuntimegroup";

        internal SpecialAccessUseCaseDeleteRuntimegroup(IFailsafeObjectFactory failsafeObjectFactory, IHwcnInfo hwcnInfo)
            : base(failsafeObjectFactory, hwcnInfo)
        {
        }

        /// <inheritdoc />
        public override bool IsResponsible(ICommand command)
        {
            // Ordinal, case-sensitive match; only this exact command ID is handled.
            return command.CommandID.Equals(ResponsibleCommand);
        }

        /// <inheritdoc />
        public override bool TryGetAffectedPlcsFromCommand(ICommand incomingCommand, out IEnumerable<IFCpu> affectedPlcs)
        {
            //TryGetControllerTargetCoreFromCommandArguments is needed, because the command is targeted on the core object 
            if (TryGetControllerTargetCoreFromCommandArguments(incomingCommand, out var fCpu))
            {
                // The command targets a single controller, so at most one F-CPU is reported.
                affectedPlcs = new[] { fCpu };
                return true;
            }

            // On failure the out value is an empty sequence, never null, so callers can enumerate
            // it without a check.
            affectedPlcs = Enumerable.Empty<IFCpu>();
            return false;
        }
    }
}
